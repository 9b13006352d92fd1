/*
 * Persists music volume, SFX volume and the graphics level in PlayerPrefs. Read-only properties
 * serve playback, and Save methods handle writes. Each parameterless Save commits the matching
 * public Temp field, so a UI can stage a choice and save it later. AppSettings carries platform
 * identifiers set in the Inspector and reached through CORE.AppSettings.
 */
using UnityEngine;

public class Settings
{
    #region Const
    private const string keyMusic = "parameter_music";
    private const string keySFX = "parameter_sfx";
    private const string keyGraphics = "parameter_graphics";
    #endregion

    public enum GraphicLevels {LOW, MEDIUM, HIGH}

    #region Get set
    public static float Music
    {
        get
        {
            return ParameterMusic;
        }
    }
    public static float SFX
    {
        get
        {
            return ParameterSFX;
        }
    }
    public static GraphicLevels Graphics
    {
        get
        {
            return ParameterGraphics;
        }
    }
    #endregion

    #region Service
    public static void SaveMusic(float value)
    {
        ParameterMusic = value;
    }

	/// <summary>
	/// Staged value, written only when SaveMusic() is called.
	/// </summary>
	public static float TempMusic;
    public static void SaveMusic()
    {
        SaveMusic(TempMusic);
    }

    public static void SaveSFX(float value)
    {
        ParameterSFX = value;
    }

	/// <summary>
	/// Staged value, written only when SaveSFX() is called.
	/// </summary>
	public static float TempSFX;
    public static void SaveSFX()
    {
        SaveSFX(TempSFX);
    }

    public static void SaveGraphics(GraphicLevels value)
    {
        ParameterGraphics = value;
    }

	/// <summary>
	/// Staged level, written only when SaveGraphics() is called.
	/// </summary>
	public static GraphicLevels TempGraphics;
    public static void SaveGraphics()
    {
        SaveGraphics(TempGraphics);
    }

    //API setup
    [System.Serializable]
    public class AppSettings
    {
        [SerializeField]
        string appleID;
        [SerializeField]
        string androidBase64;

        public string AppleID
        {
            get
            {
                return this.appleID;
            }
        }

        public string AndroidBase64
        {
            get
            {
                return this.androidBase64;
            }
        }
    }
    #endregion

    #region Service parameters
    private static float ParameterMusic
    {
        get
        {
            // A missing key reads as 0, so volume is 0 until CORE.FirstStart writes the start
            // values.
            return PlayerPrefs.GetFloat(keyMusic);
        }
        set
        {
            PlayerPrefs.SetFloat(keyMusic, value);
        }
    }

    private static float ParameterSFX
    {
        get
        {
            return PlayerPrefs.GetFloat(keySFX);
        }
        set
        {
            PlayerPrefs.SetFloat(keySFX, value);
        }
    }

    private static GraphicLevels ParameterGraphics
    {
        get
        {
            // Stored as the enum's int. A missing key reads 0, which is LOW.
            return (GraphicLevels)PlayerPrefs.GetInt(keyGraphics);
        }
        set
        {
            PlayerPrefs.SetInt(keyGraphics, (int)value);
        }
    }
    #endregion
}
