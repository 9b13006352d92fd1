// Stand-in for PlayerPrefsX (the PlayerPrefs extension script): colours kept through UnityEngine.PlayerPrefs.
using System.Globalization;
using UnityEngine;

public static class PlayerPrefsX
{
    /// <summary>
    /// Saved as the text "r;g;b;a".
    /// </summary>
    public static void SetColor(string key, Color color)
    {
        PlayerPrefs.SetString(key, string.Join(";",
            color.r.ToString("R", CultureInfo.InvariantCulture),
            color.g.ToString("R", CultureInfo.InvariantCulture),
            color.b.ToString("R", CultureInfo.InvariantCulture),
            color.a.ToString("R", CultureInfo.InvariantCulture)));
    }

    /// <summary>
    /// The saved colour; clear black (0, 0, 0, 0) when none was saved.
    /// </summary>
    public static Color GetColor(string key)
    {
        string[] parts = PlayerPrefs.GetString(key, "").Split(';');
        if (parts.Length != 4)
            return new Color(0f, 0f, 0f, 0f);
        float[] c = new float[4];
        for (int i = 0; i < 4; i++)
            float.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out c[i]);
        return new Color(c[0], c[1], c[2], c[3]);
    }
}
