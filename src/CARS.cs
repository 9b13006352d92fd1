/*
 * Stores per-car purchase flags, the selected car and every customization value in PlayerPrefs,
 * building each key by appending the numeric car id to a fixed prefix. Each option follows the
 * same Set/Get/Is/Delete pattern, and Is checks whether the key exists so callers can tell a saved
 * value from the default that Get returns for a missing key. Colors go through PlayerPrefsX. Hood
 * style, vinyl and rims are stored as ints, and window toning and both shadow values as floats.
 * The nested Camera class keeps per-car camera distance, height, angle and a default flag under
 * its own prefixes.
 */
using UnityEngine;
using System.Linq;

public class CARS
{
    #region Const
    /// <summary>
    /// keySelected is used as it stands. Every other key is a prefix that methods extend with the
    /// car id, so car 7's purchase flag is "parameter_car7" and its rim color is
    /// "parameter_rimscolor7".
    /// </summary>
    private const string keySelected = "parameter_selected";
    private const string keyCar = "parameter_car";
    private const string keyBodyColor = "parameter_bodycolor";
    private const string keyHoodStyle = "parameter_hoodstyle";
    private const string keyHoodColor = "parameter_hoodcolor";
    private const string keyVinyl = "parameter_vinyl";
    private const string keyVinylColor = "parameter_vinylcolor";
    private const string keyWindowColor = "parameter_windowcolor";
    private const string keyWindowToning = "parameter_windowtint";
    private const string keyRims = "parameter_rims";
    private const string keyRimsColor = "parameter_rimscolor";
    private const string keyCaliperColor = "parameter_calipercolor";
    private const string keyShadowColor = "parameter_shadowcolor";
    private const string keyShadowBrightness = "parameter_shadowbrightness";
    #endregion

    #region Get set
    /// <summary>
    /// Public face of the selected car id. Reads and writes go straight through to PlayerPrefs, so
    /// the choice survives restarts.
    /// </summary>
    public static int SelectedID
    {
        get
        {
            return ParameterSelected;
        }
        set
        {
            ParameterSelected = value;
        }
    }
    #endregion

    #region Service ID
    private static int ParameterSelected
    {
        get
        {
            // When nothing is saved yet, this falls back to the key of the first entry in
            // CONTENT.CARS. An empty CONTENT.CARS makes ElementAt throw.
            return PlayerPrefs.HasKey(keySelected) ? PlayerPrefs.GetInt(keySelected) : CONTENT.CARS.ElementAt(0).Key;
        }
        set
        {
            PlayerPrefs.SetInt(keySelected, value);
        }
    }
    #endregion

    #region Main
    /// <summary>
    /// Only a stored 1 counts as owned. A missing key reads as 0, so a car that was never bought
    /// returns false.
    /// </summary>
    public static bool CarGet(int id)
    {
        return (PlayerPrefs.GetInt(keyCar + id) == 1);
    }

    /// <summary>
    /// Buying also selects the car, so after CarSet(id) SelectedID returns id.
    /// </summary>
    public static void CarSet(int id)
    {
        PlayerPrefs.SetInt(keyCar + id, 1);
        SelectedID = id;
    }

    /// <summary>
    /// Removes only the ownership flag. The selected id and that car's customization keys are left
    /// as they are.
    /// </summary>
    public static void CarDelete(int id)
    {
        PlayerPrefs.DeleteKey(keyCar + id);
    }
    #endregion

    #region Body color
    public static void BodyColorSet(int id, Color color)
    {
        PlayerPrefsX.SetColor(keyBodyColor + id, color);
    }

    /// <summary>
    /// Pair this with BodyColorIs, since a missing key gives whatever PlayerPrefsX returns by
    /// default rather than a saved color.
    /// </summary>
    public static Color BodyColorGet(int id)
    {
        return PlayerPrefsX.GetColor(keyBodyColor + id);
    }

    /// <summary>
    /// Checks PlayerPrefs.HasKey on the same key string passed to PlayerPrefsX, which lets callers
    /// tell a saved color from none.
    /// </summary>
    public static bool BodyColorIs(int id)
    {
        return (PlayerPrefs.HasKey(keyBodyColor + id));
    }

    public static void BodyColorDelete(int id)
    {
        PlayerPrefs.DeleteKey(keyBodyColor + id);
    }
    #endregion

    #region Hood style
	
	/// <summary>
	/// A missing key reads as 0, so the result is the CAR_PARTS_STYLE member whose value is 0. Use
	/// HoodStyleIs to tell that apart from a saved choice.
	/// </summary>
	public static CAR_PARTS_STYLE HoodStyleGet(int id)
	{
		return (CAR_PARTS_STYLE) PlayerPrefs.GetInt(keyHoodStyle + id);
	}
	
