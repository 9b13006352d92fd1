/*
 * Shows an interstitial ad on a repeating timer that is set per scene. On start and on each scene
 * load, AutoReLoad cancels any pending timer and starts one for the first configured entry whose
 * scene is the active one. When the delay ends, the ad is shown only if that scene is still
 * active, an interstitial exists and UI_MENU.IsPlaying is false; then the timer is armed again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using JalleLix.GoogleFirebase.Admob;
using JalleLix.Tools;
using RotaryHeart.Lib.SerializableDictionary;
using UnityEngine;
using UnityEngine.SceneManagement;


public class InterstitialReload : MonoBehaviour
{
    public class Scenes : JalleLix.Tools.Enum.Enumeration
    {
        /// <summary>
        /// Scene choices for the inspector attribute come from AutoLoadAd.ScenesList.
        /// </summary>
        public static string[] items = AutoLoadAd.ScenesList.ToArray();
    }
    [Serializable]
    public class Reload
    {
        [JalleLix.Tools.Enum(typeof(Scenes))]
        public string scene;
        /// <summary>
        /// Delay in seconds; WaitForSecondsRealtime ignores Time.timeScale.
        /// </summary>
        public float time;
    }
    [Serializable]
    public class DictionaryReload : RotaryHeart.Lib.SerializableDictionary.SerializableDictionaryBase<int, Reload>{}

    /// <summary>
    /// Keys play no part in lookup; iteration order alone picks which matching entry wins.
    /// </summary>
    [SerializeField] DictionaryReload content;
    Coroutine reloadCo;
    private void OnEnable()
    {
        SceneManager.sceneLoaded += OnLevelFinishedLoading;
    }
    private void OnDisable()
    {
        SceneManager.sceneLoaded -= OnLevelFinishedLoading;
    }
    void Start()
    {
        AutoReLoad();
    }
    void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
    {
        AutoReLoad();
    }
    void AutoReLoad()
    {
        // Cancelling the pending timer restarts the count on every scene load. One timer runs: the
        // first entry for the active scene.
        if (reloadCo != null)
        {
            StopCoroutine(reloadCo);
        }
        foreach (var data in content)
        {
            if (data.Value.scene == SceneManager.GetActiveScene().name)
            {
                reloadCo = StartCoroutine(ReloadNumerator(data.Value));
                break;
            }
        }
    }
    IEnumerator ReloadNumerator(Reload value)
    {
        yield return new WaitForSecondsRealtime(value.time);
        if (value.scene == SceneManager.GetActiveScene().name && AdmobAd.interstitial != null && !UI_MENU.IsPlaying)
        {
            AdmobAd.interstitial.Show();
        }
        // Rearming makes the ad repeat every time seconds for as long as the scene stays active.
        AutoReLoad();
    }
}
