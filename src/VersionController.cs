using UnityEngine;

/// <summary>
/// Which store build this is, for the settings that differ between platforms.
/// </summary>
public class VersionController
{
    public enum Platforms
    {
        ANDROID, IOS, OTHER
    }

    /// <summary>
    /// Any player other than Android and iOS, the editor too, counts as OTHER.
    /// </summary>
    public static Platforms Platform
    {
        get
        {
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    return Platforms.ANDROID;

                case RuntimePlatform.IPhonePlayer:
                    return Platforms.IOS;

                default:
                    return Platforms.OTHER;
            }
        }
    }
}
