// Stand-in for the Facebook SDK for Unity (Facebook.Unity): init and login succeed on the next frame for one stand-in Facebook user, nothing is sent.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public interface ILoginResult
    {
        string Error { get; }
        bool Cancelled { get; }
        AccessToken AccessToken { get; }
    }

    public class AccessToken
    {
        public string TokenString { get; internal set; }
    }

    internal sealed class LoginResult : ILoginResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public AccessToken AccessToken { get; set; }
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static void Init(Action onInitComplete) => Engine.NextFrame(() =>
        {
            IsInitialized = true;
            Debug.Log("[Facebook] initialized");
            onInitComplete();
        });

        public static void ActivateApp() => Debug.Log("[Facebook] app activated");

        /// <summary>
        /// The login dialog is not shown: the stand-in user is logged in, or an error is given
        /// before FB.Init has completed.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions, Action<ILoginResult> callback) => Engine.NextFrame(() =>
        {
            if (!IsInitialized)
            {
                callback(new LoginResult { Error = "FB.Init() has not been called" });
                return;
            }
            Debug.Log("[Facebook] logged in the stand-in user");
            callback(new LoginResult { AccessToken = new AccessToken { TokenString = "fb-standin-access-token" } });
        });
    }
}