	public static void HoodStyleSet(int id, CAR_PARTS_STYLE style)
	{
		// Stored as the enum's integer value, so reordering CAR_PARTS_STYLE members changes what
		// the saved numbers mean.
		PlayerPrefs.SetInt(keyHoodStyle + id, (int) style);
	}
	
	public static bool HoodStyleIs(int id)
	{
		return PlayerPrefs.HasKey(keyHoodStyle + id);
	}
	
	public static void HoodStyleDelete(int id)
    {
        PlayerPrefs.DeleteKey(keyHoodStyle + id);
    }
    #endregion

    #region Hood color
    public static void HoodColorSet(int id, Color color)
    {
        PlayerPrefsX.SetColor(keyHoodColor + id, color);
    }

    public static Color HoodColorGet(int id)
    {
        return PlayerPrefsX.GetColor(keyHoodColor + id);
    }

    public static bool HoodColorIs(int id)
    {
        return (PlayerPrefs.HasKey(keyHoodColor + id));
    }

    public static void HoodColorDelete(int id)
    {
        PlayerPrefs.DeleteKey(keyHoodColor + id);
    }
    #endregion

    #region Vinyl
	
	/// <summary>
	/// Takes the car id first and an int identifying the vinyl. VinylGet returns 0 when nothing is
	/// stored for that car.
	/// </summary>
	public static void VinylSet(int carID, int vinylKey)
	{
		PlayerPrefs.SetInt(keyVinyl + carID, vinylKey);
	}
	
	public static int VinylGet(int id)
	{
		return PlayerPrefs.GetInt(keyVinyl + id);
	}
	
	public static bool VinylIs(int id)
	{
		return PlayerPrefs.HasKey(keyVinyl + id);
	}
	
	public static void VinylDelete(int id)
    {
        PlayerPrefs.DeleteKey(keyVinyl + id);
    }
	
    #endregion

    #region Vinyl color
    public static void VinylColorSet(int id, Color color)
    {
        PlayerPrefsX.SetColor(keyVinylColor + id, color);
    }

    public static Color VinylColorGet(int id)
    {
        return PlayerPrefsX.GetColor(keyVinylColor + id);
    }

    public static bool VinylColorIs(int id)
    {
        return (PlayerPrefs.HasKey(keyVinylColor + id));
    }

    public static void VinylColorDelete(int id)
    {
        PlayerPrefs.DeleteKey(keyVinylColor + id);
    }
    #endregion

    #region Window color
    public static void WindowColorSet(int id, Color color)
    {
        PlayerPrefsX.SetColor(keyWindowColor + id, color);
    }

    public static Color WindowColorGet(int id)
    {
        return PlayerPrefsX.GetColor(keyWindowColor + id);
    }

    public static bool WindowColorIs(int id)
    {
        return (PlayerPrefs.HasKey(keyWindowColor + id));
    }

    public static void WindowColorDelete(int id)
    {
        PlayerPrefs.DeleteKey(keyWindowColor + id);
    }
    #endregion

    #region Window toning
	
	/// <summary>
	/// Toning is one float per car. WindowToningGet gives 0 for a car with no saved value.
	/// </summary>
	public static void WindowToningSet(int id, float value)
	{
		PlayerPrefs.SetFloat(keyWindowToning + id, value);
	}
	
	public static float WindowToningGet(int id)
	{
		return PlayerPrefs.GetFloat(keyWindowToning + id);
	}
	
	public static bool WindowToningIs(int id)
	{
		return (PlayerPrefs.HasKey(keyWindowToning + id));
	}
	
	public static void WindowToningDelete(int id)
    {
        PlayerPrefs.DeleteKey(keyWindowToning + id);
    }
	
    #endregion

    #region Wheels
	
	/// <summary>
	/// The rim choice is one int per car under the "parameter_rims" prefix. RimsGet returns 0 when
	/// it is unset.
	/// </summary>
	public static void RimsSet(int id, int value)
	{
		PlayerPrefs.SetInt(keyRims + id, value);
	}
	
	public static int RimsGet(int id)
	{
		return PlayerPrefs.GetInt(keyRims + id);
	}
	
	public static bool RimsIs(int id)
	{
		return PlayerPrefs.HasKey(keyRims + id);
	}
	
	public static void RimsDelete(int id)
    {
        PlayerPrefs.DeleteKey(keyRims + id);
    }
	
    #endregion

    #region Rims color
    public static void RimsColorSet(int id, Color color)
    {
        PlayerPrefsX.SetColor(keyRimsColor + id, color);
    }

    public static Color RimsColorGet(int id)
    {
        return PlayerPrefsX.GetColor(keyRimsColor + id);
    }

