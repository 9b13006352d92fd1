/*
 * Loads asset bundles from the streaming assets folder, keeps them in one shared dictionary keyed
 * by bundle name, and hands out assets from them. When the Menu scene loads, the vinyl bundle and
 * then the car bundle are loaded one after the other. The second load starts from the first one's
 * finish callback, and when both are stored the core initialization runs. LoadGameResources chains
 * the arena and extension bundles the same way, but a caller has to start it. Asset lookups need
 * the bundle in the dictionary, so they only work after the matching load has finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JalleLix.Tools;
using JalleLix.Tools.Enum;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using Object = UnityEngine.Object;

public class ASSETBUNDLES : MonoBehaviour
{
    /// <summary>
    /// Empty enumeration type handed to the Enum attribute on the bundle key fields below.
    /// </summary>
    public class Files : Enumeration
    {
    }
	[SerializeField, Enum(typeof(Files))]
    private string bundleVinyls;
	[SerializeField, Enum(typeof(Files))]
    private string bundleExtentions;
	[SerializeField, Enum(typeof(Files))]
    private string bundleCars;
	[SerializeField, Enum(typeof(Files))]
    private string bundleArenas;


    /// <summary>
    /// Loaded bundles by key, created lazily by the Bundles property.
    /// </summary>
    private Dictionary<string, AssetBundle> _bundles;


    #region Singleton
    private static ASSETBUNDLES _main = null;
    public static ASSETBUNDLES main => _main;

    void Awake()
    {
        if (!_main)
        {
            _main = this;
            
        }
        else Destroy(gameObject);
    }

    void OnEnable()
    {
        SceneManager.sceneLoaded += OnLevelFinishedLoading;
    }

    void OnDisable()
    {
        SceneManager.sceneLoaded -= OnLevelFinishedLoading;
    }

    
	/// <summary>
	/// Only the scene named Menu starts loading; other scene names do nothing here.
	/// </summary>
	private void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
	{
		switch (scene.name)
		{
			case "Menu":
			{
				LoadMenuResources(OnBundlesLoaded);
				break;
			}
		}
	}
	#endregion

	#region Keys =========================================================================

	public static string KeyVinyls => main.bundleVinyls;
	public static string KeyExtentions => main.bundleExtentions;
	public static string KeyCars => main.bundleCars;
	public static string KeyArenas => main.bundleArenas;




	#endregion

	#region Main Methods =======================================================================
	private void LoadMenuResources(UnityAction FinishCall)
	{
        LoadBundleAsync(bundleVinyls, progress => {LoadingProgress(progress);}, () => {
            LoadBundleAsync(bundleCars, progress => { LoadingProgress(progress); }, FinishCall);
		});
	}

    public void LoadGameResources(UnityAction FinishCall)
    {
        LoadBundleAsync(bundleArenas, progress => { LoadingProgress(progress); }, () => {
            LoadBundleAsync(bundleExtentions, progress => { LoadingProgress(progress); }, FinishCall);
        });
    }

	/// <summary>
	/// In debug builds, logs every asset name of every stored bundle before initialization,
	/// including bundles loaded earlier.
	/// </summary>
	void OnBundlesLoaded()
	{

        if (Debug.isDebugBuild)
        {
            foreach (var bundle in Bundles)
            {
                bundle.Value.GetAllAssetNames().ToList().ForEach(x => Debug.Log(x));
            }
        }

        CORE.Initialization();
	}

	void LoadingProgress(float p)
	{
        // Progress runs from 0 to 1 and is logged as a whole percent, e.g. 0.456 logs 45.
        Debug.Log((int)(p*100));
	}
	#endregion

	#region Bundles ============================================================================
	/// <summary>
	/// Static access goes through the singleton instance, so Awake must have set main first.
	/// </summary>
	public static Dictionary<string, AssetBundle> Bundles
    {
        get
        {
            if (main._bundles == null)
                main._bundles = new Dictionary<string, AssetBundle>();

            return main._bundles;
        }
    }

    /// <summary>
    /// Removes the key even when the stored bundle is null; unloadAssets is passed to
    /// AssetBundle.Unload to decide whether assets already taken from the bundle are unloaded as
    /// well.
    /// </summary>
    public static void UnloadBundle(string bundleKey, bool unloadAssets)
    {
        if (Bundles.ContainsKey(bundleKey))
        {
            if (Bundles[bundleKey] != null)
                Bundles[bundleKey].Unload(unloadAssets);

            Bundles.Remove(bundleKey);
        }
    }

    /// <summary>
    /// Synchronous load that resolves the key as a file name under the streaming assets path; a key
    /// already present returns null with a warning instead of loading twice.
    /// </summary>
    public static AssetBundle LoadBundle(string bundleKey)
    {
        if (Bundles.ContainsKey(bundleKey))
        {
            Debug.LogWarning("AssetBundle " + bundleKey + (Bundles.ContainsKey(bundleKey) ? " has been already loaded." : " doesn't exist."));
            return null;
        }   

        var bundle = AssetBundle.LoadFromFile(Application.streamingAssetsPath + "/" + bundleKey);
        Bundles.Add(bundleKey, bundle);
        return bundle;
    }

    /// <summary>
    /// For a key already present it calls the finish callback at once, so chained loads still
    /// continue. Otherwise a coroutine on the singleton reports progress and stores the bundle when
    /// done.
    /// </summary>
    public static void LoadBundleAsync(string bundleKey, UnityAction<float> OnLoading, UnityAction OnFiniseh)
    {
        if (Bundles.ContainsKey(bundleKey))
        {
            Debug.LogWarning("AssetBundle " + bundleKey + (Bundles.ContainsKey(bundleKey) ? " has been already loaded." : " doesn't exist."));
            OnFiniseh.Invoke();
            return;
        }
        
        var bundle = AssetBundle.LoadFromFileAsync(Application.streamingAssetsPath + "/" + bundleKey);
        main.StartCoroutine(main.LoadBundleCoroutine(bundle, bundleKey, OnLoading, OnFiniseh));
    }

    /// <summary>
    /// Reports progress each frame while it is below 1, then waits on the request itself before
    /// reading the bundle. The finish callback runs after the add, so it can already look the
    /// bundle up.
    /// </summary>
    IEnumerator LoadBundleCoroutine(AssetBundleCreateRequest r, string bundleKey, UnityAction<float> OnLoading, UnityAction OnFiniseh)
    {              
        while (r.progress < 1.0f)
        {
            OnLoading.Invoke(r.progress);

            yield return null;
        }
        
        yield return r;
        
        Bundles.Add(bundleKey, r.assetBundle);
        OnFiniseh.Invoke();
    }
    #endregion

    #region GetData ============================================================================

    /// <summary>
    /// Scans every asset name and keeps the last one that contains the lowercased subPath, or
    /// returns an empty string when none matches. For example, car1 matches both assets/car1.prefab
    /// and assets/car10.prefab, and whichever is listed later wins.
    /// </summary>
    public static string GetFullPath(string bundleKey, string subPath)
    {
        string assetPath = string.Empty;
        foreach (string name in Bundles[bundleKey].GetAllAssetNames())
        {
            if (name.Contains(subPath.ToLower()))
            {
                assetPath = name;
            }
        }
        return assetPath;
    }


    /// <summary>
    /// Checks that the bundle is loaded, then resolves subPath to a full asset name through
    /// GetFullPath and loads that asset as T.
    /// </summary>
    public static T LoadAsset<T>(string bundleKey, string subPath) where T : Object
    {
        if (!Bundles.ContainsKey(bundleKey))
        {
            Debug.LogWarning("AssetBundle " + bundleKey + " doesn't loaded.");
            return null;
        }

        return Bundles[bundleKey].LoadAsset<T>(GetFullPath(bundleKey, subPath));
    }

    #endregion
}
