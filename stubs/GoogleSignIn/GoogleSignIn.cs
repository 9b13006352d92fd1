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
        public string IdToken { get; internal set; }
    }

    public class GoogleSignIn
    {
        public static GoogleSignInConfiguration Configuration { get; set; }

        public static GoogleSignIn DefaultInstance { get; } = new GoogleSignIn();

        /// <summary>
        /// The account picker is not shown: the stand-in user is signed in. The id token is given
        /// only when the configuration asks for it, as the real plugin does.
        /// </summary>
        public Task<GoogleSignInUser> SignIn()
        {
            Debug.Log("[Google Sign-In] signed in the stand-in user");
            return Task.FromResult(new GoogleSignInUser { IdToken = Configuration?.RequestIdToken == true ? "google-standin-id-token" : null });
        }
    }
}
