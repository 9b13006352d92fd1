/*
 * Holds the menu and game music playlists and hands one to AudioManager each time a scene loads,
 * chosen by scene name. Menu plays the menu clips, Game plays the game clips, and any other scene
 * leaves the music unchanged.
 */
using System.Collections.Generic;
using JalleLix.Tools;
using JalleLix.Tools.Enum;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Purchasing;
using UnityEngine.Events;
using System;
using Object = UnityEngine.Object;

public class AudioBundle : MonoBehaviour
{
    [SerializeField] private List<AudioClip> clipsMenu;
    [SerializeField] private List<AudioClip> clipsGame;

    public static List<AudioClip> ClipsMenu => main.clipsMenu;
    public static List<AudioClip> ClipsGame => main.clipsGame;

    /// <summary>
    /// Public and settable; a second instance removes only this component.
    /// </summary>
    public static AudioBundle main = null;
	void Awake()
    {
        if (!main)
        {
            main = this;
        }
        else Destroy(this);
    }
    void OnEnable()
    {
        SceneManager.sceneLoaded += OnLevelLoaded;
    }

    void OnDisable()
    {
        SceneManager.sceneLoaded -= OnLevelLoaded;
    }    

    void OnLevelLoaded(Scene scene, LoadSceneMode mode)
    {
        Init(scene);
    }

    void Init(Scene scene)
    {
        switch (scene.name)
        {
            case "Menu": { AudioManager.PlayMusic(ClipsMenu); break; }
            case "Game": { AudioManager.PlayMusic(ClipsGame); break; }
        }
    }
}
