// Stand-in for Google Play Games plugin for Unity (GooglePlayGames): signs in one stand-in player, nothing is sent.
using System;
using UnityEngine;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        private bool authenticated;

        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

        public static PlayGamesPlatform Activate() => Instance;

        /// <summary>
        /// The sign-in screen is not shown: the stand-in player signs in on the next frame.
        /// </summary>
        public void Authenticate(Action<bool> callback) => Engine.NextFrame(() =>
        {
            authenticated = true;
            Debug.Log("[Play Games] signed in the stand-in player");
            callback(true);
        });

        /// <summary>
        /// The one-time code that Firebase's PlayGamesAuthProvider takes; null until signed in.
        /// </summary>
        public string GetServerAuthCode() => authenticated ? "playgames-standin-auth-code" : null;
    }
}
