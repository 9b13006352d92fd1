using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Camera settings of the pause menu: distance, height and angle of the match camera, saved for the
/// player's car (CARS.Camera), or the default view of the scene while the default toggle is on.
/// Moving a slider turns the default off and saves all three values.
/// </summary>
public class UI_GAME_SETTINGS : MonoBehaviour
{
    #region VARIABLE & PROPERTIES
    private static UI_GAME_SETTINGS _main = null;
    public static UI_GAME_SETTINGS main
    {
        get
        {
            return _main;
        }
    }

    /// <summary>
    /// Set while the controls are filled from the saved values, so their handlers save nothing.
    /// </summary>
    bool isLoading;

    /// <summary>
    /// Camera settings are kept per car, for the one the player drives.
    /// </summary>
    int CarID
    {
        get
        {
            return CARS.SelectedID;
        }
    }
    #endregion

    #region USER INTERFACE
    [Header("MAIN")]
    [SerializeField] UIWindow pnlMain;
    [SerializeField] Button btnBack;

    [Header("CAMERA")]
    [SerializeField] Slider sliderDistance;
    [SerializeField] Vector2 limitsDistance = new Vector2(3f, 12f);     // Metres, min and max
    [SerializeField] Slider sliderHeight;
    [SerializeField] Vector2 limitsHeight = new Vector2(0.5f, 5f);      // Metres, min and max
    [SerializeField] Slider sliderAngle;
    [SerializeField] Vector2 limitsAngle = new Vector2(0f, 30f);        // Degrees, min and max
    [SerializeField] Toggle toggleDefault;
    #endregion

    #region MAIN METHODS
    void Awake()
    {
        if (!_main) _main = this; else { Destroy(this); return; }
    }

    public void Init()
    {
        // Limits are set before any listener exists, so the clamping they cause saves nothing.
        SetLimits(sliderDistance, limitsDistance);
        SetLimits(sliderHeight, limitsHeight);
        SetLimits(sliderAngle, limitsAngle);

        sliderDistance.onValueChanged.AddListener((float value) => Custom());
        sliderHeight.onValueChanged.AddListener((float value) => Custom());
        sliderAngle.onValueChanged.AddListener((float value) => Custom());
        toggleDefault.onValueChanged.AddListener((bool isOn) => Default(isOn));

        btnBack.onClick.AddListener(() => Hide());
    }

    void SetLimits(Slider slider, Vector2 limits)
    {
        slider.maxValue = limits.y;
        slider.minValue = limits.x;
    }

    /// <summary>
    /// Opens over the paused game with the camera following the car, so each change shows at once.
    /// </summary>
    public static void Show()
    {
        UI_GAME.Pause(false);
        main.pnlMain.Show();
        RCCCarCamera.instance.cameraPosition = RCCCarCamera.CameraPosition.FOLLOW_TARGET;
    }

    /// <summary>
    /// Back to the pause panel.
    /// </summary>
    public static void Hide()
    {
        main.pnlMain.Hide();
        UI_GAME.Pause(true);
        RCCCarCamera.instance.cameraPosition = RCCCarCamera.CameraPosition.GAME_PAUSED;
    }

    /// <summary>
    /// Fills the sliders with the car's saved view, or the default one, and gives it to the camera.
    /// </summary>
    public void LoadCameraSliders()
    {
        isLoading = true;

        if (CARS.Camera.DefaultGet(CarID))
        {
            sliderDistance.value = RCCCarCamera.instance.DefaultDistance;
            sliderHeight.value = RCCCarCamera.instance.DefaultHeight;
            sliderAngle.value = RCCCarCamera.instance.DefaultAngle;
        }
        else
        {
            sliderDistance.value = CARS.Camera.DistanceGet(CarID);
            sliderHeight.value = CARS.Camera.HeightGet(CarID);
            sliderAngle.value = CARS.Camera.AngleGet(CarID);
        }

        isLoading = false;

        ApplyCamera();
    }

    public void LoadCameraToggle()
    {
        isLoading = true;

        toggleDefault.isOn = CARS.Camera.DefaultGet(CarID);

        isLoading = false;
    }

    /// <summary>
    /// A slider moved: the view becomes the car's own.
    /// </summary>
    void Custom()
    {
        if (isLoading) return;

        // Turning the toggle off saves the values through Default(false).
        if (toggleDefault.isOn)
            toggleDefault.isOn = false;
        else
            Save();
    }

    void Default(bool isOn)
    {
        if (isLoading) return;

        if (isOn)
        {
            // With no keys left the car reads as default again.
            CARS.Camera.ResetCameraSettings(CarID);
            LoadCameraSliders();
        }
        else
        {
            Save();
        }
    }

    void Save()
    {
        CARS.Camera.DefaultSet(CarID, false);
        CARS.Camera.DistanceSet(CarID, sliderDistance.value);
        CARS.Camera.HeightSet(CarID, sliderHeight.value);
        CARS.Camera.AngleSet(CarID, sliderAngle.value);

        ApplyCamera();
    }

    void ApplyCamera()
    {
        RCCCarCamera.instance.SetView(sliderDistance.value, sliderHeight.value, sliderAngle.value);
    }
    #endregion
}
