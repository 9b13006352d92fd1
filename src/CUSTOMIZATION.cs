using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI.Extensions.ColorPicker;
using Random = UnityEngine.Random;

/// <summary>
/// The look of one car and what changing it costs. settings is the car's InfoVehicle (the one in
/// its PlayerInfo); Load puts the values saved in CARS over it, Apply paints it on the car's parts.
/// The preview methods only repaint the parts, nothing is saved by them.
/// </summary>
public class CUSTOMIZATION : MonoBehaviour
{
    #region Classes
    [Serializable]
    public class DictionaryPrice : RotaryHeart.Lib.SerializableDictionary.SerializableDictionaryBase<CAR_PARTS_STYLE, Points> { }

    /// <summary>
    /// One set of rims: its texture on the wheels and its price.
    /// </summary>
    [Serializable]
    public class RimsItem
    {
        [SerializeField] private Texture texture;
        [SerializeField] private Points price;

        public Texture Texture { get { return texture; } }
        public Points Price { get { return price; } }
    }

    /// <summary>
    /// One vinyl: its key (the texture name in the vinyls bundle, 0 for none), price and whether
    /// its colour can be changed. The texture is read from the bundle only when needed.
    /// </summary>
    [Serializable]
    public class VinylItem
    {
        [SerializeField] private int key;
        [SerializeField] private Points price;
        [SerializeField] private bool changeColor;
        [NonSerialized] private Texture texture;

        public int Key { get { return key; } }
        public Points Price { get { return price; } }
        public bool ChangeColor { get { return changeColor; } }

        /// <summary>
        /// Loaded from the vinyls bundle on first use; null for key 0 (no vinyl).
        /// </summary>
        public Texture Texture
        {
            get
            {
                Load();
                return texture;
            }
        }

        public void Load()
        {
            if (key == 0 || texture != null)
                return;
            texture = ASSETBUNDLES.LoadAsset<Texture>(ASSETBUNDLES.KeyVinyls, VinylPath(key));
        }

        public void Unload()
        {
            texture = null;
        }

        /// <summary>
        /// Full path of the vinyl texture in the bundle, e.g. key 3 gives "Assets/Vinyls/3.png".
        /// The whole path is used so that key 1 never matches the asset of key 11.
        /// </summary>
        public static string VinylPath(int key)
        {
            return "Assets/Vinyls/" + key + ".png";
        }
    }

    /// <summary>
    /// The vinyls offered for this car, in scroll order. Id is the index in this list, key the
    /// value saved in CARS and InfoVehicle.
    /// </summary>
    [Serializable]
    public class VinylsList
    {
        [SerializeField] private List<VinylItem> items = new List<VinylItem>();

        public int Count { get { return items.Count; } }

        public VinylItem VinylById(int id)
        {
            return items[id];
        }

        public int KeyById(int id)
        {
            return items[id].Key;
        }

        /// <summary>
        /// A key this car does not offer gives the first vinyl.
        /// </summary>
        public int IdByKey(int key)
        {
            return Mathf.Max(0, items.FindIndex(x => x.Key == key));
        }

        public VinylItem VinylByKey(int key)
        {
            return items[IdByKey(key)];
        }

        /// <summary>
        /// Reads every texture from the vinyls bundle, for the scroll of the vinyls panel.
        /// </summary>
        public void LoadVinyls()
        {
            items.ForEach(x => x.Load());
        }

        /// <summary>
        /// Lets the textures go again, unless CORE keeps the vinyls preloaded. The texture shown
        /// on the car stays on its material.
        /// </summary>
        public void UnloadVinyls()
        {
            if (CORE.PreLoadVinyls)
                return;
            items.ForEach(x => x.Unload());
        }
    }
    #endregion

    #region Var
    [Header("PRICE")]
    [SerializeField] private PointsCar price;
    public Points priceBodyColor;
    public DictionaryPrice priceHood = new DictionaryPrice();
    public Points priceRimsColor;
    public Points priceCaliperColor;
    public Points priceShadowColor;
    public Points priceTintColor;

    [Header("RIMS")]
    public List<RimsItem> rims = new List<RimsItem>();

    [Header("VINYLS")]
    [SerializeField] private VinylsList vinyls = new VinylsList();

    [Header("PARTS")]
    [SerializeField] private List<Renderer> body = new List<Renderer>();
    [SerializeField] private List<Renderer> hood = new List<Renderer>();
    [SerializeField] private Texture hoodCarbon;
    [SerializeField] private List<Renderer> windows = new List<Renderer>();
    [SerializeField] private List<Renderer> wheels = new List<Renderer>();
    [SerializeField] private List<Renderer> calipers = new List<Renderer>();
    [SerializeField] private List<Renderer> vinyl = new List<Renderer>();
    [SerializeField] private List<Renderer> shadow = new List<Renderer>();

    /// <summary>
    /// The hood style on the car now, so a body colour preview also paints a stock hood.
    /// </summary>
    private CAR_PARTS_STYLE hoodStyleShown;
    #endregion

    #region Get set
    /// <summary>
    /// The car's InfoVehicle, read from its PlayerInfo each time, since the match may give the
    /// PlayerData a vehicle object of another spawn.
    /// </summary>
    public InfoVehicle settings
    {
        get
        {
            return GetComponent<PlayerInfo>().data.vehicle;
        }
    }

    public PointsCar Price
    {
        get
        {
            return price;
        }
    }

    public VinylsList Vinyls
    {
        get
        {
            return vinyls;
        }
    }

    public bool isHood
    {
        get
        {
            return hood.Count > 0;
        }
    }
    #endregion

