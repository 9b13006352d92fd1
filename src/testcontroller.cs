using UnityEngine;
using UnityEngine.SceneManagement;

public class testcontroller : MonoBehaviour 
{
	public static testcontroller instance = null;
	private int count = 0;

	void Awake() {
		if(instance == null) {
			instance = this;
			// Only the first instance survives scene loads, so the sceneLoaded handler is
			// registered once from this object.
			DontDestroyOnLoad(this.gameObject);
		}else {
			// A duplicate from a reloaded scene is destroyed and returns early, so it never logs
			// AWAKE.
			Destroy(this.gameObject);
			return;
		}
		Log ("AWAKE-" + gameObject.GetInstanceID ());
	}
	
	void OnEnable()
	{
		Log ("OnEnable-" + gameObject.GetInstanceID());
		//Hear we subscribe on level loading event, to perform some actions
		SceneManager.sceneLoaded += OnLevelFinishedLoading;
	}
	
	//And we do not forget to unsubscribe
	void OnDisable()
	{
		Log ("OnDisable-" + gameObject.GetInstanceID());
		SceneManager.sceneLoaded -= OnLevelFinishedLoading;
	}

	/// <summary>
	/// Static, so the first-run flag spans all instances; every call after the first logs CHECKED.
	/// </summary>
	private static bool IsInited = false;
	void Start() 
	{
		RunMethodOnlyOncePerScene();
	}

	void Log(string text)
	{
		Debug.LogWarning(text);
	}

	void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
	{
		Log("OnLevelLoading-" + gameObject.GetInstanceID());
		RunMethodOnlyOncePerScene();
	}

	void RunMethodOnlyOncePerScene()
	{
		if(IsInited == false) {
			IsInited = true;
		}else {
			// Post-increment logs the old value: 0 on the first repeat, then 1.
			Log("CHECKED-------" + count ++);
		}
	}

	// Update is called once per frame
	void Update () 
	{
	}
}
