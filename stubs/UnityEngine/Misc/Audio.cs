// Stand-in for Unity's audio: an AudioClip is a name and a length, an AudioSource "plays" a clip for
// its length in unscaled game time (so pausing the game with timeScale does not stop the music).
using System;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        private readonly float clipLength;

        /// <summary>
        /// For the host and tests: a clip of this name lasting length seconds.
        /// </summary>
        public AudioClip(string name, float length)
        {
            this.name = name;
            clipLength = length;
        }

        public float length => clipLength;
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public float spatialBlend;
        public float minDistance = 1f;

        [NonSerialized] private bool playing;
        [NonSerialized] private float playStart;
        [NonSerialized] private float oneShotEnd = -1f;

        /// <summary>
        /// True while the clip started by Play has time left (always, when looping) or a one-shot
        /// is still sounding.
        /// </summary>
        public bool isPlaying
        {
            get
            {
                float now = Time.realtimeSinceStartup;
                if (now < oneShotEnd)
                    return true;
                if (!playing || clip == null)
                    return false;
                return loop || now < playStart + clip.length;
            }
        }

        /// <summary>
        /// A disabled source, or one on an inactive object, does not play (Unity warns).
        /// </summary>
        public void Play()
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            playing = clip != null;
            playStart = Time.realtimeSinceStartup;
        }

        public void Stop()
        {
            playing = false;
            oneShotEnd = -1f;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip == null || !isActiveAndEnabled)
                return;
            oneShotEnd = Mathf.Max(oneShotEnd, Time.realtimeSinceStartup + clip.length);
        }
    }

    /// <summary>
    /// Hears the scene; nothing to do here.
    /// </summary>
    public sealed class AudioListener : Behaviour
    {
    }
}
