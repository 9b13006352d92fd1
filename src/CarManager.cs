using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sits on each car prefab: gives the car's CUSTOMIZATION and fits the car to the graphics level,
/// showing its finer details only on the levels that afford them.
/// </summary>
public class CarManager : MonoBehaviour
{
    #region Var
    [Header("GRAPHICS")]
    [SerializeField] private List<GameObject> detailsMedium = new List<GameObject>();   //Shown on MEDIUM and HIGH
    [SerializeField] private List<GameObject> detailsHigh = new List<GameObject>();     //Shown on HIGH only
    #endregion

    #region Get set
    public CUSTOMIZATION Customization
    {
        get
        {
            return GetComponent<CUSTOMIZATION>();
        }
    }
    #endregion

    /// <summary>
    /// A car starts with the saved graphics level; the settings panel passes the one being tried.
    /// </summary>
    void Start()
    {
        SetSettings(Settings.Graphics);
    }

    public void SetSettings(Settings.GraphicLevels level)
    {
        detailsMedium.ForEach(x => x.SetActive(level >= Settings.GraphicLevels.MEDIUM));
        detailsHigh.ForEach(x => x.SetActive(level == Settings.GraphicLevels.HIGH));
    }
}
