// Stand-in for Firebase Analytics (Firebase.Analytics): events are recorded in FirebaseAnalytics.Logged and printed, nothing is sent.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Firebase.Analytics
{
    public class Parameter
    {
        internal readonly string text;

        public Parameter(string parameterName, string parameterValue) => text = parameterName + "=" + parameterValue;

        public Parameter(string parameterName, long parameterValue) => text = parameterName + "=" + parameterValue;

        public Parameter(string parameterName, double parameterValue) => text = parameterName + "=" + parameterValue.ToString(CultureInfo.InvariantCulture);
    }

    public static class FirebaseAnalytics
    {
        public const string EventJoinGroup = "join_group";
        public const string EventLevelEnd = "level_end";
        public const string EventLevelUp = "level_up";
        public const string EventLogin = "login";
        public const string EventPostScore = "post_score";
        public const string EventSelectContent = "select_content";

        public const string ParameterCharacter = "character";
        public const string ParameterGroupId = "group_id";
        public const string ParameterItemId = "item_id";
        public const string ParameterItemName = "item_name";
        public const string ParameterLevel = "level";

        public const string UserPropertySignUpMethod = "sign_up_method";

        /// <summary>
        /// Test hook: every event logged while collection was enabled, oldest first, as printed:
        /// "name {parameter=value, ...}".
        /// </summary>
        public static readonly List<string> Logged = new List<string>();

        // Collection is on until the game turns it off, as in the real SDK.
        private static bool collectionEnabled = true;

        /// <summary>
        /// Here the setting lasts only for this run, starting on each launch; the real SDK keeps it
        /// across app launches.
        /// </summary>
        public static void SetAnalyticsCollectionEnabled(bool enabled) => collectionEnabled = enabled;

        public static void LogEvent(string name, string parameterName, string parameterValue) => LogEvent(name, new Parameter(parameterName, parameterValue));

        public static void LogEvent(string name, string parameterName, long parameterValue) => LogEvent(name, new Parameter(parameterName, parameterValue));

        public static void LogEvent(string name, string parameterName, double parameterValue) => LogEvent(name, new Parameter(parameterName, parameterValue));

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            if (!collectionEnabled)
                return;
            string e = parameters.Length == 0 ? name : name + " {" + string.Join(", ", parameters.Select(p => p.text)) + "}";
            Logged.Add(e);
            Debug.Log("[Firebase Analytics] " + e);
        }
    }
}
