namespace JalleLix.GoogleFirebase.Admob
{
    using System.Collections.Generic;

    /// <summary>
    /// The scenes an advert can be shown in on its own, by name as the scenes are loaded. They are
    /// the choices of InterstitialReload's scene field.
    /// </summary>
    public static class AutoLoadAd
    {
        public static readonly List<string> ScenesList = new List<string>() { "Launcher", "Menu", "Game" };
    }
}
