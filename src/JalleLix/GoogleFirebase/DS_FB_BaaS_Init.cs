namespace JalleLix.GoogleFirebase
{
    using System;
    using UnityEngine;
    using Firebase;
    using Firebase.Auth;
    using Firebase.Extensions;

    /// <summary>
    /// Starts Firebase at launch: checks its dependencies, then enables Analytics, prepares the
    /// sign-in and passes every change of the signed-in user on through OnAuthChanged. Lives on the
    /// Launcher's root for the whole run.
    /// </summary>
    public class DS_FB_BaaS_Init : MonoBehaviour
    {
        #region Var
        [SerializeField]
        private string googleWebClientId;           //OAuth web client of the Firebase project, for Google sign-in
        #endregion

        /// <summary>
        /// Raised once Firebase is ready and on every sign-in, sign-up and sign-out.
        /// </summary>
        public static event Action OnAuthChanged;

        #region Singleton
        private static DS_FB_BaaS_Init _main;

        /// <summary>
        /// Only the first instance starts Firebase; a duplicate removes only this component.
        /// </summary>
        void Awake()
        {
            if (!_main)
            {
                _main = this;
                Init();
            }
            else
            {
                Destroy(this);
            }
        }
        #endregion

        #region Init
        void Init()
        {
            // The result comes back on the main thread, where Unity's objects may be touched.
            FirebaseApp.CheckAndFixDependenciesAsync().ContinueWithOnMainThread(task =>
            {
                if (task.Result == DependencyStatus.Available)
                {
                    InitializeFirebase();
                }
                else
                {
                    Debug.LogError("Could not resolve all Firebase dependencies: " + task.Result);
                }
            });
        }

        void InitializeFirebase()
        {
            DS_Analytics.Init();
            Auth_FB.Init(googleWebClientId);

            // Auth lives for the whole run, so the handler is joined only once however often
            // Firebase is started.
            FirebaseAuth.DefaultInstance.StateChanged -= AuthStateChanged;
            FirebaseAuth.DefaultInstance.StateChanged += AuthStateChanged;

            // A user kept from before shows at once.
            AuthStateChanged(null, EventArgs.Empty);
        }

        static void AuthStateChanged(object sender, EventArgs args)
        {
            if (OnAuthChanged != null) OnAuthChanged();
        }
        #endregion
    }
}
