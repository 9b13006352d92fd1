/*
 * Runs the end-of-match flow: results, standings, spectator camera controls, a rewarded-video
 * bonus, and saving earnings. Finish hides the game UI and schedules FinishUpdate after 3 seconds.
 * FinishUpdate ranks every pooled player by damage into Standings, fills the results panel from
 * the local player's entry, fires GameInit.OnFinish once and sends analytics. A rewarded video
 * changes that same Result, and Accept later credits it and leaves, by disconnecting when online
 * or loading the menu offline. IsFinished is shared with UI_GAME, which uses it to decide what
 * pausing shows.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UI_GAME_FINISH : MonoBehaviour
{
    #region VARIABLE & PROPERTIES
    private static UI_GAME_FINISH _main = null;
    public static UI_GAME_FINISH main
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
    [SerializeField] Button btnAccept;
    [SerializeField] Button btnRestart;
    [SerializeField] Button btnStandings;
    [SerializeField] Button btnCameraView;
    [SerializeField] Button btnVideoReward;
    [SerializeField] Image imgMainPosition;
    [SerializeField] TextMeshProUGUI txtMainPosition;
    [SerializeField] TextMeshProUGUI txtMainDamage;
    [SerializeField] TextMeshProUGUI txtMainKills;
    [SerializeField] TextMeshProUGUI txtMainCash;
    [SerializeField] TextMeshProUGUI txtMainCoins;
    [SerializeField] TextMeshProUGUI txtMainExpirience;
    bool isFinished;
    /// <summary>
    /// Online the reward is a cash boost of this fraction, so 0.5 is shown as x1.5.
    /// </summary>
    [SerializeField] float rewardedMultiplier = 0.5f;
    /// <summary>
    /// Keeps the level-end event from being sent more than once per match.
    /// </summary>
    bool analyticsSent;
    /// <summary>
    /// The offline flat cash bonus, picked in SetReward.
    /// </summary>
    int rewardedValue;
    [SerializeField] TextMeshProUGUI txtRewardMultiplier;
    [SerializeField] TextMeshProUGUI txtRewardEarned;
    [SerializeField] Animator animatorReward;

    [Header("STANDINGS")]
    [SerializeField] UIWindow pnlStandings;
    [SerializeField] Button btnStandingsAccept;
    [SerializeField] List<UI_RANK> listRanks;
    [SerializeField] ScrollRect scrollFinish;
    [SerializeField] Color colorRank1;
    [SerializeField] Color colorRank2;
    [SerializeField] Color colorRank3;
    [SerializeField] Color colorRankOthers;
    [SerializeField] Standings Result;
    [SerializeField] List<Standings> ResultsAll;
    Coroutine standingsCo;

    [Header("CAMERA VIEW")]
    [SerializeField] UIWindow pnlCameraView;
    [SerializeField] Button btnCameraMode;
    [SerializeField] Button btnCameraRight;
    [SerializeField] Button btnCameraLeft;
    [SerializeField] TextMeshProUGUI txtCameraView;
    bool viewModeAuto;
    #endregion

    #region MAIN METHODS
    void Awake()
    {
        // Unlike UI_GAME, a duplicate here destroys its whole GameObject.
        if (!_main) _main = this; else Destroy(gameObject);
    }

    public void Init()
    {
        btnAccept.onClick.AddListener(() => Accept());
        btnRestart.onClick.AddListener(() => CORE.LoadGame());
        btnStandings.onClick.AddListener(() => Standings());
        btnCameraView.onClick.AddListener(() => CameraView());
        btnVideoReward.onClick.AddListener(() => VideoReward());

        btnStandingsAccept.onClick.AddListener(() => StandingsAccept());

        btnCameraMode.onClick.AddListener(() => ChangeMode());
        btnCameraLeft.onClick.AddListener(() => CameraLeft());
        btnCameraRight.onClick.AddListener(() => CameraRight());

        btnRestart.gameObject.SetActive(!Game.IsOnline);

        // The spectator camera starts in auto mode, with the left and right buttons hidden.
        CameraMode(true);

        SetReward();

        txtRewardEarned.text = string.Empty;
    }

    public static void ButtonCameraView(bool isShow)
    {
        if (!main) return;

        main.btnCameraView.gameObject.SetActive(isShow);
    }

    /// <summary>
    /// Reading or writing this requires main to be present.
    /// </summary>
    public static bool IsFinished
    {
        get
        {
            return main.isFinished;
        }
        private set
        {
            main.isFinished = value;
        }
    }

    public static void Finish()
    {
        UI_GAME.Main(false);
        UI_GAME.HUD(false); UI_GAME.Dashboard(false);

        // The camera is parked for 3 seconds before the results appear. It returns to following a
        // car at 6 seconds, when ResetCamera runs.
        RCCCarCamera.instance.cameraPosition = RCCCarCamera.CameraPosition.GAME_PAUSED;

        // Invoke finds these methods by name, so renaming FinishUpdate or ResetCamera means
        // changing these strings too.
        main.Invoke("FinishUpdate", 3f);
        main.Invoke("ResetCamera", 6f);
    }

    void FinishUpdate()
    {
        CameraView(false);

        // Marking the game paused makes the next pause-button press hide the results and show the
        // camera view.
        UI_GAME.IsPaused = true;
        UI_GAME.Main(true);
        StandingsUpdate();
        Standings(true);

        // Must be set before anything that reads IsFinished, such as Accept or UI_GAME.SetPause.
        IsFinished = true;

        // Position is 1-based and rank colours are 0-based, so 1st place maps to colorRank1.
        imgMainPosition.color = GetColorRank(Result.Position - 1);
        txtMainPosition.color = GetColorRank(Result.Position - 1);

        // Groups digits in threes with spaces, so 1234567 appears as 1 234 567.
        txtMainPosition.text = Result.Position.ToString("### ### ##0");
        txtMainDamage.text = Result.Damage.ToString("### ### ##0");
        txtMainKills.text = Result.Kills.ToString("### ### ##0");
        // With currency off, the reward fields read TRAINING MODE instead of numbers.
        txtMainCash.text = (Game.Settings.Currency) ? Result.Cash.ToString("### ### ##0") : "<size=20>TRAINING\nMODE</size>";
        txtMainCoins.text = (Game.Settings.Currency) ? Result.Coins.ToString("### ### ##0") : "<size=20>TRAINING\nMODE</size>";
        txtMainExpirience.text = (Game.Settings.Currency) ? Result.Expirience.ToString("### ### ##0") : "<size=20>TRAINING\nMODE</size>";

        if (GameInit.OnFinish != null)
        {
            // The callback is cleared after it runs, so it fires once even if results are rebuilt.
            GameInit.OnFinish();
            GameInit.OnFinish = null;
        }

        SendAnalytics();
    }

    void SendAnalytics()
    {
        if (analyticsSent) return;

        if (!Game.IsOnline) return;

        AnalyticsAssistant.LogEvent(Firebase.Analytics.FirebaseAnalytics.EventLevelEnd, new Firebase.Analytics.Parameter[]
        {
            new Firebase.Analytics.Parameter("MatchCash", Result.CashTotal),
            new Firebase.Analytics.Parameter("MatchCoins", Result.Coins),
            new Firebase.Analytics.Parameter("MatchExp", Result.Expirience),

            new Firebase.Analytics.Parameter(CARS.SelectedID.ToString(), 1),
            new Firebase.Analytics.Parameter("Cars", Statistics.CarsGet()),

            new Firebase.Analytics.Parameter("Cash", Currency.Get(CURRENCY.CASH)),
            new Firebase.Analytics.Parameter("Coins", Currency.Get(CURRENCY.COINS)),

            new Firebase.Analytics.Parameter("Games", Statistics.GamesGet()),

            new Firebase.Analytics.Parameter(Firebase.Analytics.FirebaseAnalytics.ParameterLevel, Currency.Level)
        });

        // Only the master client also logs how many room players never reported ready.
        if (PhotonNetwork.isMasterClient) AnalyticsAssistant.LogEvent("match", "not_loaded_players", PhotonNetwork.room.PlayerCount - GameInit.main.PlayersReady);

        analyticsSent = true;
    }

    void ResetCamera()
    {
        RCCCarCamera.instance.cameraPosition = RCCCarCamera.CameraPosition.FOLLOW_TARGET;
        RCCCarCamera.instance.AutoChangeCameraTarget();
    }

    public static void Accept()
    {
        if (!main) return;

        // Earnings are saved only if the match reached the results screen. Leaving from the pause
        // menu earlier forfeits them. Saved once: online, Accept stays on screen until the
        // disconnect loads the menu.
        if (IsFinished)
        {
            main.SaveData();
            IsFinished = false;
        }

        if (Game.IsOnline)
        {
            PhotonNetwork.Disconnect();
        }
        else
        {
            CORE.LoadMenu();
        }
    }

    /// <summary>
    /// Photon calls this after the online branch of Accept disconnects, and the menu is loaded from
    /// here.
    /// </summary>
    void OnDisconnectedFromPhoton()
    {
        CORE.LoadMenu();
    }

    void SaveData()
    {
        if (Result == null)
        {
            Debug.LogWarning("result is null");

            return;
        }

        // Currency is credited for the match, including any bonus or boost already applied to
        // Result.
        Currency.Add(new Points(CURRENCY.CASH, Result.CashTotal));
        Currency.Add(new Points(CURRENCY.COINS, Result.Coins));
        Currency.Add(new Points(CURRENCY.EXP, Result.Expirience));

        // With currency off, Coins and Expirience add 0, but CashTotal still includes any
        // CashBonus from the video reward.
        if (!Game.Settings.Statistics) return;

        Statistics.GamesSet();
        Statistics.PlaceSet(Result.Position);
        Statistics.DestructionsSet(Result.Kills);
        Statistics.DamageSet(Result.Damage);
        Statistics.CashSet(Result.CashTotal);
        Statistics.CoinsSet(Result.Coins);
        Statistics.DistanceSet((int)GameInit.main.playerController.DistanceMoved);
    }
    #endregion

    #region USER INTERFACE METHODS
    void Standings()
    {
        Main(false);
        Standings(true);
    }
    /// <summary>
    /// Returns from the results to the spectator camera by unpausing, which UI_GAME.SetPause turns
    /// into the camera-view panel.
    /// </summary>
    void CameraView()
    {
        UI_GAME.main.SetPause(false);
    }
    void VideoReward()
    {
        if (AdmobAd.rewardedVideo != null) AdmobAd.rewardedVideo.Show(OnRewarded);
    }

    void SetReward()
    {
        // Random.Range with ints excludes the upper bound, so this gives 500 to 900 in steps of
        // 100.
        rewardedValue = Random.Range(5, 10) * 100;
        // Online shows the multiplier, for example x1.5. Offline shows the flat amount, for
        // example +700.
        txtRewardMultiplier.text = (Game.IsOnline) ? "x" + (1 + rewardedMultiplier) : "+" + rewardedValue;
        animatorReward.Play("Jump");

    }
    void OnRewarded()
    {
        // Hiding the button prevents a second reward for the same match.
        btnVideoReward.gameObject.SetActive(false);
        txtRewardEarned.gameObject.SetActive(true);

        if (Game.IsOnline)
        {
            // The boost makes CashBoost equal Cash * 0.5 rounded up, so Cash 450 earns 225 more in
            // CashTotal.
            Result.SetBoost(rewardedMultiplier);
            MESSAGE.Show(new MESSAGE.MessageContainer() { textHeader = "SUCCESSFUL", textMessage = "YOU GOT CASH MULTIPLIER x" + (1 + rewardedMultiplier) });
            txtRewardEarned.text = "BONUS  + " + Result.CashBoost.ToString("### ### ##0");
        }
        else
        {
            Result.SetBonus(rewardedValue);
            MESSAGE.Show(new MESSAGE.MessageContainer() { textHeader = "SUCCESSFUL", textMessage = "YOU EARNED BONUS +" + rewardedValue + " CASH" });
            txtRewardEarned.text = "BONUS  + " + Result.CashBonus.ToString("### ### ##0");
        }

        AnalyticsAssistant.LogEvent("reward_game", (Game.IsOnline) ? "onlain" : "offlain", 1);
    }

    public static void Main(bool isShow)
    {
        if (!main) return;

        if (isShow) main.pnlMain.Show(); else main.pnlMain.Hide();
    }

    void StandingsAccept()
    {
        Standings(false);
        Main(true);
    }

    public static void Standings(bool isShow)
    {
        if (!main) return;

        if (isShow) main.pnlStandings.Show(); else main.pnlStandings.Hide();
    }

    Color GetColorRank(int rank)
    {
        switch (rank)
        {
            case 0:
                return colorRank1;
            case 1:
                return colorRank2;
            case 2:
                return colorRank3;
            default:
                return colorRankOthers;
        }
    }

    void StandingsUpdate()
    {
        // The list is rebuilt from the player pool each time, so earlier positions are discarded.
        ResultsAll = new List<Standings>();

        foreach (var item in PlayersPool.Players)
        {
            ResultsAll.Add(new Standings(item.player));
        }

        // Players are ranked by damage, not by Scores. LINQ ordering is stable, so ties keep the
        // pool's order.
        ResultsAll = ResultsAll.OrderByDescending(x => x.Damage).ToList();

        int i = 0;
        // Assigns 1-based positions in ranked order.
        ResultsAll.ForEach(x =>
        {
            x.SetPosition(i + 1);
            i++;
        });

        // The local player's entry is found by matching listID.
        Result = ResultsAll.Find(x => x.ID == GameInit.main.playerData.player.listID);

        StandingsUpdate(ResultsAll, Result.Position);
    }

    public static void StandingsUpdate(List<Standings> standings, int selectedPosition)
    {
        if (!main) return;

        if (main.standingsCo != null) main.StopCoroutine(main.standingsCo);
        main.standingsCo = main.StartCoroutine(main.StandingsUpdateNumerator(standings, selectedPosition));
    }

    IEnumerator StandingsUpdateNumerator(List<Standings> standings, int selectedPosition)
    {
        // All rows are disabled first, then one is enabled per player. listRanks needs at least as
        // many rows as there are standings.
        listRanks.ForEach(x => x.Disable());

        for (int i = 0; i < standings.Count; i++) listRanks[i].Enable();

        // The enabled rows get a frame before they are filled and the scroll position is set.
        yield return new WaitForEndOfFrame();

        // Converts the 1-based position into a row index.
        selectedPosition--;

        for (int i = 0; i < standings.Count; i++)
        {
            // Row colours follow the row index, so the top three rows get the rank colours.
            listRanks[i].Set(standings[i], GetColorRank(i));
        }

        listRanks[selectedPosition].Select();

        int visibleRows = 4;

        // The selected row is scrolled into view, with about four rows visible. For example, 10
        // players with the selection at index 3 gives 1 - 3/6 = 0.5. With four or fewer players
        // every row is visible, and the list stays at the top.
        float value = GameInit.main.PlayersCount > visibleRows ? 1 - (1f / (GameInit.main.PlayersCount - visibleRows) * selectedPosition) : 1;

        scrollFinish.verticalNormalizedPosition = Mathf.Clamp(value, 0, 1);
    }

    public static void CameraView(bool isShow)
    {
        if (!main) return;

        if (isShow) main.pnlCameraView.Show(); else main.pnlCameraView.Hide();
    }

    void ChangeMode()
    {
        CameraMode(!viewModeAuto);
        // Switching to auto picks a target at once, rather than waiting for the camera's next
        // automatic change.
        if (viewModeAuto) RCCCarCamera.instance.AutoChangeCameraTarget();
    }

    void CameraLeft()
    {
        RCCCarCamera.instance.ChangeTargetPrevious();
    }

    void CameraRight()
    {
        RCCCarCamera.instance.ChangeTargetNext();
    }

    public void CameraMode(bool isAuto)
    {
        viewModeAuto = isAuto;
        // The manual left and right target buttons are shown only outside auto mode.
        btnCameraLeft.gameObject.SetActive(!isAuto);
        btnCameraRight.gameObject.SetActive(!isAuto);

        txtCameraView.text = "MODE: " + ((isAuto) ? "AUTO" : "MANUAL");
    }

    #endregion
}
