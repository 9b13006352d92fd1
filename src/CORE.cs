/*
 * Persistent singleton that writes first-launch defaults, routes scene loads and runs one queued
 * callback after each load. Awake keeps the first instance in the static _main and destroys any
 * later one's GameObject; static accessors read its Inspector fields through main. LoadScene
 * stores the callback and then starts the load behind LOADING.Show. When sceneLoaded fires,
 * OnSceneLoaded applies per-scene rules, then invokes and clears the callback. Initialization
 * writes first-start values once, then initializes the market and, in the Menu scene, the menu
 * panels.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Serialization;
using UnityEngine.Events;
using System.Linq;

public class CORE : MonoBehaviour
{
    #region Var
    /// <summary>
    /// startCar is an index into the ordering of CONTENT.CARS, not a car id. FirstStart resolves it
    /// to the key at that position.
    /// </summary>
    [Header("Main")]
    [SerializeField]
    [FormerlySerializedAs("c")]
    private int startCar;                       //Index of the starting car
    [SerializeField]
    [FormerlySerializedAs("c1")]
    private Points welcomeCash;                 //Welcome sum
    [SerializeField]
    [FormerlySerializedAs("c2")]
    private Points welcomeCoins;
    /// <summary>
    /// Experience needed per level. Currency.Level divides by it, so a value of 0 makes that
    /// division throw.
    /// </summary>
    [SerializeField]
    private int expLimit;

    [Header("Settings")]
    [SerializeField]
    [Range(0, 1)]
    private float startMusic = 1f;              //Music volume
    [SerializeField]
    [Range(0, 1)]
    private float startSFX = 1f;                //S.Effect Volume
    [SerializeField]
    private Settings.GraphicLevels startGraphics = Settings.GraphicLevels.HIGH; //Graph Settings

    [Header("Mode")]
    [SerializeField]
    private GameMode mode = GameMode.CLASSIC;

    [SerializeField]
    private Settings.AppSettings appSettings;   //API settings

    [SerializeField]
    private bool preLoadVinyls;               //Preload vinyls
    #endregion

    #region Const
    private const string keyFirstStart = "parameter_first_start";
    #endregion

    #region GetSet
    public GameMode Mode
    {
        get
        {
            return mode;
        }
    }

    public static int ExpLimit
    {
        get
        {
            return main.expLimit;
        }
    }

    /// <summary>
    /// InMenu and InGame compare the active scene's name with the same literals LoadScene loads, so
    /// renaming a scene means changing both places.
    /// </summary>
    public static bool InMenu
    {
        get
        {
            return SceneManager.GetActiveScene().name == "Menu";
        }
    }

    public static bool InGame
    {
        get
        {
            return SceneManager.GetActiveScene().name == "Game";
        }
    }

    public static bool PreLoadVinyls
    {
        get
        {
            return main.preLoadVinyls;
        }
        set
        {
            main.preLoadVinyls = value;
        }
    }

    //API settings
    public static Settings.AppSettings AppSettings
    {
        get
        {
            return main.appSettings;
        }
    }

    //singleton: ME
    public static CORE main
    {
        get
        {
            return _main;
        }
    }
    #endregion

    // service area
    private UnityAction OnSceneLoadedAction;

    public RectTransform canvasCore;

    private float pauseStartTime;
    private float pauseDuration;

    /// <summary>
    /// Only the first instance becomes main. A later one destroys its whole GameObject, not just
    /// this component.
    /// </summary>
    private void Awake()
    {
        //singleton check
        if (!main)
        {
            _main = this;
        }
        else
        {
            Destroy(this.gameObject);
        }        
    }

    /// <summary>
    /// Subscribed on enable and removed on disable, so a disabled or destroyed instance stops
    /// receiving scene-load events.
    /// </summary>
    private void OnEnable()
    {
        //calling the subscription method to the scene loaded event
        SceneManager.sceneLoaded += OnLevelFinishedLoading;
    }
    //screen sleep off
    private void Start()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    private void OnDisable()
    {
        //unsubscribing the method from the scene loaded
        SceneManager.sceneLoaded -= OnLevelFinishedLoading;
    }

    /// <summary>
    /// Records the start time on pause and the elapsed real time on resume. The duration is only
    /// logged.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            pauseStartTime = Time.realtimeSinceStartup;
        }
        else
        {
            pauseDuration = Time.realtimeSinceStartup - pauseStartTime;
        }

        Debug.LogWarning("Pause = " + pause + (pause ? string.Empty : "; Duration = " + pauseDuration.ToString("0.#")));
    }

    private void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
    {
        OnSceneLoaded(scene);
    }

    /// <summary>
    /// Waits one fixed-update step before calling Initialization.
    /// </summary>
    private IEnumerator InitializationNumerator()
    {
        yield return new WaitForFixedUpdate();

        Initialization();
    }

    //Analyze the type of scene loaded at the moment and run certain methods in it
    private void OnSceneLoaded(Scene scene)
    {
        // In Menu, the rating prompt appears when the games count is a positive multiple of 5,
        // such as 5 or 10, but not 0 or 7.
        switch (scene.name)
        {
            case "Menu":
                if (Statistics.GamesGet() > 0 && Statistics.GamesGet() % 5 == 0)
                {
                    RateSystem.Show();
                }

                break;
            case "Game":
                // In Game with DelegatesMenu.fakeStartGame set, this disconnects from Photon and
                // returns early, so the queued callback is neither run nor cleared.
                if (DelegatesMenu.fakeStartGame)
                {
                    PhotonNetwork.Disconnect();
                    return;
                }
                break;
        }

        //Launch the queued method
        if (OnSceneLoadedAction != null)
        {
            // Cleared after invoking, so each callback handed to LoadScene runs at most once.
            OnSceneLoadedAction.Invoke();
            OnSceneLoadedAction = null;
        }
    }

    /// <summary>
    /// Returns without doing anything when no CORE instance exists yet.
    /// </summary>
    public static void Initialization()
    {
        if (!main)
        {
            return;
        }

        //Execute startup settings
        main.FirstStart();
        //Wallet initialization
        UI_MARKET.main.Init();

        // Menu panels are initialized only in the Menu scene. FirstStart and the market Init above
        // run in any scene, and before these panels.
        if (InMenu)
        {
            UI_MENU.main.Init();
            UI_SETTINGS.main.Init();
            UI_CUSTOMIZATION.main.Init();
            UI_PROFILE.main.Init();
        }
    }

    public void RemoveAds()
    {
        AdmobAd.RemoveAds();

        if (InMenu)
        {
            UI_SETTINGS.main.pnlRemoveAds.SetActive(false);
        }
    }

    //initial values
    void FirstStart()
    {
        if (ParameterFirstStart)
        {
            return;
        }

        // Set before the defaults are written. Later launches return at the check above, so the
        // welcome currency is granted only once while the key exists.
        ParameterFirstStart = true;

        Settings.SaveMusic(startMusic);
        Settings.SaveSFX(startSFX);
        Settings.SaveGraphics(startGraphics);

        Currency.Add(welcomeCash);
        Currency.Add(welcomeCoins);

        // startCar is a position: with startCar 0, the first car in CONTENT.CARS is marked owned
        // and selected.
        CARS.CarSet(CONTENT.CARS.ElementAt(startCar).Key);
        Statistics.NickNameSet(GetRandomNickName());

        Game.Set(Mode);
    }

    //randomizer of logical names for the user
    string GetRandomNickName()
    {
        // Unity's int Random.Range excludes its max, so this picks 1 to 5 digits.
        int digitCount = Random.Range(1, 6);
        var rand = new System.Random();
        var nameBuilder = new System.Text.StringBuilder();

        for (int i = 0; i < digitCount; i++)
        {
            const string chars = "0123456789";
            nameBuilder.Append(chars[rand.Next(0, chars.Length)]);
        }

        // Example: digitCount 3 with draws 4, 0 and 7 gives "Driver407". Leading zeros are kept,
        // so names run from "Driver0" to "Driver99999".
        return "Driver" + nameBuilder;
    }

    public enum SceneName { MENU, GAME};

    //Scene initialization method
    public static void LoadScene(SceneName scene, UnityAction call = null)
    {
        string sceneName = string.Empty;

        switch (scene)
        {
            case SceneName.MENU:
                sceneName = "Menu";
                break;
            case SceneName.GAME:
                sceneName = "Game";
                break;
        }
        
        // Stored before loading starts, replacing any earlier callback. Passing null clears it.
        main.OnSceneLoadedAction = call;

        // The async load starts inside the action given to LOADING.Show, not immediately.
        LOADING.Show(() =>
        {
            SceneManager.LoadSceneAsync(sceneName);
        }, 1f);
    }

    public static void LoadGame(UnityAction call = null)
    {
        LoadScene(SceneName.GAME, call);
    }

    public static void LoadMenu(UnityAction call = null)
    {
        LoadScene(SceneName.MENU, call);
    }

    #region Statistics service
    private static bool ParameterFirstStart
    {
        get
        {
            // A missing key reads as 0, so a fresh install counts as not yet started.
            return PlayerPrefs.GetInt(keyFirstStart) == 1;
        }
        set
        {
            PlayerPrefs.SetInt(keyFirstStart, value ? 1 : 0);
        }
    }
    #endregion

    private static CORE _main = null;
}
