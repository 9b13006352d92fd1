using System.Collections;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The loading screen, living in the Launcher for the whole run. Scene loads and other long work
/// run behind it: Show covers the screen, then runs the work after the delay.
/// </summary>
public class LOADING : MonoBehaviour
{
    [SerializeField]
    private UIWindow window;
    [SerializeField]
    private LoadingPlayers loadingPlayers;      //Players loaded into an online match

    #region Singleton
    private static LOADING _main = null;
    public static LOADING main => _main;

    void Awake()
    {
        if (!_main)
        {
            _main = this;
        }
        else Destroy(this);
    }
    #endregion

    /// <summary>
    /// The delay runs in real time, so a paused game (time scale 0) still leaves through here.
    /// </summary>
    public static void Show(UnityAction action, float delay)
    {
        main.window.Show();
        main.StartCoroutine(main.ActionNumerator(action, delay));
    }

    public static void Hide(UnityAction action, float delay)
    {
        main.window.Hide();
        main.StartCoroutine(main.ActionNumerator(action, delay));
    }

    public static void Hide(bool instant)
    {
        main.window.Hide(instant);
    }

    public static void SetPlayersLoaded(int ready, int roomMax, int modeMax)
    {
        main.loadingPlayers.SetPlayersLoaded(ready, roomMax, modeMax);
    }

    IEnumerator ActionNumerator(UnityAction action, float delay)
    {
        // Even a delay of 0 waits for the next frame, so the screen is up before the work starts.
        yield return new WaitForSecondsRealtime(delay);

        action();
    }
}
