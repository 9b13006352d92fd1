/// <summary>
/// Switches for trying the online flow without playing a match: each cuts the connection at a
/// point where a match would begin, which sends the player back to the menu.
/// </summary>
public class DelegatesMenu
{
    /// <summary>
    /// The Game scene, once loaded, disconnects from Photon instead of running its start.
    /// </summary>
    public static bool fakeStartGame;

    /// <summary>
    /// The host's start of the match disconnects from Photon instead of loading the Game scene.
    /// </summary>
    public static bool fakeStartMenu;
}
