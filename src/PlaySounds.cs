/*
 * Keeps the sound and music volume levels in PlayerPrefs, writing defaults on first run, and plays
 * button clips one-shot at the sound volume.
 */
using UnityEngine;

[RequireComponent(typeof(AudioListener))]

public class PlaySounds : MonoBehaviour {

	public AudioSource buttonSourse;
	public AudioSource musicSourse;

	public float soundVolume;
	public float musicVolume;

	void Start () {
		if (PlayerPrefs.HasKey("soundvolume"))
		{
			soundVolume = PlayerPrefs.GetFloat("soundvolume");
		}
		else
		{
			soundVolume = 5f;
			// The default is saved right away, so later runs read it from PlayerPrefs.
			PlayerPrefs.SetFloat("soundvolume", soundVolume);
		}

		if (PlayerPrefs.HasKey("musicvolume"))
		{
			musicVolume = PlayerPrefs.GetFloat("musicvolume");
		}
		else
		{
			musicVolume = 0.1f;
			PlayerPrefs.SetFloat("musicvolume", musicVolume);
		}
	}

	// Update is called once per frame
	void Update () {
	
	}

	public void PlayAudio(AudioClip audioClip)
	{
		// soundVolume is passed as PlayOneShot's volume scale.
		buttonSourse.PlayOneShot(audioClip, soundVolume);
	}

}
