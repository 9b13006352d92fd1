using UnityEngine;
using Firebase.Analytics;
using JalleLix.GoogleFirebase;

/// <summary>
/// The game's events for Firebase Analytics. Nothing is sent before DS_Analytics.Init has run
/// (the Firebase start-up calls it); events logged earlier are dropped.
/// </summary>
public class AnalyticsAssistant
{
    #region Log
    public static void LogEvent(string name)
    {
        if (!DS_Analytics.IsInited) return;

        FirebaseAnalytics.LogEvent(name);
    }

    /// <summary>
    /// One parameter, e.g. LogEvent("buy_paint", "body", 1).
    /// </summary>
    public static void LogEvent(string name, string parameter, int value)
    {
        if (!DS_Analytics.IsInited) return;

        FirebaseAnalytics.LogEvent(name, parameter, value);
    }

    public static void LogEvent(string name, Parameter[] parameters)
    {
        if (!DS_Analytics.IsInited) return;

        FirebaseAnalytics.LogEvent(name, parameters);
    }
    #endregion
}
