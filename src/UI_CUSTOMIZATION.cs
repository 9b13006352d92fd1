/*
 * Runs the car customization menu: a hub panel that leads to paint, tint, rims and vinyl panels,
 * with paint leading on to body, hood, rims, caliper and glow panels. Each navigation method hides
 * one UIWindow, shows another and points the orbit camera at a serialized view. Back methods also
 * reset the controls to the saved values in UI_MENU.CarInfo. Control changes preview the result
 * through UI_MENU.CarCustomization and reveal a price panel. Pressing a price panel hands a
 * callback to Currency.Buy that writes the value through CARS and into CarInfo. Init must run
 * before Open, because Init caches the camera and wires every listener.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions.ColorPicker;

public class UI_CUSTOMIZATION : MonoBehaviour {

    /// <summary>
    /// Backing field for the single instance; Awake claims it for the first instance.
    /// </summary>
    static UI_CUSTOMIZATION _main = null;
    public static UI_CUSTOMIZATION main { get { return _main; } }

    [Header("MAIN PANEL SETTINGS")]
    bl_CameraOrbit cam;
    [SerializeField] CameraView camMenu;

    [Header("CUSTOMIZATION")]
    [SerializeField]    UIWindow    pnlCustomization;
    [SerializeField]    Button      btnClose;
    [SerializeField]    Button      btnPaint;
    [SerializeField]    Button      btnTint;
    [SerializeField]    Button      btnRims;
    [SerializeField]    Button      btnVinyls;
    [SerializeField]    Vector3     posCustomization;
    [SerializeField]    CameraView  camCustomization;

    [Header("PAINT")]
    [SerializeField]    UIWindow    pnlPaint;
    [SerializeField]    Button      btnPaintToCustomization;
    [SerializeField]    Button      btnPaintBody;
    [SerializeField]    Button      btnPaintHood;
    [SerializeField]    Button      btnPaintRims;
    [SerializeField]    Button      btnPaintCaliper;
    [SerializeField]    Button      btnPaintShadow;
    [SerializeField]    Vector3     posPaint;
    [SerializeField]    CameraView  camPaint;

    [Header("PAINT-BODY")]
    [SerializeField]    UIWindow    pnlPaintBody;
    [SerializeField]    Button      btnPaintBodyToPaint;
    [SerializeField]    PanelPrice  pricePaintBody;
    [SerializeField]    Vector3     posPaintBody;
    [SerializeField]    CameraView  camPaintBody;
    [SerializeField]    ColorPickerControl colorPickerPaintBody;

    [Header("PAINT-HOOD")]
    [SerializeField]    CAR_PARTS_STYLE hoodStyle;
    [SerializeField]    UIWindow    pnlPaintHood;
    [SerializeField]    Button      btnPaintHoodToPaint;
    [SerializeField]    Button      btnPaintHoodStock;
    [SerializeField]    CanvasGroup canvasGroupPaintHoodStock;
    [SerializeField]    Button      btnPaintHoodCarbon;
    [SerializeField]    CanvasGroup canvasGroupPaintHoodCarbon;
    [SerializeField]    Button      btnPaintHoodCustom;
    [SerializeField]    CanvasGroup canvasGroupPaintHoodCustom;
    [SerializeField]    ColorPickerControl colorPickerPaintHood;
    [SerializeField]    PanelPrice  pricePaintHood;
    [SerializeField]    Vector3     posPaintHood;
    [SerializeField]    CameraView  camPaintHood;

    [Header("PAINT-RIMS")]
    [SerializeField]    UIWindow    pnlPaintRims;
    [SerializeField]    Button      btnPaintRimsToPaint;
    [SerializeField]    ColorPickerControl colorPickerPaintRims;
    [SerializeField]    PanelPrice  pricePaintRims;
    [SerializeField]    Vector3     posPaintRims;
    [SerializeField]    CameraView  camPaintRims;

    [Header("PAINT-CALIPER")]
    [SerializeField]    UIWindow    pnlPaintCaliper;
    [SerializeField]    Button      btnPaintCaliperToPaint;
    [SerializeField]    ColorPickerControl colorPickerPaintCaliper;
    [SerializeField]    PanelPrice  pricePaintCaliper;
    [SerializeField]    Vector3     posPaintCaliper;
    [SerializeField]    CameraView  camPaintCaliper;

    [Header("TINT")]
    [SerializeField]    UIWindow    pnlTint;
    [SerializeField]    Button      btnTintToCustomization;
    [SerializeField]    PanelPrice  priceTint;
    [SerializeField]    Slider      sliderTint;
    [SerializeField]    ColorPickerControl colorPickerTint;
    [SerializeField]    Vector3     posTint;
    [SerializeField]    CameraView  camTint;

    [Header("RIMS")]
    [SerializeField]    UIWindow    pnlRims;
    [SerializeField]    Button      btnRimsToCustomization;
    [SerializeField]    PanelPrice  priceRims;
    [SerializeField]    Vector3     posRims;
    [SerializeField]    CameraView  camRims;
    [SerializeField]    ScrollManager scrollRims;

    [Header("VINYLS")]
    [SerializeField]    Color       colorVinyls;
    [SerializeField]    UIWindow    pnlVinyls;
    [SerializeField]    Button      btnVinylsToCustomization;
    [SerializeField]    Slider      sliderVinylsAlpha;
    [SerializeField]    ColorPickerControl colorPickerVinyls;
    [SerializeField]    PanelPrice  priceVinyls;
    [SerializeField]    Vector3     posVinyls;
    [SerializeField]    CameraView  camVinyls;
    [SerializeField]    ScrollManager scrollVinyls;

    [Header("PAINT-SHADOW")]
    [SerializeField]    UIWindow    pnlPaintShadow;
    [SerializeField]    Button      btnPaintShadowToPaint;
    [SerializeField]    PanelPrice  pricePaintShadow;
    [SerializeField]    Vector3     posPaintShadow;
    [SerializeField]    CameraView  camPaintShadow;
    [SerializeField]    ColorPickerControl colorPickerPaintShadow;
    [SerializeField]    Slider      sliderShadowBrigntness;


    /// <summary>
    /// Keeps the first instance as main. A later instance destroys only this component, so its
    /// GameObject and the other components on it stay.
    /// </summary>
    private void Awake()
    {
        if(!_main)
        {
            _main = this;
        }
        else
        {
            Destroy(this);
        }
    }

	/// <summary>
	/// Caches the camera, seeds each control from CarInfo and subscribes every button, picker,
	/// slider, scroll list and price panel. AddListener stacks, so calling Init twice makes each
	/// handler run twice.
	/// </summary>
	public void Init()
	{
        cam = bl_CameraOrbit.main;

        btnClose.onClick.AddListener(() => { Close(); });
        btnPaint.onClick.AddListener(() => { Paint(); });
        btnTint.onClick.AddListener(() => { Tint(); });
        btnRims.onClick.AddListener(() => { Rims(); });
        btnVinyls.onClick.AddListener(() => { Vinyls(); });
        btnPaintToCustomization.onClick.AddListener(() => { PaintToCustomization(); });
        btnPaintBody.onClick.AddListener(() => { PaintBody(); });
        btnPaintHood.onClick.AddListener(() => { PaintHood(); });
        btnPaintRims.onClick.AddListener(() => { PaintRims(); });
        btnPaintCaliper.onClick.AddListener(() => { PaintCaliper(); });
        btnPaintShadow.onClick.AddListener(() => { PaintShadow(); });

        btnPaintBodyToPaint.onClick.AddListener(() => { PaintBodyToPaint(); });
        // The picker is seeded before its listener is attached, so any change event the setter
        // raises reaches no handler yet. The same order is used for every control below.
        colorPickerPaintBody.CurrentColor = UI_MENU.CarInfo.bodyColor;
        colorPickerPaintBody.onValueChanged.AddListener((color) => { OnPaintBodyColor(color); });
        pricePaintBody.AddListener(PaintBodySave);

        btnPaintHoodToPaint.onClick.AddListener(() => { PaintHoodToPaint(); });
        // Applies the saved hood style to the car and to the style buttons before the hood picker
        // listener exists. It does nothing when the car has no hood customization.
        PaintHoodStyle(UI_MENU.CarInfo.hoodStyle);
        colorPickerPaintHood.onValueChanged.AddListener((color) => { OnPaintHoodColor(color); });
        btnPaintHoodStock.onClick.AddListener(() => { PaintHoodStyle(CAR_PARTS_STYLE.MAIN_COLOR); });
        btnPaintHoodCarbon.onClick.AddListener(() => { PaintHoodStyle(CAR_PARTS_STYLE.CARBON); });
        btnPaintHoodCustom.onClick.AddListener(() => { PaintHoodStyle(CAR_PARTS_STYLE.CUSTOM_COLOR); });
        pricePaintHood.AddListener(PaintHoodStyleSave);

        btnPaintRimsToPaint.onClick.AddListener(() => { PaintRimsToPaint(); });
        colorPickerPaintRims.CurrentColor = UI_MENU.CarInfo.rimsColor;
        colorPickerPaintRims.onValueChanged.AddListener((color) => { OnPaintRimsColor(color); });
        pricePaintRims.AddListener(PaintRimsSave);

        btnPaintCaliperToPaint.onClick.AddListener(() => { PaintCaliperToPaint(); });
        colorPickerPaintCaliper.CurrentColor = UI_MENU.CarInfo.caliperColor;
        colorPickerPaintCaliper.onValueChanged.AddListener((color) => { OnPaintCaliperColor(color); });
        pricePaintCaliper.AddListener(PaintCaliperSave);

        btnTintToCustomization.onClick.AddListener(() => { TintToCustomization(); });
        priceTint.AddListener(TintSave);
        sliderTint.value = UI_MENU.CarInfo.windowToning;
        sliderTint.onValueChanged.AddListener((value) => { OnTintValue(value); });
        colorPickerTint.CurrentColor = UI_MENU.CarInfo.windowColor;
        colorPickerTint.onValueChanged.AddListener((color) => { OnTintColor(color); });

        btnRimsToCustomization.onClick.AddListener(() => { RimsToCustomization(); });
        scrollRims.OnPageChange.AddListener((id) => { OnRims(id); });
        priceRims.AddListener(RimsSave);

        btnVinylsToCustomization.onClick.AddListener(() => { VinylsToCustomization(); });
        scrollVinyls.OnPageChange.AddListener((id) => { OnVinyl(id); });
        colorPickerVinyls.CurrentColor = UI_MENU.CarInfo.vinylColor;
        colorPickerVinyls.onValueChanged.AddListener((color) => { OnVinylColor(color); });
        sliderVinylsAlpha.value = UI_MENU.CarInfo.vinylColor.a;
        sliderVinylsAlpha.onValueChanged.AddListener((a) => { OnVinylAlpha(a); });
        priceVinyls.AddListener(VinylSave);

        btnPaintShadowToPaint.onClick.AddListener(() => { PaintShadowToPaint(); });
        // Glow is stored as a hue alone, so the picker shows that hue at full saturation and full
        // value.
        colorPickerPaintShadow.CurrentColor = HSVUtil.ConvertHsvToRgb(UI_MENU.CarInfo.shadowColorHue, 1d, 1d, 1f);
        colorPickerPaintShadow.onValueChanged.AddListener((color) => { OnPaintShadowColor(color); });
        sliderShadowBrigntness.value = UI_MENU.CarInfo.shadowBrightness;
        sliderShadowBrigntness.onValueChanged.AddListener((value) => { OnShadowBrightness(value); });
        pricePaintShadow.AddListener(PaintShadowSave);
    }

    /// <summary>
    /// Swaps the main menu panels for the hub and stops camera auto-rotation. The scroll lists are
    /// rebuilt from the current car's rim and vinyl counts on each open.
    /// </summary>
    public void Open()
    {
        UI_MENU.main.pnlMenuMain.Hide();
        UI_MENU.main.pnlMenuPlay.Hide();

        pnlCustomization.Show();
        cam.AutoRotate = false;
        cam.SetCameraView(camCustomization);

        scrollRims.CreateItems(UI_MENU.CarCustomization.rims.Count);
        scrollVinyls.CreateItems(UI_MENU.CarCustomization.Vinyls.Count);
    }

    /// <summary>
    /// Reverses Open: the hub is hidden, the menu panels return, and the camera goes back to the
    /// menu view with auto-rotation on.
    /// </summary>
    void Close()
    {
        pnlCustomization.Hide();
        UI_MENU.main.pnlMenuMain.Show();
        UI_MENU.main.pnlMenuPlay.Show();
        cam.SetCameraView(camMenu);
        cam.AutoRotate = true;
    }

    void Paint()
    {
        pnlCustomization.Hide();
        pnlPaint.Show();
        cam.SetPosition(posPaint);
        cam.SetCameraView(camPaint);
        // The hood entry shows only for cars with a hood option, which matches the early return in
        // PaintHoodStyle.
        btnPaintHood.gameObject.SetActive(UI_MENU.CarCustomization.isHood);
    }

    void Tint()
    {
        pnlCustomization.Hide();
        pnlTint.Show();
        cam.SetPosition(posTint);
        cam.SetCameraView(camTint);
        // Setting a slider's value fires onValueChanged when the value changes, which can call
        // OnTintValue and show the price. Visible(false) therefore comes last, so the panel opens
        // with the price hidden.
        sliderTint.value = UI_MENU.CarInfo.windowToning;
        priceTint.Set(UI_MENU.CarCustomization.priceTintColor, null);
        priceTint.Visible(false);
    }

    void Rims()
    {
        // Logs the rim count next to the saved rim index, which ChangePage below uses as a page
        // index.
        Debug.LogWarning(UI_MENU.CarCustomization.rims.Count + " / " + UI_MENU.CarInfo.rims);
        pnlCustomization.Hide();
        pnlRims.Show();
        cam.SetCameraView(camRims);
        // Opens on the saved rims. Visible(false) follows so the price starts hidden, even if this
        // page change ran OnRims and showed it.
        scrollRims.ChangePage(UI_MENU.CarInfo.rims);
        priceRims.Visible(false);
    }

    void Vinyls()
    {
        // Vinyl data is loaded only while this panel is open; VinylsToCustomization unloads it.
        UI_MENU.CarCustomization.Vinyls.LoadVinyls();
        pnlCustomization.Hide();
        pnlVinyls.Show();
        cam.SetCameraView(camVinyls);
        // CarInfo stores the vinyl by key, but the scroll list works by index, so IdByKey converts
        // the key to an index.
        scrollVinyls.ChangePage(UI_MENU.CarCustomization.Vinyls.IdByKey(UI_MENU.CarInfo.vinyl));
        priceVinyls.Visible(false);
    }

    void PaintToCustomization()
    {
        pnlPaint.Hide();
        pnlCustomization.Show();
        // Each back method reuses its parent's camera view but sets changeAngle to false before
        // passing it. Forward methods pass their views unchanged.
        CameraView cv = camCustomization;
        cv.changeAngle = false;
        cam.SetCameraView(cv);
    }

    void TintToCustomization()
    {
        pnlTint.Hide();
        pnlCustomization.Show();
        CameraView cv = camCustomization;
        cv.changeAngle = false;
        cam.SetCameraView(cv);
        // The color is restored before the slider. If the slider then fires, OnTintValue reapplies
        // the saved color with the saved toning, so the unpurchased preview is replaced by the
        // saved state.
        colorPickerTint.CurrentColor = UI_MENU.CarInfo.windowColor;
        sliderTint.value = UI_MENU.CarInfo.windowToning;
    }

    void RimsToCustomization()
    {
        pnlRims.Hide();
        pnlCustomization.Show();
        CameraView cv = camCustomization;
        cv.changeAngle = false;
        cam.SetCameraView(cv);
        // Turns the list back to the saved rims so the next visit starts from what was bought.
        scrollRims.ChangePage(UI_MENU.CarInfo.rims);
    }

    void VinylsToCustomization()
    {
        // Frees the vinyl data loaded in Vinyls before leaving the panel.
        UI_MENU.CarCustomization.Vinyls.UnloadVinyls();
        pnlVinyls.Hide();
        pnlCustomization.Show();
        CameraView cv = camCustomization;
        cv.changeAngle = false;
        cam.SetCameraView(cv);
        scrollVinyls.ChangePage(UI_MENU.CarCustomization.Vinyls.IdByKey(UI_MENU.CarInfo.vinyl));
        colorPickerVinyls.CurrentColor = UI_MENU.CarInfo.vinylColor;
        // Alpha is restored after the color, so OnVinylAlpha, if fired, combines the
        // already-restored picker color with the saved alpha.
        sliderVinylsAlpha.value = UI_MENU.CarInfo.vinylColor.a;
    }


    void PaintBody()
    {
        pnlPaint.Hide();
        pnlPaintBody.Show();
        cam.SetPosition(posPaintBody);
        cam.SetCameraView(camPaintBody);
        // Resets the picker to the saved body color and loads the fixed body-paint price. The
        // price stays hidden until OnPaintBodyColor runs.
        colorPickerPaintBody.CurrentColor = UI_MENU.CarInfo.bodyColor;
        pricePaintBody.Set(UI_MENU.CarCustomization.priceBodyColor, null);
        pricePaintBody.Visible(false);
    }

    void PaintHood()
    {
        pnlPaint.Hide();
        pnlPaintHood.Show();
        cam.SetCameraView(camPaintHood);
        // Reselects the saved style, which discards a style that was chosen earlier but not
        // bought.
        PaintHoodStyle(UI_MENU.CarInfo.hoodStyle);
        pricePaintHood.Visible(false);
    }

    /// <summary>
    /// Switches the hood preview to a style and updates the three style buttons and the price.
    /// Callers are Init, PaintHood, PaintHoodToPaint and the three style buttons.
    /// </summary>
    void PaintHoodStyle(CAR_PARTS_STYLE style)
    {
        // Without a hood option nothing changes, including hoodStyle, the buttons and the price.
        if (!UI_MENU.CarCustomization.isHood) return;

        // The picker is hidden for every style except CUSTOM_COLOR, which turns it back on below.
        colorPickerPaintHood.gameObject.SetActive(false);

        // hoodStyle is set before the picker is changed in the switch, so any OnPaintHoodColor
        // call this triggers already previews the new style.
        hoodStyle = style;
        // All three buttons are first reset to full alpha and interactable. The switch then dims
        // the selected one to 0.25 and disables it, so exactly one button is greyed out. For
        // example, choosing CARBON greys out only the carbon button.
        canvasGroupPaintHoodStock.alpha = 1f;
        canvasGroupPaintHoodCarbon.alpha = 1f;
        canvasGroupPaintHoodCustom.alpha = 1f;
        canvasGroupPaintHoodStock.interactable = true;
        canvasGroupPaintHoodCarbon.interactable = true;
        canvasGroupPaintHoodCustom.interactable = true;

        switch (style)
        {
            case CAR_PARTS_STYLE.MAIN_COLOR:
                colorPickerPaintHood.CurrentColor = UI_MENU.CarInfo.bodyColor;
                canvasGroupPaintHoodStock.alpha = 0.25f;
                canvasGroupPaintHoodStock.interactable = false;
                break;

            case CAR_PARTS_STYLE.CARBON:
                colorPickerPaintHood.CurrentColor = Color.white;
                canvasGroupPaintHoodCarbon.alpha = 0.25f;
                canvasGroupPaintHoodCarbon.interactable = false;
                break;

            case CAR_PARTS_STYLE.CUSTOM_COLOR:
                
                colorPickerPaintHood.gameObject.SetActive(true);

                colorPickerPaintHood.CurrentColor = UI_MENU.CarInfo.hoodColor;
                canvasGroupPaintHoodCustom.alpha = 0.25f;
                canvasGroupPaintHoodCustom.interactable = false;
                break;
        }

        // priceHood is indexed by style, so it needs an entry for every style this method can
        // receive.
        pricePaintHood.Set(UI_MENU.CarCustomization.priceHood[style], null);

        // The preview uses the picker's color, which for CUSTOM_COLOR is the saved hood color and
        // not an earlier unsaved pick.
        UI_MENU.CarCustomization.Hood(hoodStyle, colorPickerPaintHood.CurrentColor);
    }

    void PaintRims()
    {
        pnlPaint.Hide();
        pnlPaintRims.Show();
        cam.SetCameraView(camPaintRims);
        colorPickerPaintRims.CurrentColor = UI_MENU.CarInfo.rimsColor;
        pricePaintRims.Set(UI_MENU.CarCustomization.priceRimsColor, null);
        pricePaintRims.Visible(false);
    }

    void PaintCaliper()
    {
        pnlPaint.Hide();
        pnlPaintCaliper.Show();
        cam.SetCameraView(camPaintCaliper);
        colorPickerPaintCaliper.CurrentColor = UI_MENU.CarInfo.caliperColor;
        pricePaintCaliper.Set(UI_MENU.CarCustomization.priceCaliperColor, null);
        pricePaintCaliper.Visible(false);
    }

    void PaintShadow()
    {
        pnlPaint.Hide();
        pnlPaintShadow.Show();
        cam.SetPosition(posPaintShadow);
        cam.SetCameraView(camPaintShadow);
        colorPickerPaintShadow.CurrentColor = HSVUtil.ConvertHsvToRgb(UI_MENU.CarInfo.shadowColorHue, 1d, 1d, 1f);
        // Brightness comes from CarInfo only when CARS.ShadowBrightnessIs reports a stored value
        // for this car; otherwise the slider starts at 1. PaintShadowToPaint uses CarInfo without
        // this check.
        sliderShadowBrigntness.value = CARS.ShadowBrightnessIs(UI_MENU.CarID) ? UI_MENU.CarInfo.shadowBrightness : 1f;
        pricePaintShadow.Set(UI_MENU.CarCustomization.priceShadowColor, null);
        pricePaintShadow.Visible(false);
    }

    void PaintBodyToPaint()
    {
        pnlPaintBody.Hide();
        pnlPaint.Show();
        CameraView cv = camPaint;
        cv.changeAngle = false;
        cam.SetCameraView(cv);
        colorPickerPaintBody.CurrentColor = UI_MENU.CarInfo.bodyColor;
    }


    void PaintHoodToPaint()
    {
        pnlPaintHood.Hide();
        pnlPaint.Show();
        CameraView cv = camPaint;
        cv.changeAngle = false;
        cam.SetCameraView(cv);
        // Running PaintHoodStyle with the saved style resets the buttons, the picker and the car
        // preview to the purchased hood.
        PaintHoodStyle(UI_MENU.CarInfo.hoodStyle);
    }

    void PaintRimsToPaint()
    {
        pnlPaintRims.Hide();
        pnlPaint.Show();
        CameraView cv = camPaint;
        cv.changeAngle = false;
        cam.SetCameraView(cv);
        colorPickerPaintRims.CurrentColor = UI_MENU.CarInfo.rimsColor;
    }

    void PaintCaliperToPaint()
    {
        pnlPaintCaliper.Hide();
        pnlPaint.Show();
        CameraView cv = camPaint;
        cv.changeAngle = false;
        cam.SetCameraView(cv);
        colorPickerPaintCaliper.CurrentColor = UI_MENU.CarInfo.caliperColor;
    }

    void PaintShadowToPaint()
    {
        pnlPaintShadow.Hide();
        pnlPaint.Show();
        CameraView cv = camPaint;
        cv.changeAngle = false;
        cam.SetCameraView(cv);
        // The picker and slider return to the saved hue and brightness, which drops any unsaved
        // glow preview.
        colorPickerPaintShadow.CurrentColor = HSVUtil.ConvertHsvToRgb(UI_MENU.CarInfo.shadowColorHue, 1d, 1d, 1f);
        sliderShadowBrigntness.value = UI_MENU.CarInfo.shadowBrightness;
    }

    /// <summary>
    /// Each On* handler previews the change on the car and reveals the price so it can be bought.
    /// The price then stays visible until a purchase callback or a panel entry hides it.
    /// </summary>
    void OnPaintBodyColor(Color color)
    {
        UI_MENU.CarCustomization.BodyColor(color);
        pricePaintBody.Visible(true);
    }

    void OnPaintHoodColor(Color color)
    {
        // Uses the style chosen in PaintHoodStyle, so the color only affects the style being
        // previewed.
        UI_MENU.CarCustomization.Hood(hoodStyle, color);
        pricePaintHood.Visible(true);
    }

    void OnPaintRimsColor(Color color)
    {
        UI_MENU.CarCustomization.RimsColor(color);
        pricePaintRims.Visible(true);
    }

    void OnPaintCaliperColor(Color color)
    {
        UI_MENU.CarCustomization.CaliperColor(color);
        pricePaintCaliper.Visible(true);
    }

    void OnPaintShadowColor(Color color)
    {
        // Only the hue of the pick is kept, and brightness comes from the slider. Saturation and
        // value are discarded, so a dark red (0.5, 0, 0) gives hue 0, the same as pure red.
        UI_MENU.CarCustomization.ShadowColor((float)HSVUtil.ConvertRgbToHsv(color).H, sliderShadowBrigntness.value);
        pricePaintShadow.Visible(true);
    }

    void OnShadowBrightness(float value)
    {
        // Combines the slider's new value with the hue of the current picker color, so either
        // control changes the glow without losing the other.
        UI_MENU.CarCustomization.ShadowColor((float)HSVUtil.ConvertRgbToHsv(colorPickerPaintShadow.CurrentColor).H, value);
        pricePaintShadow.Visible(true);
    }

    void OnTintColor(Color color)
    {
        // Window color and toning always go together: each handler takes its own new value and the
        // other control's current one.
        UI_MENU.CarCustomization.WindowColor(color, sliderTint.value);
        priceTint.Visible(true);
    }

    void OnTintValue(float value)
    {
        UI_MENU.CarCustomization.WindowColor(colorPickerTint.CurrentColor, value);
        priceTint.Visible(true);
    }

    void OnRims(int id)
    {
        // id is a page index into CarCustomization.rims and must be within its range. The price is
        // set before the preview, and the panel is shown last.
        priceRims.Set(UI_MENU.CarCustomization.rims[id].Price, null);
        UI_MENU.CarCustomization.Rims(id);
        priceRims.Visible(true);
    }

    void OnVinyl(int id)
    {
        priceVinyls.Set(UI_MENU.CarCustomization.Vinyls.VinylById(id).Price, null);
        UI_MENU.CarCustomization.Vinyl(UI_MENU.CarCustomization.Vinyls.KeyById(id));
        // The color and alpha controls show only for vinyls that allow recoloring.
        colorPickerVinyls.gameObject.SetActive(UI_MENU.CarCustomization.Vinyls.VinylById(id).ChangeColor);
        sliderVinylsAlpha.gameObject.SetActive(UI_MENU.CarCustomization.Vinyls.VinylById(id).ChangeColor);
        // The saved vinyl reopens with its bought color and alpha, while any other vinyl starts
        // white at alpha 1. Setting the color first means that if both setters fire events,
        // OnVinylAlpha runs last and applies the final color with the right alpha.
        colorPickerVinyls.CurrentColor = UI_MENU.CarCustomization.Vinyls.KeyById(id) == UI_MENU.CarInfo.vinyl ? UI_MENU.CarInfo.vinylColor : Color.white;
        sliderVinylsAlpha.value = UI_MENU.CarCustomization.Vinyls.KeyById(id) == UI_MENU.CarInfo.vinyl ? UI_MENU.CarInfo.vinylColor.a : 1f;
        priceVinyls.Visible(true);
    }

    void OnVinylColor(Color color)
    {
        // The slider is the only source of alpha, so any alpha the picker carries is replaced.
        color.a = sliderVinylsAlpha.value;
        UI_MENU.CarCustomization.VinylColor(color);
        priceVinyls.Visible(true);
    }

    void OnVinylAlpha(float alpha)
    {
        // Keeps the picker's RGB and swaps in the new alpha; OnVinylColor does the mirror step.
        Color newColor = colorPickerVinyls.CurrentColor;
        newColor.a = alpha;
        UI_MENU.CarCustomization.VinylColor(newColor);
        priceVinyls.Visible(true);
    }

    /// <summary>
    /// Buying is delegated to Currency.Buy with the price and a callback. The callback persists the
    /// picker color through CARS, updates CarInfo so the back method restores the bought value,
    /// hides the price and logs the purchase.
    /// </summary>
    void PaintBodySave()
    {
        Currency.Buy(UI_MENU.CarCustomization.priceBodyColor, () =>
        {
            CARS.BodyColorSet(UI_MENU.CarID, colorPickerPaintBody.CurrentColor);
            UI_MENU.CarInfo.bodyColor = colorPickerPaintBody.CurrentColor;
            pricePaintBody.Visible(false);
            AnalyticsAssistant.LogEvent("buy_paint", "body", 1);
        });
    }

    void PaintHoodStyleSave()
    {
        // The price is looked up by the previewed hoodStyle, so it matches the style shown in the
        // price panel.
        Currency.Buy(UI_MENU.CarCustomization.priceHood[hoodStyle], () =>
        {
            CARS.HoodStyleSet(UI_MENU.CarID, hoodStyle);
            // The picker color is stored for every style, so stock stores the body color and
            // carbon stores white.
            CARS.HoodColorSet(UI_MENU.CarID, colorPickerPaintHood.CurrentColor);
            UI_MENU.CarInfo.hoodStyle = hoodStyle;
            UI_MENU.CarInfo.hoodColor = colorPickerPaintHood.CurrentColor;
            pricePaintHood.Visible(false);
            // The analytics value is the hood style's enum number.
            AnalyticsAssistant.LogEvent("buy_paint", "hood", (int)UI_MENU.CarInfo.hoodStyle);
        });
    }

    void PaintRimsSave()
    {
        Currency.Buy(UI_MENU.CarCustomization.priceRimsColor, () =>
        {
            CARS.RimsColorSet(UI_MENU.CarID, colorPickerPaintRims.CurrentColor);
            UI_MENU.CarInfo.rimsColor = colorPickerPaintRims.CurrentColor;
            pricePaintRims.Visible(false);
            AnalyticsAssistant.LogEvent("buy_paint", "rims", 1);
        });
    }

    void PaintCaliperSave()
    {
        Currency.Buy(UI_MENU.CarCustomization.priceCaliperColor, () =>
        {
            CARS.CaliperColorSet(UI_MENU.CarID, colorPickerPaintCaliper.CurrentColor);
            UI_MENU.CarInfo.caliperColor = colorPickerPaintCaliper.CurrentColor;
            pricePaintCaliper.Visible(false);
            AnalyticsAssistant.LogEvent("buy_paint", "caliper", 1);
        });
    }

    void PaintShadowSave()
    {
        Currency.Buy(UI_MENU.CarCustomization.priceShadowColor, () =>
        {
            // The hue is worked out from the picker color the same way as in OnPaintShadowColor,
            // so the saved glow matches the preview.
            CARS.ShadowColorSet(UI_MENU.CarID, (float)HSVUtil.ConvertRgbToHsv(colorPickerPaintShadow.CurrentColor).H);
            CARS.ShadowBrightnessSet(UI_MENU.CarID, sliderShadowBrigntness.value);
            UI_MENU.CarInfo.shadowColorHue = (float)HSVUtil.ConvertRgbToHsv(colorPickerPaintShadow.CurrentColor).H;
            UI_MENU.CarInfo.shadowBrightness = sliderShadowBrigntness.value;
            pricePaintShadow.Visible(false);
            AnalyticsAssistant.LogEvent("buy_paint", "glow", 1);
        });
    }

    void TintSave()
    {
        Currency.Buy(UI_MENU.CarCustomization.priceTintColor, () =>
        {
            // Color and toning are saved together, as the preview handlers apply them together.
            CARS.WindowColorSet(UI_MENU.CarID, colorPickerTint.CurrentColor);
            CARS.WindowToningSet(UI_MENU.CarID, sliderTint.value);
            UI_MENU.CarInfo.windowColor = colorPickerTint.CurrentColor;
            UI_MENU.CarInfo.windowToning = sliderTint.value;
            priceTint.Visible(false);
            AnalyticsAssistant.LogEvent("buy_paint", "windows", 1);
        });
    }

    void RimsSave()
    {
        // The price, the stored value and the analytics label all use the scroll list's current
        // index, so the index shown is the one charged and saved.
        Currency.Buy(UI_MENU.CarCustomization.rims[scrollRims.value].Price, () =>
        {
            CARS.RimsSet(UI_MENU.CarID, scrollRims.value);
            UI_MENU.CarInfo.rims = scrollRims.value;
            priceRims.Visible(false);
            AnalyticsAssistant.LogEvent("buy_rims", UI_MENU.CarInfo.rims.ToString(), 1);
        });
    }

    void VinylSave()
    {
        // The vinyl is charged and saved by its key, taken from the scroll index through KeyById.
        // CarInfo.vinyl therefore holds a key that Vinyls and VinylsToCustomization map back with
        // IdByKey.
        Currency.Buy(UI_MENU.CarCustomization.Vinyls.VinylById(scrollVinyls.value).Price, () =>
        {
            CARS.VinylSet(UI_MENU.CarID, UI_MENU.CarCustomization.Vinyls.KeyById(scrollVinyls.value));
            Color newColor = colorPickerVinyls.CurrentColor;
            // The saved color gets the slider's alpha, the same way as in OnVinylColor, so the
            // saved color matches the preview.
            newColor.a = sliderVinylsAlpha.value;
            CARS.VinylColorSet(UI_MENU.CarID, newColor);
            UI_MENU.CarInfo.vinyl = UI_MENU.CarCustomization.Vinyls.KeyById(scrollVinyls.value);
            UI_MENU.CarInfo.vinylColor = newColor;
            priceVinyls.Visible(false);
            Debug.LogWarning("Purchased vinyl " + UI_MENU.CarCustomization.Vinyls.KeyById(scrollVinyls.value));
            AnalyticsAssistant.LogEvent("buy_vinyl", UI_MENU.CarInfo.vinyl.ToString(), 1);
        });
    }
}
