/*
 * Plays music and sound effects through two audio sources behind a static singleton that survives
 * scene loads. Looping and playlist playback run as one tracked coroutine. It plays a clip, waits
 * until the source stops, then calls PlayMusic again, which stops the previous coroutine and
 * starts a new one. StopMusic ends that cycle.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    [SerializeField] private AudioSource sourceMusic = default;
    [SerializeField] private AudioSource sourceSfx = default;

    /// <summary>
    /// Only one music coroutine is tracked; each new start first stops the one stored here.
    /// </summary>
    private Coroutine corotineRepeatingCheck;

    public static AudioManager main = null;
    private void Awake()
    {
        if (!main)
        {
            main = this;
        }
        else Destroy(gameObject);

        DontDestroyOnLoad(gameObject);
    }

    public static void PlayMusic(AudioClip clip, bool looping = false)
    {
        if (looping)
        {
            if (main.corotineRepeatingCheck != null)
                main.StopCoroutine(main.corotineRepeatingCheck);

            main.corotineRepeatingCheck = main.StartCoroutine(main.Repeating(clip));
        }
        else
        {
            StopMusic();
            PlayMusicClip(clip);
        }
    }

    public static void PlayMusic(List<AudioClip> clips, bool randomize = false)
    {
        if (main.corotineRepeatingCheck != null)
            main.StopCoroutine(main.corotineRepeatingCheck);

        int id = clips.IndexOf(main.sourceMusic.clip);
        // The next clip follows the one now on the music source. IndexOf gives -1 when that clip
        // is not in the list, so playback starts at 0, and after the last index it wraps to 0,
        // e.g. with 3 clips index 2 goes to 0. With randomize, Random.Range picks any index from 0
        // to Count-1, which may repeat the current clip.
        id = randomize ? Random.Range(0, clips.Count) : id == (clips.Count - 1) ? 0 : id + 1;
        main.corotineRepeatingCheck = main.StartCoroutine(main.Repeating(clips, id, randomize));
    }

    System.Collections.IEnumerator Repeating(AudioClip clip)
    {
        PlayMusic(clip);
        while (sourceMusic.isPlaying)
            yield return null;
        PlayMusic(clip, true);

        yield return null;
    }

    System.Collections.IEnumerator Repeating(List<AudioClip> clips, int id, bool randomize)
    {
        PlayMusic(clips[id]);
        while (sourceMusic.isPlaying)
            yield return null;
        PlayMusic(clips, randomize);

        yield return null;
    }

    static void PlayMusicClip(AudioClip clip)
    {
        main.sourceMusic.clip = clip;
        main.sourceMusic.Play();
    }

    public static void StopMusic()
    {
        if (main.corotineRepeatingCheck != null)
            main.StopCoroutine(main.corotineRepeatingCheck);

        if (main.sourceMusic.isPlaying)
            main.sourceMusic.Stop();

        // With the clip cleared, a later playlist call starts from the first clip unless the list
        // holds a null entry.
        main.sourceMusic.clip = null;
    }

    public static void PlaySfx(AudioClip clip)
    {
        StopSfx();
        PlaySfxClip(clip);
    }

    static void PlaySfxClip(AudioClip clip)
    {
        main.sourceSfx.clip = clip;
        main.sourceSfx.Play();
    }

    public static void StopSfx()
    {
        if (!main.sourceSfx.isPlaying)
            return;

        main.sourceSfx.Stop();
        main.sourceSfx.clip = null;
    }

    public static void SetVolumeMusic(float volume)
    {
        main.sourceMusic.volume = volume;
    }

    public static void SetVolumeSFX(float volume)
    {
        main.sourceSfx.volume = volume;
    }
}
