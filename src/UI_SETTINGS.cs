/*
 * Shows audio and graphics settings as a live preview. Slider and toggle changes write
 * Settings.TempMusic, TempSFX and TempGraphics and apply them at once, and Apply stores them
 * through the Settings.Save calls before closing. The close button calls Decline, which resets the
 * controls from Settings.Music, SFX and Graphics. Because the listeners are attached by then, that
 * reset also reapplies those volumes and that graphics level. The panel also starts the remove-ads
 * purchase through UI_MARKET.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UI_SETTINGS : MonoBehaviour
{
    public Slider sliderMusic;
    public Slider sliderSFX;
    public Toggle toggleGraphicsLow;
    public Toggle toggleGraphicsMedium;
    public Toggle toggleGraphicsHigh;
    public Button btnClose;
    public Button btnApply;
    public StaticBlurUI staticBlurUI;

    public Button btnRemoveAds;
    public TextMeshProUGUI txtRemoveAdsPrice;
    public GameObject pnlRemoveAds;

    static UI_SETTINGS _main = null;
    public static UI_SETTINGS main { get => _main; }

    /// <summary>
    /// Keeps the first instance as _main, and a later one destroys only its own component.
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

    public void Init()
    {
        // The controls match the stored values before any listener is attached, so this first
        // restore triggers nothing. The three calls below then set the temps and apply the stored
        // audio and graphics directly.
        Restore();

        Music(Settings.Music);
        SFX(Settings.SFX);
        Graphics((int)Settings.Graphics);
        sliderMusic.onValueChanged.AddListener((float value) =>
        {
            Music(value);
        });
        sliderSFX.onValueChanged.AddListener((float value) =>
        {
            SFX(value);
        });
        toggleGraphicsLow.onValueChanged.AddListener((bool isOn) =>
        {
            // Each toggle acts only when it turns on, so the one turning off in a switch never
            // applies a level.
            if (isOn)
                Graphics((int)Settings.GraphicLevels.LOW);
        });
        toggleGraphicsMedium.onValueChanged.AddListener((bool isOn) =>
        {
            if (isOn)
                Graphics((int)Settings.GraphicLevels.MEDIUM);
        });
        toggleGraphicsHigh.onValueChanged.AddListener((bool isOn) =>
        {
            if (isOn)
                Graphics((int)Settings.GraphicLevels.HIGH);
        });

        // The remove-ads panel is shown only while AdmobAd.IsAds is true.
        pnlRemoveAds.SetActive(AdmobAd.IsAds);
        // Clearing first keeps a single purchase listener even if Init runs again. The other
        // buttons here do not clear theirs.
        btnRemoveAds.onClick.RemoveAllListeners();
        btnRemoveAds.onClick.AddListener(() =>
        {
            UI_MARKET.main.BuyProductID(UI_MARKET.RemoveAdsKey);
        });

        btnClose.onClick.AddListener(() =>
        {
            Decline();
        });

        btnApply.onClick.AddListener(() =>
        {
            Apply();
        });
    }

    void Music(float value)
    {
        Settings.TempMusic = value;
        AudioManager.SetVolumeMusic(Settings.TempMusic);
    }

    void SFX(float value)
    {
        Settings.TempSFX = value;
        AudioManager.SetVolumeSFX(Settings.TempSFX);
    }

    /// <summary>
    /// Index 0..2 maps to LOW, MEDIUM and HIGH. Only HIGH selects quality level 1. LOW and MEDIUM
    /// both use level 0 and are told apart only by the value passed to CarManager.SetSettings. A
    /// choice that differs from the shown one, or from the quality level it maps to, is taken; the
    /// work runs behind the loading screen.
    /// </summary>
    void Graphics(int value)
    {
        int level = value == (int)Settings.GraphicLevels.HIGH ? 1 : 0;
        if (Settings.TempGraphics != (Settings.GraphicLevels)value || QualitySettings.GetQualityLevel() != level)
        {
            LOADING.Show(() =>
            {
                Settings.TempGraphics = (Settings.GraphicLevels)value;
                if (QualitySettings.GetQualityLevel() != level)
                {
                    QualitySettings.SetQualityLevel(level);
                }
                UI_MENU.CarManager.SetSettings(Settings.TempGraphics);
                LOADING.Hide(false);
            }, 0);
        }
    }

    public void Open()
    {
        staticBlurUI.RenderBlur(() =>
        {
            // The price is read each time the panel opens, not once in Init.
            txtRemoveAdsPrice.text = UI_MARKET.RemoveAdsGood.Price;
            bl_CameraOrbit.main.enabled = false;
            UI_MENU.main.pnlSettings.Show();
        });
    }

    void Close()
    {
        staticBlurUI.StopBlur();
        bl_CameraOrbit.main.enabled = true;
        UI_MENU.main.pnlSettings.Hide();
    }

    void Decline()
    {
        // Restoring fires the slider and toggle listeners, which sets the temps back and undoes
        // the previewed volume and graphics before closing.
        Restore();
        Close();
    }

    void Apply()
    {
        Settings.SaveMusic();
        Settings.SaveSFX();
        Settings.SaveGraphics();
        Close();
        // Settings.Graphics is read after SaveGraphics, at the moment the event is logged.
        AnalyticsAssistant.LogEvent("graphics", Settings.Graphics.ToString(), 1);
    }

    void Restore()
    {
        sliderMusic.value = Settings.Music;
        sliderSFX.value = Settings.SFX;
        toggleGraphicsLow.isOn = Settings.Graphics == Settings.GraphicLevels.LOW;
        toggleGraphicsMedium.isOn = Settings.Graphics == Settings.GraphicLevels.MEDIUM;
        toggleGraphicsHigh.isOn = Settings.Graphics == Settings.GraphicLevels.HIGH;
    }
}
