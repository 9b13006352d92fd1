using System;
using UnityEngine;

/// <summary>
/// The car's side of PlayerData: its CONTENT.CARS id and its look. The prefab holds the stock
/// look; CUSTOMIZATION.Load puts the saved one over it.
/// </summary>
[Serializable]
public class InfoVehicle
{
    public int id;

    #region Paint
    public Color bodyColor = Color.white;
    public CAR_PARTS_STYLE hoodStyle;
    public Color hoodColor = Color.white;
    public Color rimsColor = Color.white;
    public Color caliperColor = Color.white;
    #endregion

    #region Vinyl
    /// <summary>
    /// Key of the vinyl (its texture name in the vinyls bundle); 0 is none.
    /// </summary>
    public int vinyl;
    public Color vinylColor = Color.white;
    #endregion

    #region Windows
    public Color windowColor = Color.black;
    /// <summary>
    /// 0 clear .. 1 fully tinted.
    /// </summary>
    public float windowToning;
    #endregion

    #region Rims
    /// <summary>
    /// Index in CUSTOMIZATION.rims.
    /// </summary>
    public int rims;
    #endregion

    #region Underglow
    /// <summary>
    /// Hue in degrees (0..360), as HSVUtil gives it.
    /// </summary>
    public float shadowColorHue;
    public float shadowBrightness;
    #endregion
}
