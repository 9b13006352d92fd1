// Stand-in for Firebase Analytics (Firebase.Analytics): events are recorded in FirebaseAnalytics.Logged and printed, nothing is sent.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Firebase.Analytics
{
    public class Parameter
    {
        public Parameter(string parameterName, string parameterValue)
        {
            Name = parameterName;
            Value = parameterValue;
        }

        public Parameter(string parameterName, long parameterValue)
        {
            Name = parameterName;
            Value = parameterValue;
        }

        public Parameter(string parameterName, double parameterValue)
        {
            Name = parameterName;
            Value = parameterValue;
        }

        public string Name { get; private set; }
        public object Value { get; private set; }
    }

    /// <summary>
    /// One event as it was logged: its name and its parameters by name (long, double or string).
    /// </summary>
    public sealed class LoggedEvent
    {
        public LoggedEvent(string name, Dictionary<string, object> parameters)
        {
            Name = name;
            Parameters = parameters;
        }

        public string Name { get; private set; }
        public Dictionary<string, object> Parameters { get; private set; }

        public override string ToString()
        {
            if (Parameters.Count == 0)
                return Name;
            return Name + " {" + string.Join(", ", Parameters.Select(p => p.Key + "=" + System.Convert.ToString(p.Value, CultureInfo.InvariantCulture))) + "}";
        }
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
        /// Test hook: every event logged while collection was enabled, oldest first.
        /// </summary>
        public static readonly List<LoggedEvent> Logged = new List<LoggedEvent>();

        // Collection is on until the game turns it off, as in the real SDK.
        private static bool collectionEnabled = true;

        public static void SetAnalyticsCollectionEnabled(bool enabled)
        {
            collectionEnabled = enabled;
        }

        public static void LogEvent(string name)
        {
            Record(name);
        }

        public static void LogEvent(string name, string parameterName, string parameterValue)
        {
            Record(name, new Parameter(parameterName, parameterValue));
        }

        public static void LogEvent(string name, string parameterName, long parameterValue)
        {
            Record(name, new Parameter(parameterName, parameterValue));
        }

        public static void LogEvent(string name, string parameterName, int parameterValue)
        {
            Record(name, new Parameter(parameterName, parameterValue));
        }

        public static void LogEvent(string name, string parameterName, double parameterValue)
        {
            Record(name, new Parameter(parameterName, parameterValue));
        }

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            Record(name, parameters);
        }

        private static void Record(string name, params Parameter[] parameters)
        {
            if (!collectionEnabled)
                return;
            Dictionary<string, object> values = new Dictionary<string, object>();
            if (parameters != null)
            {
                foreach (Parameter p in parameters)
                    values[p.Name] = p.Value;
            }
            LoggedEvent e = new LoggedEvent(name, values);
            lock (Logged)
                Logged.Add(e);
            Debug.Log("[Firebase Analytics] " + e);
        }
    }
}
