/*
 * Drives a profile screen with a statistics view and a preferences view. Init must run before
 * Open: it sets the fixed label texts, loads the stored nickname and avatar, and attaches every
 * button, toggle and input listener. Open renders a blur, and in its callback it stops the menu
 * camera orbit, shows the panel and fills the statistics from Statistics and Currency. Close
 * undoes those steps. Avatar picks, nickname edits and the ads toggle write straight back to
 * Statistics or AdmobAd. The static SetNonPersonilizedToggle lets other code keep the toggle in
 * step through the instance held in _main.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using JalleLix.GoogleFirebase;

public class UI_PROFILE : MonoBehaviour
{
    /// <summary>
    /// Pairs each selectable avatar's UI item with its sprite. The list index is the avatar id
    /// passed to Statistics.AvatarSet, so reordering entries changes which sprite a saved id shows.
    /// </summary>
    [SerializeField] List<Avatar> avatars = new List<Avatar>();
    [Serializable] public class Avatar
    {
        public AvatarItem item;
        public Sprite sprite;
    }

    public static UI_PROFILE main
    {
        get
        {
            return _main;
        }
    }

    [Header("MAIN")]
    [SerializeField] UIWindow pnlMain;
    [SerializeField] Button btnClose;

    [Header("TABS")]
    [SerializeField] TextMeshProUGUI txtTabStatistics;
    [SerializeField] TextMeshProUGUI txtTabPreferences;

    [Header("MAIN STATISTICS")]
    [SerializeField] Image imgStatisticsAvatar;
    [SerializeField] TextMeshProUGUI txtLevel;
    [SerializeField] TextMeshProUGUI txtNickName;
    [SerializeField] TextMeshProUGUI txtGamesLabel;
    [SerializeField] TextMeshProUGUI txtGamesValue;
    [SerializeField] TextMeshProUGUI txtPlaceLabel;
    [SerializeField] TextMeshProUGUI txtPlaceValue;
    [SerializeField] TextMeshProUGUI txtWinsLabel;
    [SerializeField] TextMeshProUGUI txtWinsValue;
    [SerializeField] TextMeshProUGUI txtCarsLabel;
    [SerializeField] TextMeshProUGUI txtCarsValue;
    [SerializeField] TextMeshProUGUI txtRankLabel;
    [SerializeField] TextMeshProUGUI txtRankValue;
    [SerializeField] CanvasGroup groupRank;

    [Header("STATISTICS")]
    [SerializeField] TextMeshProUGUI txtStatisticsTotalLabel;
    [SerializeField] TextMeshProUGUI txtStatisticsPerGameLabel;
    [SerializeField] TextMeshProUGUI txtDestructionsLabel;
    [SerializeField] TextMeshProUGUI txtDestructionsValueTotal;
    [SerializeField] TextMeshProUGUI txtDestructionsValuePerGame;
    [SerializeField] TextMeshProUGUI txtDamageLabel;
    [SerializeField] TextMeshProUGUI txtDamageValueTotal;
    [SerializeField] TextMeshProUGUI txtDamageValuePerGame;
    [SerializeField] TextMeshProUGUI txtCashLabel;
    [SerializeField] TextMeshProUGUI txtCashLValueTotal;
    [SerializeField] TextMeshProUGUI txtCashLValuePerGame;
    [SerializeField] TextMeshProUGUI txtCoisnLabel;
    [SerializeField] TextMeshProUGUI txtCoisnValueTotal;
    [SerializeField] TextMeshProUGUI txtCoisnValuePerGame;
    [SerializeField] TextMeshProUGUI txtExpirienceLabel;
    [SerializeField] TextMeshProUGUI txtExpirienceValueTotal;
    [SerializeField] TextMeshProUGUI txtExpirienceValuePerGame;
    [SerializeField] TextMeshProUGUI txtDistanceLabel;
    [SerializeField] TextMeshProUGUI txtDistanceValueTotal;
    [SerializeField] TextMeshProUGUI txtDistanceValuePerGame;

    [Header("PREFERENCES")]
    [SerializeField] TextMeshProUGUI txtNickNameLabel;
    [SerializeField] TextMeshProUGUI txtAvatar;
    [SerializeField] TextMeshProUGUI txtCloudSave;
    [SerializeField] TextMeshProUGUI txtRelevantAds;
    [SerializeField] TextMeshProUGUI txtPrivacy;
    [SerializeField] TextMeshProUGUI txtReadPrivacy;
    [SerializeField] TextMeshProUGUI txtTerms;
    [SerializeField] TextMeshProUGUI txtReadTerms;

    [SerializeField] TMP_InputField inputName;
    [SerializeField] Image imgPreferencesAvatar;
    [SerializeField] Button btnAvatarShow;
    [SerializeField] Button btnAvatarHide;
    [SerializeField] Button btnPrivacy;
    [SerializeField] Button btnTerms;
    [SerializeField] Button btnLoginHide;
    [SerializeField] Button btnLoginFacebook;
    [SerializeField] Button btnLoginGoogle;
    [SerializeField] Button btnLoginGooglePlay;
    [SerializeField] UIWindow pnlAvatar;
    [SerializeField] UIWindow pnlLogin;
    [SerializeField] Toggle toggleCloudSave;
    [SerializeField] Toggle toggleNonPersonilizedAds;
    [SerializeField] StaticBlurUI staticBlurUI;
    [SerializeField] ScrollRect scrollAvatar;




    /// <summary>
    /// Nothing in this class sets this to true, so LoadValues dims the rank group and shows "Coming
    /// soon" without calling RankGet.
    /// </summary>
    bool hasRanks = false;
    /// <summary>
    /// These three layout references are read only by AvatarShow, to work out the scroll position
    /// of the avatar strip.
    /// </summary>
    [SerializeField] RectTransform rectViewPortAvatar;
    [SerializeField] HorizontalLayoutGroup layoutHorizontalAvatar;
    [SerializeField] RectTransform rectContentAvatar;







    static UI_PROFILE _main = null;
    /// <summary>
    /// Keeps the first instance as _main. A later instance destroys only this component and leaves
    /// its GameObject in place.
    /// </summary>
    void Awake()
    {
        if (!_main)
        {
            _main = this;
        }
        else
        {
            Destroy(this);
        }
    }

    /// <summary>
    /// Each call adds one more listener to every control, so a second call would make each click
    /// act twice.
    /// </summary>
    public void Init()
    {
        btnClose.onClick.AddListener(() =>
        {
            Close();
        });

        txtTabStatistics.text = "STATISTICS";
        txtTabPreferences.text = "PREFERENCES";

        txtGamesLabel.text = "Games";
        txtPlaceLabel.text = "Apr. Place";
        txtWinsLabel.text = "Wins";
        txtCarsLabel.text = "Cars";
        txtRankLabel.text = "Global Rank";

        txtStatisticsTotalLabel.text = "TOTAL";
        txtStatisticsPerGameLabel.text = "PER 1 GAME";
        txtDestructionsLabel.text = "DESTRUCTIONS";
        txtDamageLabel.text = "DAMAGE";
        txtCashLabel.text = "CASH";
        txtCoisnLabel.text = "COINS";
        txtExpirienceLabel.text = "EXPIRIENCE";
        txtDistanceLabel.text = "DISTANCE";

        txtNickNameLabel.text = "NICKNAME";
        txtAvatar.text = "AVATAR";
        txtCloudSave.text = "CLOUD SAVE";
        txtRelevantAds.text = "NON-PERSONALIZED ADS";
        txtPrivacy.text = "PRIVACY POLICY";
        txtReadPrivacy.text = "READ";
        txtTerms.text = "TERMS OF USE";
        txtReadTerms.text = "READ";





        // The field is filled before its listener is attached, so loading the stored name does not
        // write it back through OnChangeNickName.
        inputName.text = Statistics.NickNameGet();
        inputName.onValueChanged.AddListener((x) =>
        {
            OnChangeNickName(x);
        });

        for (int i = 0; i < avatars.Count; i++)
        {
            // A copy of the loop index for the closure. If the closure captured i itself, every
            // button would see its final value, avatars.Count, and index past the end of the list.
            int id = i;
            avatars[i].item.btnAccept.onClick.AddListener(() =>
            {
                // A press that ends a drag of the avatar scroll does not count as a choice.
                if (!avatars[id].item.onDragButtonInScroll.IsDragged)
                {
                    AvatarSet(id);
                }
            });
            avatars[i].item.img.sprite = avatars[i].sprite;
        }

        // Marks and shows the saved avatar. The saved id must be a valid index into avatars, or
        // the list access throws.
        AvatarSet(Statistics.AvatarGet());

        btnAvatarShow.onClick.AddListener(() =>
        {
            AvatarShow();
        });
        btnAvatarHide.onClick.AddListener(() =>
        {
            AvatarHide();
        });
        btnPrivacy.onClick.AddListener(() =>
        {
            MESSAGE_LEGAL.OpenPrivacyPolicy();
        });
        btnTerms.onClick.AddListener(() =>
        {
            MESSAGE_LEGAL.OpenTermsOfUse();
        });
        btnLoginHide.onClick.AddListener(() =>
        {
            LoginHide();
        });
        btnLoginFacebook.onClick.AddListener(() =>
        {
            LoginWithFacebook();
        });
        btnLoginGoogle.onClick.AddListener(() =>
        {
            LoginWithGoogle();
        });
        btnLoginGooglePlay.onClick.AddListener(() =>
        {
            LoginWithGooglePlay();
        });
        toggleCloudSave.onValueChanged.AddListener((x) =>
        {
            OnCloudSaveChanged(x);
        });
        // The toggle is set before its listener is added, so the initial state neither reapplies
        // the ads setting nor logs an analytics event.
        toggleNonPersonilizedAds.isOn = AdmobAd.IsNonPersonalizedAds;
        toggleNonPersonilizedAds.onValueChanged.AddListener((x) =>
        {
            OnNonPersonilizedAds(x);
        });
    }

    public void Open()
    {
        // The camera, panel and values change only once the blur callback runs, not at the moment
        // Open is called.
        staticBlurUI.RenderBlur(() =>
        {
            bl_CameraOrbit.main.enabled = false;
            pnlMain.Show();
            LoadValues();
        });
    }

    void Close()
    {
        staticBlurUI.StopBlur();
        bl_CameraOrbit.main.enabled = true;
        pnlMain.Hide();
    }

    void LoadValues()
    {
        #region MAIN STATISTICS
        // Values are reloaded on every open, so they show Statistics and Currency as they stand at
        // that moment.
        CLASSES.LoadIntValue(txtLevel, Currency.Level, 0.3f, 0.01f, null);
        CLASSES.LoadIntValue(txtGamesValue, Statistics.GamesGet(), 0.3f, 0.01f, null);
        CLASSES.LoadIntValue(txtWinsValue, Statistics.WinsGet(), 0.3f, 0.01f, null);
        txtNickName.text = Statistics.NickNameGet();
        txtPlaceValue.text = Statistics.PlaceAprGet().ToString("0.#");
        txtCarsValue.text = Statistics.CarsGet() + " / " + CONTENT.CARS.Count;
        // While hasRanks is false, the rank group is drawn at half alpha and shows a placeholder
        // text.
        groupRank.alpha = hasRanks ? 1f : 0.5f;
        txtRankValue.text = hasRanks ? Statistics.RankGet().ToString() : "Coming soon";
        #endregion

        #region STATISTICS
        // Each total gets a format from CLASSES.GetFormat for its own value. The per-game figures
        // below all use "0.#".
        CLASSES.LoadIntValue(txtDestructionsValueTotal, Statistics.DestructionsGet(), 0.3f, 0.01f, CLASSES.GetFormat(Statistics.DestructionsGet()));
        CLASSES.LoadIntValue(txtDamageValueTotal, Statistics.DamageGet(), 0.3f, 0.01f, CLASSES.GetFormat(Statistics.DamageGet()));
        CLASSES.LoadIntValue(txtCashLValueTotal, Statistics.CashGet(), 0.3f, 0.01f, CLASSES.GetFormat(Statistics.CashGet()));
        CLASSES.LoadIntValue(txtCoisnValueTotal, Statistics.CoinsGet(), 0.3f, 0.01f, CLASSES.GetFormat(Statistics.CoinsGet()));
        CLASSES.LoadIntValue(txtExpirienceValueTotal, Currency.Get(CURRENCY.EXP), 0.3f, 0.01f, CLASSES.GetFormat(Currency.Get(CURRENCY.EXP)));
        CLASSES.LoadIntValue(txtDistanceValueTotal, Statistics.DistanceGet(), 0.3f, 0.01f, CLASSES.GetFormat(Statistics.DistanceGet()));
        // Each per-game figure shows 0 when no games have been played, so nothing is divided by
        // zero. For example, 40 damage over 8 games passes 40 / 8 = 5.
        CLASSES.LoadIntValue(txtDestructionsValuePerGame, Statistics.GamesGet() == 0 ? 0 : Statistics.DestructionsGet() / Statistics.GamesGet(), 0.3f, 0.01f, "0.#");
        CLASSES.LoadIntValue(txtDamageValuePerGame, Statistics.GamesGet() == 0 ? 0 : Statistics.DamageGet() / Statistics.GamesGet(), 0.3f, 0.01f, "0.#");
        CLASSES.LoadIntValue(txtCashLValuePerGame, Statistics.GamesGet() == 0 ? 0 : Statistics.CashGet() / Statistics.GamesGet(), 0.3f, 0.01f, "0.#");
        CLASSES.LoadIntValue(txtCoisnValuePerGame, Statistics.GamesGet() == 0 ? 0 : Statistics.CoinsGet() / Statistics.GamesGet(), 0.3f, 0.01f, "0.#");
        CLASSES.LoadIntValue(txtExpirienceValuePerGame, Statistics.GamesGet() == 0 ? 0 : Currency.Get(CURRENCY.EXP) / Statistics.GamesGet(), 0.3f, 0.01f, "0.#");
        CLASSES.LoadIntValue(txtDistanceValuePerGame, Statistics.GamesGet() == 0 ? 0 : Statistics.DistanceGet() / Statistics.GamesGet(), 0.3f, 0.01f, "0.#");
        #endregion
    }

    void OnChangeNickName(string value)
    {
        // The label is read back from Statistics after the set, so it shows what was stored rather
        // than the raw input.
        Statistics.NickNameSet(value);
        txtNickName.text = Statistics.NickNameGet();

    }

    void AvatarShow()
    {
        // Scrolls the strip so the saved avatar sits near the viewport centre before the picker is
        // shown. item is the width per child, spacing included. v maps that avatar's offset, moved
        // by half the viewport minus one item, onto the scrollable range preferredWidth - w.
        // Example: preferredWidth 1000, spacing 0, 10 children, viewport 400 and saved id 5 give
        // item = 100 and v = (4*100 + 200 - 100) / 600 ≈ 0.83.
        float w = rectViewPortAvatar.rect.size.x;
        int content = rectContentAvatar.childCount;
        float spacing = layoutHorizontalAvatar.spacing;
        float item = (layoutHorizontalAvatar.preferredWidth + spacing) / content;
        float v = (((Statistics.AvatarGet() - 1) * item + w / 2f - item) / (layoutHorizontalAvatar.preferredWidth - w));
        scrollAvatar.horizontalNormalizedPosition = v;
        pnlAvatar.Show();
    }

    void AvatarHide()
    {
        pnlAvatar.Hide();
    }

    void AvatarSet(int id)
    {
        // Every accept mark is cleared first, so exactly one stays active.
        avatars.ForEach(x => x.item.pnlAccept.SetActive(false));
        avatars[id].item.pnlAccept.SetActive(true);
        Statistics.AvatarSet(id);
        // The sprite goes to both profile images and to the main menu avatar, so all three change
        // together.
        imgStatisticsAvatar.sprite = avatars[id].sprite;
        imgPreferencesAvatar.sprite = avatars[id].sprite;
        UI_MENU.main.imgAvatar.sprite = avatars[id].sprite;
    }

    void OnCloudSaveChanged(bool value)
    {
        // Only switching on acts: it opens the login panel. Switching off does nothing here.
        if (value)
        {
            pnlLogin.Show();
        }
        else
        {
        }
    }
    void LoginHide()
    {
        pnlLogin.Hide();
        // Resetting the toggle fires its listener with false, which does nothing, so closing the
        // login panel leaves cloud save off.
        toggleCloudSave.isOn = false;
    }
    void LoginWithFacebook()
    {
        // Each login button hands off to Auth_FB, and this class does not follow up on the result.
        Auth_FB.FacebookAuth();
    }
    void LoginWithGoogle()
    {
        Auth_FB.GoogleAuth();
    }
    void LoginWithGooglePlay()
    {
        Auth_FB.GooglePlayAuth();
    }
    void OnNonPersonilizedAds(bool value)
    {
        // Applies the choice to AdmobAd and logs an npa_admob event that names the new state.
        AdmobAd.SetNonPersonalizedAdsState(value);
        AnalyticsAssistant.LogEvent("npa_admob", value ? "changed_to_npa" : "changed_to_pa", 1);
    }
    public static void SetNonPersonilizedToggle(bool isActivate)
    {
        // Returns when no instance exists. The assignment below fires the toggle's listener, so
        // OnNonPersonilizedAds runs and logs the change as well.
        if (!main)
            return;

        if (main.toggleNonPersonilizedAds.isOn != isActivate)
        {
            main.toggleNonPersonilizedAds.isOn = isActivate;
        }
    }
}
