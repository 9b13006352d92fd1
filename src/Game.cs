/*
 * Holds the current game mode and the settings for the next match as static state, and reports the
 * active scene and the Photon connection. Set(GameMode) builds a preset through Get and stores it
 * along with the mode, while Set(GameSettings) stores caller-built settings and marks the mode
 * CUSTOM. Mode, server mode and cloud region live in PlayerPrefs, so they survive scene loads and
 * restarts. Settings stays null until one of the Set overloads has run.
 */
using Facebook.Unity;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Режим игры
/// </summary>
public enum GameMode
{ CLASSIC, CLASSIC_OFFLAIN, DEATHMATCH, SURVIVE, CUSTOM, NONE }

/// <summary>
/// Режим сервера
/// </summary>
public enum ServerMode
{ RANDOM, OFFLAIN, CUSTOM_CREATE, CUSTOM_SEARCH }

/// <summary>
/// Настройки игры
/// </summary>
[System.Serializable]
public class GameSettings
{
    /// <summary>
    /// Регион для подключения
    /// </summary>
    public ServerMode Server
    {
        // Backed by PlayerPrefs rather than by the instance, so every GameSettings object reads
        // and writes the same value; with no saved key GetInt returns 0, which maps to RANDOM.
        get { return (ServerMode)PlayerPrefs.GetInt("LobbyMode"); }
        set { PlayerPrefs.SetInt("LobbyMode", (int)value); }
    }

    public CloudRegionCode CloudRegion
    {
        // Also a shared PlayerPrefs key: assigning it on any instance, even a preset that is
        // thrown away, changes it for all.
        get { return (CloudRegionCode)PlayerPrefs.GetInt("CloudRegion"); }
        set { PlayerPrefs.SetInt("CloudRegion", (int)value); }
    }

    /// <summary>
    /// Starts as the first arena in CONTENT.ARENAS; none of the presets in Get change it.
    /// </summary>
    public string ArenaID = CONTENT.ARENAS[0];
    
    public int MaxPlayers = 6;
    /// <summary>
    /// These field defaults reach CUSTOM and NONE through Get's default branch; among the named
    /// presets only SURVIVE keeps a TimerHit of 30.
    /// </summary>
    public float TimerHit = 30f;
    public int Lives = 1;

    /// <summary>
    /// Записывать ли статистику
    /// </summary>
    public bool Statistics = false;
    /// <summary>
    /// Начислять ли валюту
    /// </summary>
    public bool Currency = false;
}

/// <summary>
/// Все настройки и переменные сцен
/// </summary>
public class Game
{
    /// <summary>
    /// В каком режиме игра
    /// </summary>
    public static GameMode Mode
    {
        // With no saved key this reads 0, which is CLASSIC.
        get { return (GameMode)PlayerPrefs.GetInt("mode"); }
        set { PlayerPrefs.SetInt("mode", (int)value); }
    }

    public static bool IsOnline => PhotonNetwork.connected;

    public static SCENE_STATE SceneState
    {
        get
        {
            var sceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

            // Any scene other than "Menu" or "Game" counts as NON_GAME.
            return sceneName == "Menu" ? SCENE_STATE.MENU : sceneName == "Game" ? SCENE_STATE.GAME : SCENE_STATE.NON_GAME;
        }
    }

    public enum SCENE_STATE
    {
        MENU, GAME, NON_GAME
    }

    /// <summary>
    /// Подготовить к новой игре
    /// </summary>
    public static GameSettings Settings { get; private set; }

    /// <summary>
    /// Задать новые настройки
    /// </summary>
    /// <param name="CustomSettings"></param>
    public static void Set(GameSettings CustomSettings)
    {
        // The reference is kept, so later changes the caller makes to that object show through
        // Settings.
        Settings = CustomSettings;
        Mode = GameMode.CUSTOM;
    }

    /// <summary>
    /// Задать стандартные настройки
    /// </summary>
    /// <param name="mode"></param>
    public static void Set(GameMode mode)
    {
        // Get runs first, and building the preset already writes Server and CloudRegion to
        // PlayerPrefs through their setters.
        Settings = Get(mode);
        Mode = mode;
    }

    public static GameSettings Get(GameMode mode)
    {
        switch (mode)
        {
            case GameMode.CLASSIC:
                return new GameSettings()
                {
                    Server = ServerMode.RANDOM,
                    CloudRegion = CloudRegionCode.none,
                    MaxPlayers = 6,
                    TimerHit = 0,
                    Lives = 1,
                    Statistics = true,
                    Currency = true
                };

            // CloudRegion is not assigned here, so whatever region was saved before stays in
            // PlayerPrefs.
            case GameMode.CLASSIC_OFFLAIN:
                return new GameSettings()
                {
                    Server = ServerMode.OFFLAIN,
                    MaxPlayers = 6,
                    TimerHit = 0,
                    Lives = 1,
                    Statistics = false,
                    Currency = false
                };

            case GameMode.DEATHMATCH:
                return new GameSettings()
                {
                    Server = ServerMode.RANDOM,
                    CloudRegion = CloudRegionCode.none,
                    MaxPlayers = 6,
                    TimerHit = 0,
                    Lives = 3,
                    Statistics = false,
                    Currency = true
                };

            case GameMode.SURVIVE:
                return new GameSettings()
                {
                    Server = ServerMode.RANDOM,
                    CloudRegion = CloudRegionCode.none,
                    MaxPlayers = 6,
                    TimerHit = 30f,
                    Lives = 1,
                    Statistics = true,
                    Currency = true
                };
            // CUSTOM and NONE land here; a bare instance writes nothing, so the saved Server and
            // CloudRegion are left as they were.
            default:
                return new GameSettings();
        }
    }
}