    #region Settings
    /// <summary>
    /// Every value saved in CARS for this car replaces the prefab's own; the rest stay.
    /// </summary>
    public void Load()
    {
        InfoVehicle s = settings;
        int id = s.id;

        if (CARS.BodyColorIs(id)) s.bodyColor = CARS.BodyColorGet(id);
        if (CARS.HoodStyleIs(id)) s.hoodStyle = CARS.HoodStyleGet(id);
        if (CARS.HoodColorIs(id)) s.hoodColor = CARS.HoodColorGet(id);
        if (CARS.VinylIs(id)) s.vinyl = CARS.VinylGet(id);
        if (CARS.VinylColorIs(id)) s.vinylColor = CARS.VinylColorGet(id);
        if (CARS.WindowColorIs(id)) s.windowColor = CARS.WindowColorGet(id);
        if (CARS.WindowToningIs(id)) s.windowToning = CARS.WindowToningGet(id);
        if (CARS.RimsIs(id)) s.rims = CARS.RimsGet(id);
        if (CARS.RimsColorIs(id)) s.rimsColor = CARS.RimsColorGet(id);
        if (CARS.CaliperColorIs(id)) s.caliperColor = CARS.CaliperColorGet(id);
        if (CARS.ShadowColorIs(id)) s.shadowColorHue = CARS.ShadowColorGet(id);
        if (CARS.ShadowBrightnessIs(id)) s.shadowBrightness = CARS.ShadowBrightnessGet(id);

        if (CORE.PreLoadVinyls)
            vinyls.LoadVinyls();
    }

    /// <summary>
    /// A random look for a bot: any colours, hood style, rims and vinyl this car offers.
    /// </summary>
    public void LoadRandom()
    {
        InfoVehicle s = settings;

        s.bodyColor = RandomColor();
        s.hoodStyle = isHood ? (CAR_PARTS_STYLE)Random.Range(0, Enum.GetValues(typeof(CAR_PARTS_STYLE)).Length) : CAR_PARTS_STYLE.MAIN_COLOR;
        s.hoodColor = s.hoodStyle == CAR_PARTS_STYLE.CARBON ? Color.white : RandomColor();
        s.vinyl = vinyls.Count > 0 ? vinyls.KeyById(Random.Range(0, vinyls.Count)) : 0;
        s.vinylColor = RandomColor();
        s.windowColor = RandomColor();
        s.windowToning = Random.Range(0f, 1f);
        s.rims = rims.Count > 0 ? Random.Range(0, rims.Count) : 0;
        s.rimsColor = RandomColor();
        s.caliperColor = RandomColor();
        s.shadowColorHue = Random.Range(0f, 360f);
        s.shadowBrightness = Random.Range(0f, 1f);
    }

    /// <summary>
    /// Paints settings on the car.
    /// </summary>
    public void Apply()
    {
        InfoVehicle s = settings;

        BodyColor(s.bodyColor);
        Hood(s.hoodStyle, s.hoodStyle == CAR_PARTS_STYLE.MAIN_COLOR ? s.bodyColor : s.hoodColor);
        WindowColor(s.windowColor, s.windowToning);
        if (rims.Count > 0) Rims(s.rims);
        RimsColor(s.rimsColor);
        CaliperColor(s.caliperColor);
        ShadowColor(s.shadowColorHue, s.shadowBrightness);
        Vinyl(s.vinyl);
        VinylColor(s.vinylColor);
    }
    #endregion

    #region Preview
    public void BodyColor(Color color)
    {
        SetColor(body, color);

        // A stock hood is painted with the body.
        if (hoodStyleShown == CAR_PARTS_STYLE.MAIN_COLOR)
            SetColor(hood, color);
    }

    /// <summary>
    /// CARBON puts the carbon texture on the hood, the other styles a plain paint; the colour is
    /// the one given (the UI passes the body colour for MAIN_COLOR and white for CARBON).
    /// </summary>
    public void Hood(CAR_PARTS_STYLE style, Color color)
    {
        if (!isHood) return;

        hoodStyleShown = style;
        SetTexture(hood, style == CAR_PARTS_STYLE.CARBON ? hoodCarbon : null);
        SetColor(hood, color);
    }

    public void RimsColor(Color color)
    {
        SetColor(wheels, color);
    }

    public void CaliperColor(Color color)
    {
        SetColor(calipers, color);
    }

    /// <summary>
    /// The underglow takes the hue (degrees) at full saturation, dimmed by brightness (0..1).
    /// </summary>
    public void ShadowColor(float hue, float brightness)
    {
        SetColor(shadow, HSVUtil.ConvertHsvToRgb(hue, 1d, brightness, 1f));
    }

    /// <summary>
    /// Toning is how much of the tint colour covers the glass: the colour's alpha.
    /// </summary>
    public void WindowColor(Color color, float toning)
    {
        color.a = toning;
        SetColor(windows, color);
    }

    public void Rims(int id)
    {
        SetTexture(wheels, rims[id].Texture);
    }

    /// <summary>
    /// Key 0 (or a vinyl with no texture) hides the vinyl layer.
    /// </summary>
    public void Vinyl(int key)
    {
        Texture texture = key == 0 ? null : vinyls.VinylByKey(key).Texture;
        SetTexture(vinyl, texture);
        vinyl.ForEach(x => x.gameObject.SetActive(texture != null));
    }

    public void VinylColor(Color color)
    {
        SetColor(vinyl, color);
    }
    #endregion

    #region Service
    private static void SetColor(List<Renderer> renderers, Color color)
    {
        renderers.ForEach(x => x.material.color = color);
    }

    private static void SetTexture(List<Renderer> renderers, Texture texture)
    {
        renderers.ForEach(x => x.material.mainTexture = texture);
    }

    private static Color RandomColor()
    {
        return new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f));
    }
    #endregion
}
