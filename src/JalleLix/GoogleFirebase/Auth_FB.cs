namespace JalleLix.GoogleFirebase
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using UnityEngine;
    using Firebase.Auth;
    using Firebase.Extensions;
    using Facebook.Unity;
    using Google;
    using GooglePlayGames;

    /// <summary>
    /// Sign-in through Firebase Auth: email, anonymous, Google, Facebook, Twitter, Google Play and
    /// phone. Every method starts the sign-in and returns; the outcome is logged, and a new user
    /// reaches the screens through DS_FB_BaaS_Init.OnAuthChanged.
    /// </summary>
    public class Auth_FB
    {
        public enum AuthProvider { EMAIL, GOOGLE, FACEBOOK, TWITTER, PHONE, GOOGLE_PLAY }

        /// <summary>
        /// The signed-in user as it is now, read from Firebase Auth on every access.
        /// </summary>
        public class AuthResults
        {
            public FirebaseUser User
            {
                get
                {
                    return Auth.CurrentUser;
                }
            }

            public bool SignedIn
            {
                get
                {
                    return User != null;
                }
            }

            /// <summary>
            /// The user's email and those its providers know, each once.
            /// </summary>
            public List<string> Email
            {
                get
                {
                    List<string> list = new List<string>();
                    if (!SignedIn) return list;
                    list.Add(User.Email);
                    list.AddRange(User.ProviderData.Select(x => x.Email));
                    return list.Where(x => !string.IsNullOrEmpty(x)).Distinct().ToList();
                }
            }

            /// <summary>
            /// The providers the user signs in with, in the order Firebase lists them.
            /// </summary>
            public List<AuthProvider> Providers
            {
                get
                {
                    List<AuthProvider> list = new List<AuthProvider>();
                    foreach (var info in ProviderData)
                    {
                        if (providerIds.ContainsKey(info.ProviderId)) list.Add(providerIds[info.ProviderId]);
                    }
                    return list;
                }
            }

            public IEnumerable<IUserInfo> ProviderData
            {
                get
                {
                    return SignedIn ? User.ProviderData : new IUserInfo[0];
                }
            }
        }

        #region Const
        private const string twitterProviderId = "twitter.com";
        private const uint phoneAutoVerifyTimeOut = 60 * 1000;

        private static readonly Dictionary<string, AuthProvider> providerIds = new Dictionary<string, AuthProvider>()
        {
            { "password", AuthProvider.EMAIL },
            { "google.com", AuthProvider.GOOGLE },
            { "facebook.com", AuthProvider.FACEBOOK },
            { "twitter.com", AuthProvider.TWITTER },
            { "phone", AuthProvider.PHONE },
            { "playgames.google.com", AuthProvider.GOOGLE_PLAY },
        };
        #endregion

        public static AuthResults Results { get; } = new AuthResults();

        static FirebaseAuth Auth
        {
            get
            {
                return FirebaseAuth.DefaultInstance;
            }
        }

        /// <summary>
        /// Id of the phone verification in progress, from the sent code until the next send.
        /// </summary>
        static string phoneVerificationId;

        #region Init
        /// <summary>
        /// Called by the Firebase start-up with the project's web client, which Google sign-in asks
        /// for the id token.
        /// </summary>
        public static void Init(string googleWebClientId)
        {
            GoogleSignIn.Configuration = new GoogleSignInConfiguration()
            {
                WebClientId = googleWebClientId,
                RequestIdToken = true,
                RequestEmail = true
            };
            PlayGamesPlatform.Activate();
        }
        #endregion

        #region Email
        public static void EmailRegistrate(string email, string password)
        {
            SignIn(Auth.CreateUserWithEmailAndPasswordAsync(email, password), "Email sign-up");
        }

        public static void EmailAuth(string email, string password)
        {
            SignIn(Auth.SignInWithEmailAndPasswordAsync(email, password), "Email");
        }
        #endregion

        #region Anonymous
        public static void AnonymousAuth()
        {
            SignIn(Auth.SignInAnonymouslyAsync(), "Anonymous");
        }
        #endregion

        #region Google
        /// <summary>
        /// The Google account is picked first; its id token then signs in to Firebase.
        /// </summary>
        public static void GoogleAuth()
        {
            GoogleSignIn.DefaultInstance.SignIn().ContinueWithOnMainThread(task =>
            {
                if (!Succeeded(task, "Google")) return;

                Credential credential = GoogleAuthProvider.GetCredential(task.Result.IdToken, null);
                SignIn(Auth.SignInWithCredentialAsync(credential), "Google");
            });
        }
        #endregion

        #region Facebook
        /// <summary>
        /// The Facebook SDK is started on the first use, then the player logs in and the access
        /// token signs in to Firebase.
        /// </summary>
        public static void FacebookAuth()
        {
            if (FB.IsInitialized)
            {
                FacebookLogin();
            }
            else
            {
                FB.Init(() =>
                {
                    FB.ActivateApp();
                    FacebookLogin();
                });
            }
        }

        static void FacebookLogin()
        {
            FB.LogInWithReadPermissions(new List<string>() { "public_profile", "email" }, result =>
            {
                if (result.Cancelled)
                {
                    Debug.Log("Facebook sign-in canceled.");
                    return;
                }
                if (!string.IsNullOrEmpty(result.Error))
                {
                    Debug.LogError("Facebook sign-in failed: " + result.Error);
                    return;
                }

                Credential credential = FacebookAuthProvider.GetCredential(result.AccessToken.TokenString);
                SignIn(Auth.SignInWithCredentialAsync(credential), "Facebook");
            });
        }
        #endregion

        #region Twitter
        /// <summary>
        /// Firebase's own provider flow signs in to Twitter.
        /// </summary>
        public static void TwitterAuth()
        {
            FederatedOAuthProvider provider = new FederatedOAuthProvider();
            provider.SetProviderData(new FederatedOAuthProviderData() { ProviderId = twitterProviderId });
            Auth.SignInWithProviderAsync(provider).ContinueWithOnMainThread(task =>
            {
                if (Succeeded(task, "Twitter")) Debug.Log("Twitter signed in: " + task.Result.User.UserId);
            });
        }
        #endregion

        #region Google Play
        /// <summary>
        /// The player signs in to Google Play Games; its server auth code then signs in to
        /// Firebase.
        /// </summary>
        public static void GooglePlayAuth()
        {
            PlayGamesPlatform.Instance.Authenticate(success =>
            {
                if (!success)
                {
                    Debug.LogError("Google Play sign-in failed.");
                    return;
                }

                Credential credential = PlayGamesAuthProvider.GetCredential(PlayGamesPlatform.Instance.GetServerAuthCode());
                SignIn(Auth.SignInWithCredentialAsync(credential), "Google Play");
            });
        }
        #endregion

        #region Phone
        /// <summary>
        /// Sends the code by SMS. onCodeStep(true) opens the code entry once the code is sent,
        /// onCodeStep(false) keeps the number entry when the number is refused. A phone that is
        /// verified on its own signs in at once.
        /// </summary>
        public static void PhoneNumberSend(string phoneNumber, Action<bool> onCodeStep)
        {
            PhoneAuthProvider provider = PhoneAuthProvider.GetInstance(Auth);
            provider.VerifyPhoneNumber(phoneNumber, phoneAutoVerifyTimeOut, null,
                verificationCompleted: credential =>
                {
                    SignIn(Auth.SignInWithCredentialAsync(credential), "Phone");
                },
                verificationFailed: error =>
                {
                    Debug.LogError("Phone verification failed: " + error);
                    onCodeStep(false);
                },
                codeSent: (id, token) =>
                {
                    phoneVerificationId = id;
                    Debug.Log("Phone verification code sent.");
                    onCodeStep(true);
                },
                codeAutoRetrievalTimeOut: id =>
                {
                    phoneVerificationId = id;
                });
        }

        /// <summary>
        /// Signs in with the code of the last SMS sent.
        /// </summary>
        public static void PhoneNumberVerify(string code)
        {
            Credential credential = PhoneAuthProvider.GetInstance(Auth).GetCredential(phoneVerificationId, code);
            SignIn(Auth.SignInWithCredentialAsync(credential), "Phone");
        }
        #endregion

        #region Sign out
        public static void SignOut()
        {
            Auth.SignOut();
        }
        #endregion

        #region Service
        public static string GetAuthProvider(AuthProvider provider)
        {
            switch (provider)
            {
                case AuthProvider.EMAIL:
                    return "Email";
                case AuthProvider.GOOGLE:
                    return "Google";
                case AuthProvider.FACEBOOK:
                    return "Facebook";
                case AuthProvider.TWITTER:
                    return "Twitter";
                case AuthProvider.PHONE:
                    return "Phone";
                default:
                    return "Google Play";
            }
        }

        static void SignIn(Task<FirebaseUser> task, string method)
        {
            task.ContinueWithOnMainThread(t =>
            {
                if (Succeeded(t, method)) Debug.Log(method + " signed in: " + t.Result.UserId);
            });
        }

        /// <summary>
        /// Logs a canceled or failed task; true only when it completed.
        /// </summary>
        static bool Succeeded(Task task, string method)
        {
            if (task.IsCanceled)
            {
                Debug.Log(method + " sign-in canceled.");
                return false;
            }
            if (task.IsFaulted)
            {
                Debug.LogError(method + " sign-in failed: " + task.Exception.GetBaseException().Message);
                return false;
            }
            return true;
        }
        #endregion
    }
}
