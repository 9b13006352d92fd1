// Stand-in for Firebase Authentication (Firebase.Auth): a sign-in service whose accounts are kept in memory for the run.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.Auth
{
    public interface IUserInfo
    {
        string Email { get; }
        Uri PhotoUrl { get; }
        string ProviderId { get; }
    }

    /// <summary>
    /// What one provider knows about a signed-in user.
    /// </summary>
    internal sealed class ProviderUserInfo : IUserInfo
    {
        public string Email { get; set; }
        public Uri PhotoUrl { get; set; }
        public string ProviderId { get; set; }
        public string UserId { get; set; }
    }

    public sealed class FirebaseUser
    {
        internal readonly List<ProviderUserInfo> providers = new List<ProviderUserInfo>();
        internal string password;

        public string DisplayName { get; internal set; }
        public string Email { get; internal set; }
        public string UserId { get; internal set; }
        public bool IsAnonymous { get; internal set; }
        public bool IsEmailVerified { get; internal set; }
        public string PhoneNumber { get; internal set; }
        public IEnumerable<IUserInfo> ProviderData => providers.ToArray();
    }

    /// <summary>
    /// Proof of a provider sign-in: the provider's token, or a phone verification id and its code.
    /// </summary>
    public class Credential
    {
        internal string provider, token, code;
    }

    public static class GoogleAuthProvider
    {
        public static Credential GetCredential(string idToken, string accessToken) => new Credential { provider = "google.com", token = idToken ?? accessToken };
    }

    public static class FacebookAuthProvider
    {
        public static Credential GetCredential(string accessToken) => new Credential { provider = "facebook.com", token = accessToken };
    }

    public static class PlayGamesAuthProvider
    {
        public static Credential GetCredential(string serverAuthCode) => new Credential { provider = "playgames.google.com", token = serverAuthCode };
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

        public void SetProviderData(FederatedOAuthProviderData providerData) => data = providerData;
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
        // The code sent for each verification id, and its phone number.
        private static readonly Dictionary<string, (string number, string code)> sent = new Dictionary<string, (string, string)>();

        public static PhoneAuthProvider GetInstance(FirebaseAuth auth) => new PhoneAuthProvider();

        /// <summary>
        /// "Sends" a six-digit code to the number (it is printed) and reports the verification id
        /// through codeSent; only that code verifies the id. The phone is never verified on its own.
        /// </summary>
        public void VerifyPhoneNumber(string phoneNumber, uint autoVerifyTimeOutMs, ForceResendingToken forceResendingToken,
            Action<Credential> verificationCompleted, Action<string> verificationFailed,
            Action<string, ForceResendingToken> codeSent, Action<string> codeAutoRetrievalTimeOut)
        {
            string id = "verification-" + (sent.Count + 1);
            string code = new System.Random().Next(1000000).ToString("D6");
            sent[id] = (phoneNumber, code);
            Debug.Log("[Firebase Auth] SMS to " + phoneNumber + ": your verification code is " + code);
            codeSent(id, new ForceResendingToken());
        }

        public Credential GetCredential(string verificationId, string verificationCode) => new Credential { provider = "phone", token = verificationId, code = verificationCode };

        internal static string Verify(Credential credential) =>
            credential.token != null && sent.TryGetValue(credential.token, out var s) && s.code == credential.code ? s.number : null;
    }

    public sealed class FirebaseAuth
    {
        public static FirebaseAuth DefaultInstance { get; } = new FirebaseAuth();

        // Every account made in this run; a provider's account is found by its provider id and token.
        private readonly List<FirebaseUser> accounts = new List<FirebaseUser>();

        public FirebaseUser CurrentUser { get; private set; }

        /// <summary>
        /// Raised on every sign-in, sign-up and sign-out.
        /// </summary>
        public event EventHandler StateChanged;

        public Task<FirebaseUser> CreateUserWithEmailAndPasswordAsync(string email, string password)
        {
            if (FindByEmail(email) != null)
                return Fail("The email address is already in use by another account.");
            FirebaseUser user = NewUser(null);
            user.Email = email;
            user.password = password;
            user.providers.Add(new ProviderUserInfo { ProviderId = "password", Email = email, UserId = email });
            return SignedIn(user);
        }

        public Task<FirebaseUser> SignInWithEmailAndPasswordAsync(string email, string password)
        {
            FirebaseUser user = FindByEmail(email);
            if (user == null)
                return Fail("There is no user record corresponding to this identifier.");
            if (user.password != password)
                return Fail("The password is invalid or the user does not have a password.");
            return SignedIn(user);
        }

        /// <summary>
        /// A new anonymous account each time, unless an anonymous user is already signed in.
        /// </summary>
        public Task<FirebaseUser> SignInAnonymouslyAsync()
        {
            if (CurrentUser != null && CurrentUser.IsAnonymous)
                return Task.FromResult(CurrentUser);
            FirebaseUser user = NewUser(null);
            user.IsAnonymous = true;
            return SignedIn(user);
        }

        public Task<FirebaseUser> SignInWithCredentialAsync(Credential credential)
        {
            if (credential.provider != "phone")
                return SignedIn(ProviderAccount(credential.provider, credential.token, null));
            string number = PhoneAuthProvider.Verify(credential);
            if (number == null)
                return Fail("The SMS verification code used to create the phone auth credential is invalid.");
            return SignedIn(ProviderAccount("phone", number, number));
        }

        public Task<SignInResult> SignInWithProviderAsync(FederatedOAuthProvider provider)
        {
            FirebaseUser user = ProviderAccount(provider.data.ProviderId, provider.data.ProviderId + "-standin-user", null);
            SignedIn(user);
            return Task.FromResult(new SignInResult { User = user });
        }

        public void SignOut()
        {
            if (CurrentUser == null)
                return;
            CurrentUser = null;
            Debug.Log("[Firebase Auth] signed out");
            StateChanged?.Invoke(this, EventArgs.Empty);
        }

        private FirebaseUser FindByEmail(string email) => accounts.FirstOrDefault(u => u.password != null && string.Equals(u.Email, email, StringComparison.OrdinalIgnoreCase));

        private FirebaseUser NewUser(string displayName)
        {
            FirebaseUser user = new FirebaseUser { UserId = "standin-uid-" + (accounts.Count + 1).ToString("D6"), DisplayName = displayName };
            accounts.Add(user);
            return user;
        }

        /// <summary>
        /// The account that a provider's user (its token) signs in to, made the first time with the
        /// provider's stand-in name ("Google User").
        /// </summary>
        private FirebaseUser ProviderAccount(string providerId, string key, string phoneNumber)
        {
            FirebaseUser user = accounts.FirstOrDefault(u => u.providers.Any(p => p.ProviderId == providerId && p.UserId == key));
            if (user != null)
                return user;
            string name = phoneNumber == null ? providerId.Split('.')[0] switch { "google" => "Google", "facebook" => "Facebook", "twitter" => "Twitter", _ => "Play Games" } + " User" : null;
            user = NewUser(name);
            user.PhoneNumber = phoneNumber;
            user.providers.Add(new ProviderUserInfo { ProviderId = providerId, UserId = key });
            return user;
        }

        private Task<FirebaseUser> SignedIn(FirebaseUser user)
        {
            CurrentUser = user;
            Debug.Log("[Firebase Auth] signed in " + user.UserId + (user.DisplayName != null ? " (" + user.DisplayName + ")" : ""));
            StateChanged?.Invoke(this, EventArgs.Empty);
            return Task.FromResult(user);
        }

        private static Task<FirebaseUser> Fail(string message)
        {
            Debug.Log("[Firebase Auth] " + message);
            return Task.FromException<FirebaseUser>(new FirebaseException(message));
        }
    }
}
