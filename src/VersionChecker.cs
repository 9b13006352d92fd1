/*
 * Compares the app's version with a version string downloaded once at start, and calls
 * MESSAGE.NewVersionAvailable when the remote one is higher. The URL depends on the platform. The
 * check runs only while CORE.InMenu is true. A failed request does nothing.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;

public class VersionChecker : MonoBehaviour
{
    [SerializeField] private string urlGooglePlayLiveVersion = string.Empty;
    [SerializeField] private string urlAppStoreLiveVersion = string.Empty;
    [SerializeField] private string urlOtherPlatformsLiveVersion = string.Empty;

    private Coroutine corotineCheckVersion;


    private const int timeout = 2;
    static VersionChecker _main = null;

    public static VersionChecker main { get => _main; }

    /// <summary>
    /// Keeps the first instance as _main, and a later one destroys only its own component.
    /// </summary>
    void Awake()
    {
        if (!_main)
        {
            _main = this;
        }
        else
        {
            Destroy(this);
        }
    }

    void Start()
    {
        CheckVersion();
    }

    void CheckVersion()
    {
        if (!CORE.InMenu)
            return;
        if (corotineCheckVersion != null)
        {
            StopCoroutine(corotineCheckVersion);
            return;
        }
        StartCoroutine(DownloadPage(new UnityEngine.Events.UnityAction<string>((x) =>
        {
            Debug.Log(x );
            Debug.Log(new System.Version(x) + "\n" + new System.Version(Application.version)); 
            // System.Version compares each number part, so "1.2.10" is higher than "1.2.9". Text
            // that is not a dotted version makes the constructor throw inside this callback.
            if (new System.Version(x) > new System.Version(Application.version))
            {
                MESSAGE.NewVersionAvailable();
            }
        })));
    }

    string GetUrl()
    {
        // Android and iPhone each have their own field, and every other platform shares the third.
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                return urlGooglePlayLiveVersion;

            case RuntimePlatform.IPhonePlayer:
                return urlAppStoreLiveVersion;

            default:
                return urlOtherPlatformsLiveVersion;
        }
    }


    IEnumerator DownloadPage(UnityEngine.Events.UnityAction<string> call)
    {
        using (UnityWebRequest www = UnityWebRequest.Get(GetUrl()))
        {
            yield return www.Send();
            // The callback runs only when the request reports no error, so an unreachable page
            // shows no message.
            if (string.IsNullOrEmpty(www.error))
            {
                call.Invoke(www.downloadHandler.text);
            }
        }
    }
}
