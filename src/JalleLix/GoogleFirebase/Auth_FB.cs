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
            public FirebaseUser User => Auth.CurrentUser;

            public bool SignedIn => User != null;

            public IEnumerable<IUserInfo> ProviderData => SignedIn ? User.ProviderData : new IUserInfo[0];

            /// <summary>
            /// The user's email and those its providers know, each once.
            /// </summary>
            public List<string> Email => ProviderData.Select(x => x.Email).Prepend(User?.Email).Where(x => !string.IsNullOrEmpty(x)).Distinct().ToList();

            /// <summary>
            /// The providers the user signs in with, in the order Firebase lists them.
            /// </summary>
            public List<AuthProvider> Providers => ProviderData.Where(x => providerIds.ContainsKey(x.ProviderId)).Select(x => providerIds[x.ProviderId]).ToList();
        }

        private static readonly Dictionary<string, AuthProvider> providerIds = new Dictionary<string, AuthProvider>()
        {
            { "password", AuthProvider.EMAIL },
            { "google.com", AuthProvider.GOOGLE },
            { "facebook.com", AuthProvider.FACEBOOK },
            { "twitter.com", AuthProvider.TWITTER },
            { "phone", AuthProvider.PHONE },
            { "playgames.google.com", AuthProvider.GOOGLE_PLAY },
        };

        public static AuthResults Results { get; } = new AuthResults();

        static FirebaseAuth Auth => FirebaseAuth.DefaultInstance;

        /// <summary>
        /// Id of the phone verification in progress, from the sent code until the next send.
        /// </summary>
        static string phoneVerificationId;

        /// <summary>
        /// Called by the Firebase start-up with the project's web client, which Google sign-in asks
        /// for the id token.
        /// </summary>
        public static void Init(string googleWebClientId)
        {
            GoogleSignIn.Configuration = new GoogleSignInConfiguration() { WebClientId = googleWebClientId, RequestIdToken = true, RequestEmail = true };
            PlayGamesPlatform.Activate();
        }

        public static void EmailRegistrate(string email, string password) => SignIn(Auth.CreateUserWithEmailAndPasswordAsync(email, password), "Email sign-up");

        public static void EmailAuth(string email, string password) => SignIn(Auth.SignInWithEmailAndPasswordAsync(email, password), "Email");

        public static void AnonymousAuth() => SignIn(Auth.SignInAnonymouslyAsync(), "Anonymous");

        /// <summary>
        /// The Google account is picked first; its id token then signs in to Firebase.
        /// </summary>
        public static void GoogleAuth()
        {
            GoogleSignIn.DefaultInstance.SignIn().ContinueWithOnMainThread(task =>
            {
                if (Succeeded(task, "Google")) SignIn(Auth.SignInWithCredentialAsync(GoogleAuthProvider.GetCredential(task.Result.IdToken, null)), "Google");
            });
        }

        /// <summary>
        /// The Facebook SDK is started on the first use, then the player logs in and the access
        /// token signs in to Firebase.
        /// </summary>
        public static void FacebookAuth()
        {
            if (FB.IsInitialized)
            {
                FacebookLogin();
                return;
            }
            FB.Init(() =>
            {
                FB.ActivateApp();
                FacebookLogin();
            });
        }

        static void FacebookLogin()
        {
            FB.LogInWithReadPermissions(new List<string>() { "public_profile", "email" }, result =>
            {
                if (result.Cancelled || !string.IsNullOrEmpty(result.Error))
                    Debug.Log("Facebook sign-in failed: " + result.Error);
                else
                    SignIn(Auth.SignInWithCredentialAsync(FacebookAuthProvider.GetCredential(result.AccessToken.TokenString)), "Facebook");
            });
        }

        /// <summary>
        /// Firebase's own provider flow signs in to Twitter.
        /// </summary>
        public static void TwitterAuth()
        {
            FederatedOAuthProvider provider = new FederatedOAuthProvider();
            provider.SetProviderData(new FederatedOAuthProviderData() { ProviderId = "twitter.com" });
            Auth.SignInWithProviderAsync(provider).ContinueWithOnMainThread(task =>
            {
                if (Succeeded(task, "Twitter")) Debug.Log("Twitter signed in: " + task.Result.User.UserId);
            });
        }

        /// <summary>
        /// The player signs in to Google Play Games; its server auth code then signs in to
        /// Firebase.
        /// </summary>
        public static void GooglePlayAuth()
        {
            PlayGamesPlatform.Instance.Authenticate(success =>
            {
                if (success) SignIn(Auth.SignInWithCredentialAsync(PlayGamesAuthProvider.GetCredential(PlayGamesPlatform.Instance.GetServerAuthCode())), "Google Play");
                else Debug.LogError("Google Play sign-in failed.");
            });
        }

        /// <summary>
        /// Sends the code by SMS. onCodeStep(true) opens the code entry once the code is sent,
        /// onCodeStep(false) keeps the number entry when the number is refused. A phone that is
        /// verified on its own signs in at once.
        /// </summary>
        public static void PhoneNumberSend(string phoneNumber, Action<bool> onCodeStep)
        {
            PhoneAuthProvider.GetInstance(Auth).VerifyPhoneNumber(phoneNumber, 60 * 1000, null,
                verificationCompleted: credential => SignIn(Auth.SignInWithCredentialAsync(credential), "Phone"),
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
                codeAutoRetrievalTimeOut: id => phoneVerificationId = id);
        }

        /// <summary>
        /// Signs in with the code of the last SMS sent.
        /// </summary>
        public static void PhoneNumberVerify(string code) => SignIn(Auth.SignInWithCredentialAsync(PhoneAuthProvider.GetInstance(Auth).GetCredential(phoneVerificationId, code)), "Phone");

        public static void SignOut() => Auth.SignOut();

        public static string GetAuthProvider(AuthProvider provider) => new[] { "Email", "Google", "Facebook", "Twitter", "Phone", "Google Play" }[(int)provider];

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
            if (task.IsCompletedSuccessfully) return true;
            Debug.LogError(method + " sign-in failed: " + (task.IsCanceled ? "canceled" : task.Exception.GetBaseException().Message));
            return false;
        }
    }
}
