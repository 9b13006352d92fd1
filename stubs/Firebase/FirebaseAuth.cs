// Stand-in for Firebase Authentication (Firebase.Auth): a sign-in service whose accounts are kept in memory for the run.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.Auth
{
    public enum AuthError
    {
        None = 0,
        InvalidCredential = 3,
        OperationNotAllowed = 4,
        EmailAlreadyInUse = 5,
        WrongPassword = 11,
        UserNotFound = 14,
        InvalidEmail = 38,
        MissingEmail = 39,
        MissingPassword = 40,
        WeakPassword = 41,
        InvalidPhoneNumber = 46,
        InvalidVerificationCode = 48,
        InvalidVerificationId = 49
    }

    public interface IUserInfo
    {
        string DisplayName { get; }
        string Email { get; }
        Uri PhotoUrl { get; }
        string ProviderId { get; }
        string UserId { get; }
    }

    /// <summary>
    /// What one provider knows about a signed-in user.
    /// </summary>
    internal sealed class ProviderUserInfo : IUserInfo
    {
        public string DisplayName { get; set; }
        public string Email { get; set; }
        public Uri PhotoUrl { get; set; }
        public string ProviderId { get; set; }
        public string UserId { get; set; }
    }

    public sealed class FirebaseUser : IUserInfo
    {
        internal readonly List<ProviderUserInfo> providers = new List<ProviderUserInfo>();
        internal string password;

        internal FirebaseUser()
        {
        }

        public string DisplayName { get; internal set; }
        public string Email { get; internal set; }
        public Uri PhotoUrl { get; internal set; }
        public string ProviderId { get { return "firebase"; } }
        public string UserId { get; internal set; }
        public bool IsAnonymous { get; internal set; }
        public bool IsEmailVerified { get; internal set; }
        public string PhoneNumber { get; internal set; }
        public IEnumerable<IUserInfo> ProviderData { get { return providers.ToArray(); } }
    }

    /// <summary>
    /// Proof of a provider sign-in (a provider token, or a phone verification and its code).
    /// </summary>
    public class Credential
    {
        internal Credential(string provider, string token, string secret)
        {
            Provider = provider;
            this.token = token;
            this.secret = secret;
        }

        internal readonly string token;
        internal readonly string secret;

        public string Provider { get; private set; }
    }

    public static class GoogleAuthProvider
    {
        public static Credential GetCredential(string idToken, string accessToken)
        {
            return new Credential("google.com", idToken ?? accessToken, null);
        }
    }

    public static class FacebookAuthProvider
    {
        public static Credential GetCredential(string accessToken)
        {
            return new Credential("facebook.com", accessToken, null);
        }
    }

    public static class PlayGamesAuthProvider
    {
        public static Credential GetCredential(string serverAuthCode)
        {
            return new Credential("playgames.google.com", serverAuthCode, null);
        }
    }

    public sealed class FederatedOAuthProviderData
    {
        public string ProviderId { get; set; }
    }

    /// <summary>
    /// Firebase's own sign-in flow for an OAuth provider (e.g. "twitter.com"): the provider's page
    /// is not shown here, its stand-in user is signed in at once.
    /// </summary>
    public sealed class FederatedOAuthProvider
    {
        internal FederatedOAuthProviderData data;

        public void SetProviderData(FederatedOAuthProviderData providerData)
        {
            data = providerData;
        }
    }

    public sealed class SignInResult
    {
        public FirebaseUser User { get; internal set; }
    }

    public sealed class ForceResendingToken
    {
    }

    public sealed class PhoneAuthProvider
    {
        public delegate void VerificationCompleted(Credential credential);
        public delegate void VerificationFailed(string error);
        public delegate void CodeSent(string verificationId, ForceResendingToken token);
        public delegate void CodeAutoRetrievalTimeOut(string verificationId);

        private class Verification
        {
            public string phoneNumber;
            public string code;
        }

        // Verification ids and their codes, for the run.
        private static readonly Dictionary<string, Verification> verifications = new Dictionary<string, Verification>();
        private static readonly System.Random random = new System.Random();

        private readonly FirebaseAuth auth;

        private PhoneAuthProvider(FirebaseAuth auth)
        {
            this.auth = auth;
        }

        /// <summary>
        /// Test hook: the code of the last SMS "sent".
        /// </summary>
        public static string LastSentCode { get; private set; }

        public static PhoneAuthProvider GetInstance(FirebaseAuth auth)
        {
            return new PhoneAuthProvider(auth);
        }

        /// <summary>
        /// "Sends" a six-digit code to the number (it is printed) and reports the verification id
        /// through codeSent. Only that code verifies the id. No automatic verification happens.
        /// </summary>
        public void VerifyPhoneNumber(string phoneNumber, uint autoVerifyTimeOutMs, ForceResendingToken forceResendingToken,
            VerificationCompleted verificationCompleted, VerificationFailed verificationFailed,
            CodeSent codeSent, CodeAutoRetrievalTimeOut codeAutoRetrievalTimeOut)
        {
            string number = (phoneNumber ?? "").Replace(" ", "").Replace("-", "");
            string digits = number.StartsWith("+") ? number.Substring(1) : number;
            if (digits.Length < 7 || digits.Length > 15 || !digits.All(char.IsDigit))
            {
                if (verificationFailed != null)
                    verificationFailed("The format of the phone number provided is incorrect.");
                return;
            }
            string id;
            string code;
            lock (verifications)
            {
                id = "verification-" + (verifications.Count + 1);
                code = random.Next(0, 1000000).ToString("D6");
                verifications[id] = new Verification { phoneNumber = number, code = code };
            }
            LastSentCode = code;
            Debug.Log("[Firebase Auth] SMS to " + number + ": your verification code is " + code);
            if (codeSent != null)
                codeSent(id, new ForceResendingToken());
        }

        public Credential GetCredential(string verificationId, string verificationCode)
        {
            return new Credential("phone", verificationId, verificationCode);
        }

        internal static bool TryVerify(string verificationId, string code, out string phoneNumber, out AuthError error)
        {
            phoneNumber = null;
            lock (verifications)
            {
                Verification v;
                if (verificationId == null || !verifications.TryGetValue(verificationId, out v))
                {
                    error = AuthError.InvalidVerificationId;
                    return false;
                }
                if (code != v.code)
                {
                    error = AuthError.InvalidVerificationCode;
                    return false;
                }
                phoneNumber = v.phoneNumber;
                error = AuthError.None;
                return true;
            }
        }
    }

    public sealed class FirebaseAuth
    {
        private static FirebaseAuth defaultInstance;

        // Every account made in this run; provider accounts are found by provider id and token.
        private readonly List<FirebaseUser> accounts = new List<FirebaseUser>();
        private int nextUserNumber = 1;

        private FirebaseAuth()
        {
        }

        public static FirebaseAuth DefaultInstance
        {
            get
            {
                if (defaultInstance == null)
                    defaultInstance = new FirebaseAuth();
                return defaultInstance;
            }
        }

        public FirebaseUser CurrentUser { get; private set; }

        /// <summary>
        /// Raised on every sign-in, sign-up and sign-out.
        /// </summary>
        public event EventHandler StateChanged;

        public Task<FirebaseUser> CreateUserWithEmailAndPasswordAsync(string email, string password)
        {
            if (string.IsNullOrEmpty(email))
                return Fail<FirebaseUser>(AuthError.MissingEmail, "An email address must be provided.");
            if (!IsEmail(email))
                return Fail<FirebaseUser>(AuthError.InvalidEmail, "The email address is badly formatted.");
            if (string.IsNullOrEmpty(password))
                return Fail<FirebaseUser>(AuthError.MissingPassword, "A password must be provided.");
            if (password.Length < 6)
                return Fail<FirebaseUser>(AuthError.WeakPassword, "The given password is invalid. Password should be at least 6 characters.");
            FirebaseUser user;
            lock (accounts)
            {
                if (FindByEmail(email) != null)
                    return Fail<FirebaseUser>(AuthError.EmailAlreadyInUse, "The email address is already in use by another account.");
                user = NewUser();
                user.Email = email;
                user.password = password;
                user.providers.Add(new ProviderUserInfo { ProviderId = "password", Email = email, UserId = email });
            }
            return SignedIn(user);
        }

        public Task<FirebaseUser> SignInWithEmailAndPasswordAsync(string email, string password)
        {
            if (string.IsNullOrEmpty(email))
                return Fail<FirebaseUser>(AuthError.MissingEmail, "An email address must be provided.");
            if (string.IsNullOrEmpty(password))
                return Fail<FirebaseUser>(AuthError.MissingPassword, "A password must be provided.");
            FirebaseUser user;
            lock (accounts)
                user = FindByEmail(email);
            if (user == null || user.password == null)
                return Fail<FirebaseUser>(AuthError.UserNotFound, "There is no user record corresponding to this identifier.");
            if (user.password != password)
                return Fail<FirebaseUser>(AuthError.WrongPassword, "The password is invalid or the user does not have a password.");
            return SignedIn(user);
        }

        /// <summary>
        /// A new anonymous account each time, unless an anonymous user is already signed in.
        /// </summary>
        public Task<FirebaseUser> SignInAnonymouslyAsync()
        {
            FirebaseUser current = CurrentUser;
            if (current != null && current.IsAnonymous)
                return Task.FromResult(current);
            FirebaseUser user;
            lock (accounts)
            {
                user = NewUser();
                user.IsAnonymous = true;
            }
            return SignedIn(user);
        }

        public Task<FirebaseUser> SignInWithCredentialAsync(Credential credential)
        {
            if (credential == null)
                return Fail<FirebaseUser>(AuthError.InvalidCredential, "The supplied auth credential is malformed.");
            if (credential.Provider == "phone")
            {
                string phoneNumber;
                AuthError error;
                if (!PhoneAuthProvider.TryVerify(credential.token, credential.secret, out phoneNumber, out error))
                {
                    if (error == AuthError.InvalidVerificationId)
                        return Fail<FirebaseUser>(error, "The verification ID used to create the phone auth credential is invalid.");
                    return Fail<FirebaseUser>(error, "The SMS verification code used to create the phone auth credential is invalid.");
                }
                return SignedIn(ProviderAccount("phone", phoneNumber, null, phoneNumber));
            }
            if (string.IsNullOrEmpty(credential.token))
                return Fail<FirebaseUser>(AuthError.InvalidCredential, "The supplied auth credential is malformed or has expired.");
            return SignedIn(ProviderAccount(credential.Provider, credential.token, ProviderName(credential.Provider) + " User", null));
        }

        public Task<SignInResult> SignInWithProviderAsync(FederatedOAuthProvider provider)
        {
            string providerId = provider != null && provider.data != null ? provider.data.ProviderId : null;
            if (string.IsNullOrEmpty(providerId))
                return Fail<SignInResult>(AuthError.InvalidCredential, "No provider id was given.");
            FirebaseUser user = ProviderAccount(providerId, providerId + "-standin-user", ProviderName(providerId) + " User", null);
            SignedIn(user);
            return Task.FromResult(new SignInResult { User = user });
        }

        public void SignOut()
        {
            if (CurrentUser == null)
                return;
            CurrentUser = null;
            Debug.Log("[Firebase Auth] signed out");
            RaiseStateChanged();
        }

        private static bool IsEmail(string email)
        {
            int at = email.IndexOf('@');
            return at > 0 && at == email.LastIndexOf('@') && email.IndexOf('.', at) > at + 1 && !email.EndsWith(".") && !email.Contains(" ");
        }

        private FirebaseUser FindByEmail(string email)
        {
            return accounts.FirstOrDefault(u => u.password != null && string.Equals(u.Email, email, StringComparison.OrdinalIgnoreCase));
        }

        private FirebaseUser NewUser()
        {
            FirebaseUser user = new FirebaseUser { UserId = "standin-uid-" + nextUserNumber.ToString("D6") };
            nextUserNumber++;
            accounts.Add(user);
            return user;
        }

        /// <summary>
        /// The account that a provider's user (its token) signs in to, made the first time.
        /// </summary>
        private FirebaseUser ProviderAccount(string providerId, string providerUserKey, string displayName, string phoneNumber)
        {
            lock (accounts)
            {
                FirebaseUser user = accounts.FirstOrDefault(u => u.providers.Any(p => p.ProviderId == providerId && p.UserId == providerUserKey));
                if (user != null)
                    return user;
                user = NewUser();
                user.DisplayName = displayName;
                user.PhoneNumber = phoneNumber;
                user.providers.Add(new ProviderUserInfo { ProviderId = providerId, UserId = providerUserKey, DisplayName = displayName });
                return user;
            }
        }

        private static string ProviderName(string providerId)
        {
            switch (providerId)
            {
                case "google.com": return "Google";
                case "facebook.com": return "Facebook";
                case "twitter.com": return "Twitter";
                case "playgames.google.com": return "Play Games";
                default: return providerId;
            }
        }

        private Task<FirebaseUser> SignedIn(FirebaseUser user)
        {
            CurrentUser = user;
            Debug.Log("[Firebase Auth] signed in " + user.UserId + (user.DisplayName != null ? " (" + user.DisplayName + ")" : ""));
            RaiseStateChanged();
            return Task.FromResult(user);
        }

        private void RaiseStateChanged()
        {
            EventHandler handler = StateChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        private static Task<T> Fail<T>(AuthError error, string message)
        {
            Debug.Log("[Firebase Auth] " + error + ": " + message);
            return Task.FromException<T>(new FirebaseException((int)error, message));
        }
    }
}
