/*
 * Enables Firebase Analytics collection through a static Init call, and records that in a flag
 * which the IsInited property reports.
 */
namespace JalleLix.GoogleFirebase
{
    using UnityEngine;
    using Firebase.Analytics;

    public class DS_Analytics
    {
        protected static bool firebaseInitialized = false;

        public static bool IsInited {
            get {
                return firebaseInitialized;
            }
        }

        public static void Init () {
            FirebaseAnalytics.SetAnalyticsCollectionEnabled (true);
            // This is set after the call, so if enabling throws, IsInited stays false.
            firebaseInitialized = true;
            Debug.Log ("Enabling data collection.");
        }
    }
}
