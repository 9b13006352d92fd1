// Stand-in for the Google Sign-In Unity plugin (namespace Google): signs in one stand-in Google user, nothing is sent.
using System.Threading.Tasks;
using UnityEngine;

namespace Google
{
    public class GoogleSignInConfiguration
    {
        public string WebClientId;
        public bool RequestIdToken;
        public bool RequestEmail;
    }

    public class GoogleSignInUser
    {
        public string DisplayName { get; internal set; }
        public string Email { get; internal set; }
        public string IdToken { get; internal set; }
        public string UserId { get; internal set; }
    }

    public class GoogleSignIn
    {
        private static GoogleSignIn defaultInstance;

        private GoogleSignIn()
        {
        }

        public static GoogleSignInConfiguration Configuration { get; set; }

        public static GoogleSignIn DefaultInstance
        {
            get
            {
                if (defaultInstance == null)
                    defaultInstance = new GoogleSignIn();
                return defaultInstance;
            }
        }

        /// <summary>
        /// The account picker is not shown: the stand-in user is signed in. The id token and the email
        /// are given only when the configuration asks for them, as the real plugin does.
        /// </summary>
        public Task<GoogleSignInUser> SignIn()
        {
            GoogleSignInConfiguration config = Configuration ?? new GoogleSignInConfiguration();
            GoogleSignInUser user = new GoogleSignInUser
            {
                DisplayName = "Google User",
                UserId = "google-standin-user-1",
                Email = config.RequestEmail ? "google.user@example.com" : null,
                IdToken = config.RequestIdToken ? "google-standin-id-token-1" : null
            };
            Debug.Log("[Google Sign-In] signed in " + user.DisplayName);
            return Task.FromResult(user);
        }

        public void SignOut()
        {
            Debug.Log("[Google Sign-In] signed out");
        }
    }
}
