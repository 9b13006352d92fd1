/*
 * Drives the in-match screen: the pre-start countdown, HUD and dashboard panels, the per-car hit
 * timer and the pause menu. The single instance is reached through the static main, and most
 * static helpers do nothing when it is missing. Init wires the buttons, and StartMatch then runs a
 * timed list of CountDown steps in a coroutine. SetPause works together with UI_GAME_FINISH: once
 * the match is finished, the same pause toggle switches between the results panel and the
 * spectator camera view instead of showing the pause menu.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UI_GAME : MonoBehaviour
{
    #region VARIABLE & PROPERTIES
    private static UI_GAME _main = null;
    public static UI_GAME main
    {
        get
        {
            return _main;
        }
    }
    #endregion

    #region USER INTERFACE
    [Header("MAIN")]
    [SerializeField] UIWindow pnlMain;
    [SerializeField] Button btnPause;
    bool isPaused;
    public Transform pnlParentPlayerUI;
    [SerializeField] TextMeshProUGUI txtCountDownMain; public class CountDown
    {
        public CountDown(string value, float duration) { CountDownSet(value, duration, null); }
        public CountDown(UnityEngine.Events.UnityAction action) { CountDownSet(string.Empty, 0, action); }
        public CountDown(string value, float duration, UnityEngine.Events.UnityAction action) { CountDownSet(value, duration, action); }
        public string Value { get; private set; }
        public float Duration { get; private set; }
        UnityEngine.Events.UnityAction Action { get; set; }
        void CountDownSet(string value, float duration, UnityEngine.Events.UnityAction action)
        {
            Value = value;
            Duration = duration;
            Action = action;
        }
        public void PostAction()
        {
            if (Action != null) Action();
        }
    }
    Coroutine CounntDownMainCo;
    [SerializeField] TextMeshProUGUI txtCountDownCar;

    [Header("HUD")]
    [SerializeField] UIWindow pnlHUD;
    public RCCUIController btnHUDGas;
    public RCCUIController btnHUDBrake;
    public RCCUIController btnHUDRight;
    public RCCUIController btnHUDLeft;
    public RCCUIController btnHUDBoost;
    public RCCUIController btnHUDHandBrake;
    [SerializeField] Button btnHUDCamera;

    [Header("DASHBOARD")]
    [SerializeField] UIWindow pnlDashboard;
    [SerializeField] TextMeshProUGUI txtDashboardGear;
    [SerializeField] TextMeshProUGUI txtDashboardRPM;
    [SerializeField] TextMeshProUGUI txtDashboardSpeed;
    [SerializeField] TextMeshProUGUI txtDashboardHealth;
    [SerializeField] TextMeshProUGUI txtDashboardLives;
    [SerializeField] Scrollbar sliderDashboardHealth;

    [Header("PAUSE")]
    [SerializeField] UIWindow pnlPause;
    [SerializeField] Button btnResume;
    [SerializeField] Button btnRestart;
    [SerializeField] Button btnSettings;
    [SerializeField] Button btnMenu;
    #endregion

    #region MAIN METHODS
    void Awake()
    {
        // The first instance becomes main. A later one removes only this component and keeps its
        // GameObject.
        if (!_main) _main = this; else { Destroy(this); return; }
    }

    public void Init()
    {
        btnPause.onClick.AddListener(() => SetPause());

        btnResume.onClick.AddListener(() => Resume());
        btnRestart.onClick.AddListener(() => Restart());
        btnSettings.onClick.AddListener(() => Settings());
        btnMenu.onClick.AddListener(() => Menu());

        // Restart is offered only offline.
        btnRestart.gameObject.SetActive(!Game.IsOnline);
    }

    public void StartMatch()
    {
        if (AdmobAd.interstitial != null) AdmobAd.interstitial.Show();

        UI_GAME_SETTINGS.main.LoadCameraSliders();
        UI_GAME_SETTINGS.main.LoadCameraToggle();

        // Each action runs when its own step's wait ends. The first step has zero duration and
        // hides everything. The HUD appears as the arena name finishes, and the radar, dashboard
        // and targets come on after "1", just before "FIGHT".
        CountDownMain(new List<CountDown>()
            {
                new CountDown(() =>
                {
                    Radar.main.gameObject.SetActive(false);
                    btnPause.gameObject.SetActive(false);
                    HUD(false);
                    Dashboard(false);
                    txtCountDownCar.gameObject.SetActive(false);
                }),
                new CountDown(GameInit.main.arenaManager.ArenaName, 2f, () => HUD(true)),
                new CountDown("3", 1f),
                new CountDown("2", 1f),
                new CountDown("1", 1f, () =>
                {
                    Radar.main.gameObject.SetActive(true);
                    btnPause.gameObject.SetActive(true);
                    Dashboard(true);
                    // The per-car hit timer is shown only when TimerHit is above zero.
                    txtCountDownCar.gameObject.SetActive(Game.Settings.TimerHit > 0);
                    GameInit.SetActivateTargets(true);
                }),
                new CountDown("FIGHT", 2f),
            });
    }

    public static bool IsPaused
    {
        get
        {
            return main.isPaused;
        }
        set
        {
            main.isPaused = value;
        }
    }

    public static void Main(bool isShow)
    {
        if (!main) return;

        if (isShow) main.pnlMain.Show(); else main.pnlMain.Hide();
    }

    /// <summary>
    /// Button handler that toggles between paused and running.
    /// </summary>
    void SetPause()
    {
        SetPause(!IsPaused);
    }

    public void SetPause(bool pause)
    {
        // After the finish, pausing brings back the results panel and hiding it shows the
        // spectator camera view, so the button switches between the two.
        if (UI_GAME_FINISH.IsFinished)
        {
            UI_GAME_FINISH.Main(pause);
            UI_GAME_FINISH.Standings(false);
            UI_GAME_FINISH.CameraView(!pause);
        }

        // Time is frozen only in an offline match that is still running. Online matches keep
        // running under the menu.
        if (!Game.IsOnline && !UI_GAME_FINISH.IsFinished) Time.timeScale = (pause) ? 0 : 1;

        HUD(!UI_GAME_FINISH.IsFinished && !pause); Dashboard(!pause);
        Radar.main.gameObject.SetActive(!pause);
        RCCCarCamera.instance.cameraPosition = (pause) ? RCCCarCamera.CameraPosition.GAME_PAUSED : RCCCarCamera.CameraPosition.FOLLOW_TARGET;
        pnlParentPlayerUI.gameObject.SetActive(!pause);
        // The pause menu itself appears only before the match is finished.
        Pause(!UI_GAME_FINISH.IsFinished && pause);

        if (pause)
        {
            if (AdmobAd.banner != null) AdmobAd.banner.Show();
        } else
        {
            if (AdmobAd.banner != null) AdmobAd.banner.Hide();
        }

        IsPaused = pause;
    }

    public void CountDownMain(List<CountDown> counts)
    {
        // Only one sequence runs at a time, so a new list replaces any that is still counting.
        if (CounntDownMainCo != null) StopCoroutine(CounntDownMainCo);

        CounntDownMainCo = StartCoroutine(CountDownMainNumerator(counts));
    }

    public IEnumerator CountDownMainNumerator(List<CountDown> counts)
    {
        if (counts.Count == 0) yield return null;

        int i = 0;

        txtCountDownMain.gameObject.SetActive(true);

        while (i < counts.Count)
        {
            txtCountDownMain.text = counts[i].Value;

            yield return new WaitForSeconds(counts[i].Duration);

            counts[i].PostAction();

            i++;
        }

        txtCountDownMain.gameObject.SetActive(false);
    }

    public void CountDownCar(RCCCarControllerV2 target)
    {
        // Shows the seconds left, turns from white through yellow to red, and grows from size 20
        // to 40. With TimerHit 10 and carTimeTimer 3, the text reads 7, 3 < 5 gives a
        // white-to-yellow mix at (3 - 1) / 4 = 0.5, and the font size is 26. Because Lerp clamps,
        // the colour stays white for the first 10% and reaches yellow at 50%.
        float value = Game.Settings.TimerHit - target.carTimeTimer;

        txtCountDownCar.text = Mathf.Ceil(value).ToString();

        if (target.carTimeTimer < Game.Settings.TimerHit / 2)
        {
            txtCountDownCar.color = Color.Lerp(Color.white, Color.yellow, (target.carTimeTimer - 0.1f * Game.Settings.TimerHit) / ((Game.Settings.TimerHit / 2) * 0.8f));
        } else
        {
            txtCountDownCar.color = Color.Lerp(Color.yellow, Color.red, (target.carTimeTimer - Game.Settings.TimerHit / 2 - 0.1f * Game.Settings.TimerHit) / ((Game.Settings.TimerHit / 2) * 0.8f));
        }

        txtCountDownCar.fontSize = (int)Mathf.Lerp(20, 40, target.carTimeTimer / Game.Settings.TimerHit);
    }

    public static void HUD(bool isShow)
    {
        if (!main) return;

        if (isShow) main.pnlHUD.Show(); else main.pnlHUD.Hide();
    }

    public static void Dashboard(bool isShow)
    {
        if (!main) return;

        if (isShow) main.pnlDashboard.Show(); else main.pnlDashboard.Hide();
    }

    public static void SetHealth(float health, int lives)
    {
        if (!main) return;

        // Health is a 0..1 fraction. Negatives are raised to 0, and 0.456 shows as 45%.
        health = health < 0 ? 0 : health;

        main.sliderDashboardHealth.size = health;

        main.txtDashboardHealth.text = (int)(health * 100) + "%";

        // The lives counter shows only when the match allows more than one life.
        main.txtDashboardLives.gameObject.SetActive(Game.Settings.Lives > 1);

        main.txtDashboardLives.text = "x" + lives;
    }

    public static void SetDashboardInputs(float speed, float engineRPM, float Gear)
    {
        // The speed is rounded to a whole number, with the unit on a second line.
        main.txtDashboardSpeed.text = speed.ToString("0\nKPH");
        main.txtDashboardRPM.text = engineRPM.ToString("0");
        // Gear 0 shows as 1, and any negative gear shows as R.
        main.txtDashboardGear.text = Gear >= 0 ? (Gear + 1).ToString("0") : "R";
    }

    public static void Pause(bool isShow)
    {
        if (!main) return;

        if (isShow) main.pnlPause.Show(); else main.pnlPause.Hide();
    }

    void Resume()
    {
        SetPause(false);
    }

    void Restart()
    {
        // Pausing offline set timeScale to 0. It is restored before the scene loads so the next
        // match does not start frozen.
        if (!Game.IsOnline) Time.timeScale = 1;

        CORE.LoadGame();
    }

    void Settings()
    {
        UI_GAME_SETTINGS.Show();
    }

    void Menu()
    {
        if (!Game.IsOnline) Time.timeScale = 1;

        // Leaving goes through the finish screen's Accept, which saves earnings only if results
        // were reached.
        UI_GAME_FINISH.Accept();
    }
    #endregion
}
