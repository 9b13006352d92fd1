// Stand-in for Google Play Games plugin for Unity (GooglePlayGames): signs in one stand-in player, nothing is sent.
using System;
using UnityEngine;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        private static PlayGamesPlatform instance;
        private bool authenticated;

        private PlayGamesPlatform()
        {
        }

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (instance == null)
                    instance = new PlayGamesPlatform();
                return instance;
            }
        }

        public static PlayGamesPlatform Activate()
        {
            return Instance;
        }

        /// <summary>
        /// The sign-in screen is not shown: the stand-in player signs in on the next frame.
        /// </summary>
        public void Authenticate(Action<bool> callback)
        {
            Action handler = null;
            handler = () =>
            {
                Engine.OnFrame -= handler;
                authenticated = true;
                Debug.Log("[Play Games] signed in " + GetUserDisplayName());
                if (callback != null)
                    callback(true);
            };
            Engine.OnFrame += handler;
        }

        public bool IsAuthenticated()
        {
            return authenticated;
        }

        public string GetUserDisplayName()
        {
            return authenticated ? "Play Games Player" : "";
        }

        /// <summary>
        /// The one-time code that Firebase's PlayGamesAuthProvider takes; null until signed in.
        /// </summary>
        public string GetServerAuthCode()
        {
            return authenticated ? "playgames-standin-auth-code-1" : null;
        }

        public void SignOut()
        {
            authenticated = false;
        }
    }
}