    public static bool RimsColorIs(int id)
    {
        return (PlayerPrefs.HasKey(keyRimsColor + id));
    }

    public static void RimsColorDelete(int id)
    {
        PlayerPrefs.DeleteKey(keyRimsColor + id);
    }
    #endregion

    #region Calipers color
    public static void CaliperColorSet(int id, Color color)
    {
        PlayerPrefsX.SetColor(keyCaliperColor + id, color);
    }

    public static Color CaliperColorGet(int id)
    {
        return PlayerPrefsX.GetColor(keyCaliperColor + id);
    }

    public static bool CaliperColorIs(int id)
    {
        return (PlayerPrefs.HasKey(keyCaliperColor + id));
    }

    public static void CaliperColorDelete(int id)
    {
        PlayerPrefs.DeleteKey(keyCaliperColor + id);
    }
    #endregion

    #region Shadow color
	
	/// <summary>
	/// Unlike the other color options, this one stores a single float with plain PlayerPrefs, not a
	/// Color through PlayerPrefsX.
	/// </summary>
	public static void ShadowColorSet(int id, float value)
	{
		PlayerPrefs.SetFloat(keyShadowColor + id, value);
	}
	
	public static float ShadowColorGet(int id)
	{
		return PlayerPrefs.GetFloat(keyShadowColor + id);
	}
	
	public static bool ShadowColorIs(int id)
	{
		return (PlayerPrefs.HasKey(keyShadowColor + id));
	}
	
	public static void ShadowColorDelete(int id)
    {
        PlayerPrefs.DeleteKey(keyShadowColor + id);
    }
	
    #endregion

    #region Shadow brightness
	
	/// <summary>
	/// One float per car, which reads as 0 when unset.
	/// </summary>
	public static void ShadowBrightnessSet(int id, float value)
	{
		PlayerPrefs.SetFloat(keyShadowBrightness + id, value);
	}
	
	public static float ShadowBrightnessGet(int id)
	{
		return PlayerPrefs.GetFloat(keyShadowBrightness + id);
	}
	
	public static bool ShadowBrightnessIs(int id)
	{
		return (PlayerPrefs.HasKey(keyShadowBrightness + id));
	}
	
	public static void ShadowBrightnessDelete(int id)
    {
        PlayerPrefs.DeleteKey(keyShadowBrightness + id);
    }
	
    #endregion

    #region Camera settings
    /// <summary>
    /// Per-car camera settings under their own prefixes. Distance, height and angle read as 0 until
    /// they are saved.
    /// </summary>
    public class Camera
    {
        #region Const
        private const string keyCamDefault = "parameter_camdefault";
        private const string keyCamDistance = "parameter_camdistance";
        private const string keyCamHeight= "parameter_camheight";
        private const string keyCamAngle = "parameter_camangle";
        #endregion

        #region Service
        /// <summary>
        /// Stored inverted: true writes 0 and false writes 1. A car with no saved value reads 0, so
        /// it counts as using the default camera.
        /// </summary>
        public static void DefaultSet(int id, bool value)
        {
            PlayerPrefs.SetInt(keyCamDefault + id, value ? 0 : 1);
        }

        public static bool DefaultGet(int id)
        {
            // For example, on a fresh install or after ResetCameraSettings, GetInt returns 0 and
            // this returns true.
            return PlayerPrefs.GetInt(keyCamDefault + id) == 0;
        }

        public static void DistanceSet(int id, float value)
        {
            PlayerPrefs.SetFloat(keyCamDistance + id, value);
        }

        public static float DistanceGet(int id)
        {
            return PlayerPrefs.GetFloat(keyCamDistance + id);
        }

        public static void HeightSet(int id, float value)
        {
            PlayerPrefs.SetFloat(keyCamHeight + id, value);
        }

        public static float HeightGet(int id)
        {
            return PlayerPrefs.GetFloat(keyCamHeight + id);
        }

        public static void AngleSet(int id, float value)
        {
            PlayerPrefs.SetFloat(keyCamAngle + id, value);
        }

        public static float AngleGet(int id)
        {
            return PlayerPrefs.GetFloat(keyCamAngle + id);
        }

        /// <summary>
        /// Deletes all four keys for the car, so afterwards distance, height and angle read 0 and
        /// DefaultGet returns true.
        /// </summary>
        public static void ResetCameraSettings(int id)
        {
            PlayerPrefs.DeleteKey(keyCamDistance + id);
            PlayerPrefs.DeleteKey(keyCamHeight + id);
            PlayerPrefs.DeleteKey(keyCamAngle + id);
            PlayerPrefs.DeleteKey(keyCamDefault + id);
        }
        #endregion
    }
    #endregion
}
