// Stand-in for the Facebook SDK for Unity (Facebook.Unity): init and login succeed for one stand-in Facebook user, nothing is sent.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public class AccessToken
    {
        public AccessToken(string tokenString, string userId, DateTime expirationTime, IEnumerable<string> permissions, DateTime? lastRefresh)
        {
            TokenString = tokenString;
            UserId = userId;
            ExpirationTime = expirationTime;
            Permissions = permissions;
            LastRefresh = lastRefresh;
        }

        /// <summary>
        /// The token of the logged-in user; null while nobody is logged in.
        /// </summary>
        public static AccessToken CurrentAccessToken { get; internal set; }

        public string TokenString { get; private set; }
        public string UserId { get; private set; }
        public DateTime ExpirationTime { get; private set; }
        public IEnumerable<string> Permissions { get; private set; }
        public DateTime? LastRefresh { get; private set; }
    }

    internal sealed class LoginResult : ILoginResult
    {
        public AccessToken AccessToken { get; set; }
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public string RawResult { get; set; }
    }

    public static class FB
    {
        // The one Facebook account the stand-in logs in.
        private const string StandInUserId = "100000000000001";
        private const string StandInToken = "fb-standin-access-token-100000000000001";

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

        /// <summary>
        /// Initialized on the next frame, then onInitComplete.
        /// </summary>
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            NextFrame(() =>
            {
                IsInitialized = true;
                Debug.Log("[Facebook] initialized");
                if (onInitComplete != null)
                    onInitComplete();
            });
        }

        public static void ActivateApp()
        {
            if (!IsInitialized)
            {
                Debug.LogError("[Facebook] ActivateApp before FB.Init completed");
                return;
            }
            Debug.Log("[Facebook] app activated");
        }

        /// <summary>
        /// The login dialog is not shown: on the next frame the stand-in user is logged in with the
        /// permissions asked for.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            List<string> granted = permissions != null ? permissions.ToList() : new List<string>();
            NextFrame(() =>
            {
                LoginResult result = new LoginResult();
                if (!IsInitialized)
                {
                    result.Error = "FB.Init() has not been called";
                }
                else
                {
                    AccessToken.CurrentAccessToken = new AccessToken(StandInToken, StandInUserId, DateTime.UtcNow.AddDays(60), granted, DateTime.UtcNow);
                    result.AccessToken = AccessToken.CurrentAccessToken;
                    result.RawResult = "{\"user_id\":\"" + StandInUserId + "\",\"access_token\":\"" + StandInToken + "\"}";
                    Debug.Log("[Facebook] logged in user " + StandInUserId);
                }
                if (callback != null)
                    callback(result);
            });
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
        }

        private static void NextFrame(Action action)
        {
            Action handler = null;
            handler = () =>
            {
                Engine.OnFrame -= handler;
                action();
            };
            Engine.OnFrame += handler;
        }
    }
}
