/*
 * Sets up a car arena match, either offline against bots or online through Photon, and keeps the
 * lists of cars that other code reads. Offline, Start calls Init directly, which spawns the arena,
 * the bots and the player, then starts the match. Online, each client repeats a buffered ready RPC
 * until the master client sees every room member ready and broadcasts Init. After that, a chain of
 * RPCs runs: each client spawns its own car, then sends INITIATED, then CUSTOMIZED, then loaded,
 * with PlayersPool status checks before each step. StartMatch runs when all players are loaded.
 * Static events fire once and are then cleared.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.Events;
using Random = UnityEngine.Random;
using JalleLix.Tools;

public class GameInit : MonoBehaviour
{
	/// <summary>
	/// Invoked once by StartMatch and then set to null, so listeners must subscribe again for each
	/// match.
	/// </summary>
	public static UnityAction OnStart;
	public static UnityAction OnFinish;
	/// <summary>
	/// Invoked once by SyncCustomization, after the local car's saved customization is loaded and
	/// before it is applied, then cleared.
	/// </summary>
	public static UnityAction OnLoadedCarSettings;

	public Light dirLight;
	public List<Transform> startPositions;

	AudioSource MusicTrack;
	public bool isMusic;
	public float maxMusicsVolume;
	public float maxSoundsVolume;

	public AudioClip[] MusicList;

	public GameObject playerObject;
	public ArenaManager arenaManager;
	public Transform playerTransform;
	public Rigidbody playerRigid;
	public PlayerData playerData;
	public RCCCarControllerV2 playerController;

	/// <summary>
	/// Cars in the match, sorted by networkID after RefreshTargets; targetsRigidbody and
	/// targetsCarController are rebuilt from it.
	/// </summary>
	public List<GameObject> targets;
	public List<Rigidbody> targetsRigidbody;
	public List<RCCCarControllerV2> targetsCarController;

	[SerializeField]
	private PhotonView photonView;
	public List<Color> enemyColors;

	public static bool IsTargetsActivated;
	bool isStarted;
	/// <summary>
	/// Keyed by user ID, so a client that repeats its ready RPC every five seconds is still counted
	/// only once.
	/// </summary>
	Dictionary<string, bool> playersReadyStatus = new Dictionary<string, bool>();
	static GameInit _main = null;
	public static GameInit main { get { return _main; } }

	Coroutine checkCo;

	private void Awake()
	{
		if (!main)
		{
			_main = this;
		}
		else
		{
			// Removes only this component, not its GameObject, so the first instance stays the one
			// that main returns.
			Destroy(this);
		}
	}

	public int PlayersCount
	{
		get
		{
			// Offline, MaxPlayers is clamped to the spawn points, so MaxPlayers 8 with 6 start
			// positions gives 6; online, it is the current room population.
			return (!Game.IsOnline) ? Mathf.Clamp(Game.Settings.MaxPlayers, 0, startPositions.Count) : PhotonNetwork.room.PlayerCount;
		}
	}

	bool EnableNames
	{
		get
		{
			return Game.IsOnline;
		}
	}

	bool EnableArrows
	{
		get
		{
			return true;
		}
	}

	public static void SetActivateTargets(bool value)
	{
		if (!main)
			return;

		IsTargetsActivated = value;

		// if OFFLINE
		if (!Game.IsOnline || !value)
		{
			main.targetsRigidbody.ForEach(x => x.isKinematic = !value);
		}
		else // if ONLINE
		{
			main.playerRigid.isKinematic = !value;
		}
	}

	bool IsInited;
	bool isPlayerCreated;

	public int PlayersAlive
	{
		get
		{
			return targets.Count;
		}
	}

	void Start()
	{
		// If local
		if (Game.Settings.Server == ServerMode.OFFLAIN)
		{
			Init();
		}
		// If online
		else
		{
			StartGameInit();
		}
	}

	void StartGameInit()
	{
		if(checkCo != null)
			StopCoroutine(checkCo);

		// Any earlier loop is stopped first so that only one ready loop runs at a time.
		checkCo = StartCoroutine(CheckGameInitNumerator());
	}

	IEnumerator CheckGameInitNumerator()
	{
		// isStarted is set only on the master client; on other clients the loop ends when Init
		// stops checkCo.
		while (!isStarted)
		{
			CallReady();
			yield return new WaitForSecondsRealtime(5f);
		}
	}

	void CallReady()
	{
		if (isStarted)
			return;

		if(!Game.IsOnline)
		{
			if (checkCo != null)
				StopCoroutine(checkCo);

			CORE.LoadMenu(MESSAGE.DisconnectedDueNetworkError);
			return;
		}


		// AllBuffered also delivers this to clients that join later, so every client builds the
		// same ready table.
		photonView.RPC(nameof(PlayerReady), PhotonTargets.AllBuffered, PhotonNetwork.player.UserId);
	}

	public int PlayersReady
	{
		get
		{
			return playersReadyStatus.Where(x => x.Value).Count();
		}
	}

	[PunRPC]
	void PlayerReady(string userID)
	{
		playersReadyStatus[userID] = true;

		// Updates the loading screen on every client, including clients that are not the master.
		LOADING.SetPlayersLoaded(PlayersReady, PhotonNetwork.playerList.Length, PhotonNetwork.room.MaxPlayers);

		if (!PhotonNetwork.isMasterClient)
			return;

		// Only the master decides. A room with a single player is disconnected instead of started.
		if(PlayersReady >= PhotonNetwork.room.PlayerCount)
		{
			if (PhotonNetwork.room.PlayerCount > 1)
			{
				isStarted = true;
				photonView.RPC(nameof(Init), PhotonTargets.AllBuffered);
			}
			else
			{
				PhotonNetwork.Disconnect();
				Debug.LogWarning("Disconnecting...");
			}
		}
	}

	[PunRPC]
	void Init()
	{
		// Init can arrive more than once, through buffered RPCs or the offline path, so later
		// calls do nothing.
		if (IsInited)
			return;

		if (checkCo != null)
			StopCoroutine(checkCo);

		UI_GAME.main.Init();
		UI_GAME_SETTINGS.main.Init();
		UI_GAME_FINISH.main.Init();

		// Init Light
		dirLight.shadows = (VersionController.Platform == VersionController.Platforms.IOS) ? LightShadows.Hard : LightShadows.None;

		if (Game.Settings == null)
			Game.Set(GameMode.CLASSIC_OFFLAIN);

		if (Game.Settings.Server == ServerMode.OFFLAIN || !Game.IsOnline)
			ClassicOffline();
		else
			ClassicOnline();

		IsInited = true;
	}

	void ClassicOffline()
	{
		CreateArena(Game.Settings.ArenaID);

		// Generate unique enemies, non-repeating if PlayersCount < carList.Count
		var listCars = Common.RandomUniqueRange(PlayersCount - 1, CONTENT.CARS.Count);
		for (int i = 0; i < listCars.Count; i++)
		{
			CreateBot(CONTENT.CARS.ElementAt(listCars[i]).Key, i);
		}

		CreatePlayer(CARS.SelectedID, PlayersCount - 1);
		StartMatch();
	}

	void ClassicOnline()
	{
		CreateArena(Game.Settings.ArenaID);
		// Online, the spawn slot comes from the pool ID of the local Photon player and not from
		// PlayersCount.
		CreatePlayer(CARS.SelectedID, PlayersPool.GetID(PhotonNetwork.player.ID));
	}

	void CreateArena(string id)
	{
		GameObject arenaObj = Instantiate(ASSETBUNDLES.LoadAsset<GameObject>(ASSETBUNDLES.KeyArenas, id));
		arenaManager = arenaObj.GetComponent<ArenaManager>();
		// Every later spawn indexes into this list, so the arena must be created before any car.
		startPositions = arenaManager.positions;
	}

	/// <summary>
	/// When isRestart is true, a new PlayerData takes the pool slot posID, and the player and
	/// vehicle records are copied from data so that lives and customization carry over.
	/// </summary>
	public void CreateBot(int vehicleID, int posID, bool isRestart = false, PlayerData data = null)
	{
		GameObject botObject = Instantiate(
			 ASSETBUNDLES.LoadAsset<GameObject>(ASSETBUNDLES.KeyCars, CONTENT.CARS[vehicleID]),
			 startPositions[posID].position,
			 startPositions[posID].rotation);

		RCCCarControllerV2 targetController = botObject.GetComponent<RCCCarControllerV2>();

		targetController.playerData = targetController.GetComponent<PlayerInfo>().data;

		if (!isRestart)
		{
			targetController.playerData.player.name = "BOT";
			targetController.playerData.player.networkID = posID;
			targetController.playerData.player.Lives = Game.Settings.Lives;
			PlayersPool.Add(targetController.playerData);
		}
		else
		{
			PlayersPool.Players[posID] = targetController.playerData;
			PlayersPool.Players[posID].player = data.player;
			PlayersPool.Players[posID].vehicle = data.vehicle;
		}

		// Colors cycle through enemyColors by listID; listID 5 with 4 colors gives index 1.
		targetController.playerData.player.Color = enemyColors[targetController.playerData.player.listID % enemyColors.Count];

		Radar.main.CreateTarget(targetController.playerData.player, botObject.transform, false);
		targetController.isNames = EnableNames;
		targetController.isArrows = EnableArrows;
		targets.Add(botObject);

		CUSTOMIZATION cus = targetController.GetComponent<CUSTOMIZATION>();
		// Bots get random customization, while the offline player loads the saved one in
		// SpawnOnNetwork.
		cus.LoadRandom();
		cus.Apply();
	}

	public void CreatePlayer(int vehicleID, int posID)
	{
		if (Game.IsOnline)
			photonView.RPC(nameof(SpawnOnNetwork), PhotonTargets.AllBuffered, vehicleID, posID, PhotonNetwork.AllocateViewID());
		else
			SpawnOnNetwork(vehicleID, posID);
	}

	[PunRPC]
	void SpawnOnNetwork(int vehicleID, int posID, int viewID = 0)
	{
		// Silently skips spawning if the slot is out of range or the vehicle ID is not in
		// CONTENT.CARS.
		if (posID < 0 || posID >= startPositions.Count || !CONTENT.CARS.Any(x => x.Key == vehicleID))
			return;

		// Create instance from assets
		playerObject = Instantiate(
			 ASSETBUNDLES.LoadAsset<GameObject>(ASSETBUNDLES.KeyCars, CONTENT.CARS[vehicleID]),
			 startPositions[posID].position,
			 startPositions[posID].rotation);

		if(Game.IsOnline)
		{
			PhotonView view = playerObject.GetComponent<PhotonView>();
			// The PhotonView ID is assigned before isMine is checked, so ownership follows the ID
			// the spawning client allocated.
			view.viewID = viewID;
			
			// If local player
			if (view.isMine)
			{
				SetPlayer(posID);
			}
			// Remote player
			else
			{
				CreateClient(playerObject.GetComponent<RCCCarControllerV2>(), view.owner);
			}
		}
		else
		{
			CUSTOMIZATION cus = playerObject.GetComponent<CUSTOMIZATION>();
			cus.Load();
			cus.Apply();
			SetPlayer(posID);
		}
	}

	/// <summary>
	/// The first call registers the local player in PlayersPool and keeps its records in
	/// playerData; later calls, after a restart, put the new car's data in slot posID and restore
	/// the kept records.
	/// </summary>
	public void SetPlayer(int posID)
	{
		playerTransform = playerObject.transform;
		playerRigid = playerObject.GetComponent<Rigidbody>();
		playerController = playerObject.GetComponent<RCCCarControllerV2>();

		playerController.playerData = playerObject.GetComponent<PlayerInfo>().data;

		if (!isPlayerCreated)
		{
			playerController.playerData.player.name = (Game.IsOnline)? PhotonNetwork.player.NickName : Statistics.NickNameGet();
			playerController.playerData.player.networkID = (Game.IsOnline)? PhotonNetwork.player.ID : PlayersCount - 1;
			playerController.playerData.player.Lives = Game.Settings.Lives;
			PlayersPool.Add(playerController.playerData);
			playerData.player = playerController.playerData.player;
			playerData.vehicle = playerController.playerData.vehicle;
			isPlayerCreated = true;
		}
		else
		{
			PlayersPool.Players[posID] = playerController.playerData;
			PlayersPool.Players[posID].player = playerData.player;
			PlayersPool.Players[posID].vehicle = playerData.vehicle;
		}

		// Add player to radar
		Radar.main.CreateTarget(playerController.playerData.player, playerTransform, true);

		// Name labels and arrows are turned off for the local car and shown only on other cars.
		playerController.isNames = false;
		playerController.isArrows = false;
		playerController.DerbyMode = false;

		// Dashboard
		playerController.enableBar = true;
		playerController.restartDashBoard = true;
		// The camera is refreshed so it follows the newly spawned playerObject.
		RCCCarCamera.instance.RefreshCamera();

		targets.Add(playerObject);
	}

	public void CreateClient(RCCCarControllerV2 targetController, PhotonPlayer player)
	{
		int id = PlayersPool.GetID(player.ID);
		targets.Add(targetController.gameObject);

		targetController.DerbyMode = false;
		targetController.isNames = EnableNames;
		targetController.isArrows = EnableArrows;
		targetController.playerData = targetController.GetComponent<PlayerInfo>().data;

		// A player not yet in the pool is new. A known player is being respawned, so its stored
		// records are moved onto the new car.
		if (!PlayersPool.IsPlayerExist(player.ID))
		{
			targetController.playerData.player.name = player.NickName;
			targetController.playerData.player.networkID = player.ID;
			targetController.playerData.player.Lives = Game.Settings.Lives;
			PlayersPool.Add(targetController.playerData);

			// Once the pool holds as many entries as the room's player list, this client reports
			// itself initiated to the master.
			if (PlayersPool.Players.Count == PhotonNetwork.playerList.Length)
				Initiated();
		}
		else
		{
			targetController.playerData.player = PlayersPool.Players[id].player;
			targetController.playerData.vehicle = PlayersPool.Players[id].vehicle;
			PlayersPool.Players[id] = targetController.playerData;

			RefreshTargets();
		}

		targetController.playerData.player.Color = enemyColors[targetController.playerData.player.listID % enemyColors.Count];

		Radar.main.CreateTarget(targetController.playerData.player, targetController.transform, false);
	}

	public void RestartBot(Transform t, int id, PlayerData data)
	{
		print("Restart bot");
		Radar.main.DestroyTarget(t);
		CreateBot(data.vehicle.id, id, true, data);
		RefreshTargets();
		// The old car is destroyed only after the replacement exists and the lists are refreshed.
		Destroy(t.gameObject);
	}

	public void RestartPlayer(Transform t, int id, PlayerData data)
	{
		print("Restart player");
		Radar.main.DestroyTarget(t);
		// Online, this goes through the buffered spawn RPC, so the new car appears on every
		// client.
		CreatePlayer(data.vehicle.id, id);
		RCCCarCamera.instance.RefreshCamera();
		RefreshTargets();
		Destroy(t.gameObject);
	}

	public void RestartClient(Transform t)
	{
		Radar.main.DestroyTarget(t);
		Destroy(t.gameObject);
	}

	public void Initiated()
	{
		// Sends the local pool index to the master; the overload with an int parameter below
		// handles it.
		photonView.RPC(nameof(Initiated), PhotonTargets.MasterClient, playerData.player.listID);
	}

	[PunRPC]
	void Initiated(int id)
	{
		// Runs on the master. Indexes outside the pool are ignored.
		if (!IsPlayerIndex(id))
			return;

		PlayersPool.Players[id].player.Status = SyncStatus.INITIATED;

		// When every player is INITIATED, all clients are told to load and share their
		// customization.
		if (PlayersPool.IsAllLoaded(SyncStatus.INITIATED))
			photonView.RPC(nameof(SyncCustomization), PhotonTargets.AllBuffered);
	}

	[PunRPC]
	void SyncCustomization()
	{
		playerController.Customization.Load();

		if (OnLoadedCarSettings != null)
		{
			OnLoadedCarSettings.Invoke();
			OnLoadedCarSettings = null;
		}

		playerController.Customization.Apply();

		var settings = playerController.Customization.settings;

		// Colors are sent as RGBA hex strings without '#', because GetHtmlFromColor builds them
		// with ColorUtility.ToHtmlStringRGBA.
		photonView.RPC(nameof(SyncVinyl), PhotonTargets.AllBuffered,
			playerData.player.listID,
			GetHtmlFromColor(settings.bodyColor),
			(int)settings.hoodStyle,
			GetHtmlFromColor(settings.hoodColor),
			settings.vinyl,
			GetHtmlFromColor(settings.vinylColor),
			GetHtmlFromColor(settings.windowColor),
			settings.windowToning,
			settings.rims,
			GetHtmlFromColor(settings.rimsColor),
			GetHtmlFromColor(settings.caliperColor),
			settings.shadowColorHue,
			settings.shadowBrightness
			);
	}

	[PunRPC]
	void SyncVinyl(int id, string bodyColor, int hoodStyle,  string hoodColor, int vinyl, 
		string vinylColor,string windowColor,float windowToning, int rims,
		string rimsColor, string caliperColor, float shadowColorHue, float shadowBrightness)
	{
		// Runs on every client for each player's broadcast and writes that player's customization
		// into the shared pool entry.
		if (!IsPlayerIndex(id))
			return;

		PlayersPool.Players[id].vehicle.bodyColor = this.GetColorFromHtml(bodyColor);
		PlayersPool.Players[id].vehicle.hoodStyle = (CAR_PARTS_STYLE)hoodStyle;
		PlayersPool.Players[id].vehicle.hoodColor = this.GetColorFromHtml(hoodColor);
		PlayersPool.Players[id].vehicle.vinyl = vinyl;
		PlayersPool.Players[id].vehicle.vinylColor = this.GetColorFromHtml(vinylColor);
		PlayersPool.Players[id].vehicle.windowColor = this.GetColorFromHtml(windowColor);
		PlayersPool.Players[id].vehicle.windowToning = windowToning;
		PlayersPool.Players[id].vehicle.rims = rims;
		PlayersPool.Players[id].vehicle.rimsColor = this.GetColorFromHtml(rimsColor);
		PlayersPool.Players[id].vehicle.caliperColor = this.GetColorFromHtml(caliperColor);
		PlayersPool.Players[id].vehicle.shadowColorHue = shadowColorHue;
		PlayersPool.Players[id].vehicle.shadowBrightness = shadowBrightness;
		PlayersPool.Players[id].player.Status = SyncStatus.CUSTOMIZED;

		if (PlayersPool.IsAllLoaded(SyncStatus.CUSTOMIZED))
			photonView.RPC(nameof(Loaded), PhotonTargets.MasterClient, playerData.player.listID);
	}

	private Color GetColorFromHtml(string HTMLColor)
	{
		Color c = new Color();
		// The '#' is added back because ToHtmlStringRGBA leaves it out.
		ColorUtility.TryParseHtmlString("#" + HTMLColor, out c);
		return c;
	}

	private string GetHtmlFromColor(Color color)
	{
		return ColorUtility.ToHtmlStringRGBA(color);
	}

	private bool IsPlayerIndex(int id)
	{
		return id >= 0 && id < PlayersPool.Players.Count;
	}

	[PunRPC]
	void Loaded(int id)
	{
		if (!IsPlayerIndex(id))
			return;

		// Runs on the master; the match starts on all clients once every pool entry is loaded.
		PlayersPool.Players[id].player.IsLoaded = true;

		if (PlayersPool.IsAllLoaded())
			photonView.RPC(nameof(StartMatch), PhotonTargets.AllBuffered);
	}

	[PunRPC]
	void StartMatch()
	{
		// Skip status for offline enemy cars
		foreach (var p in PlayersPool.Players)
			p.player.IsLoaded = true;

		RefreshTargets();

		// All cars start frozen and kinematic; SetActivateTargets(true) must be called elsewhere
		// to release them.
		SetActivateTargets(false);

		SetSoundSettings();

		if (Game.IsOnline)
		{
			targetsCarController.ForEach(x =>
			{
				// Online cars apply customization again, now that the pool holds every player's
				// synced settings.
				x.Customization.Apply();
			});
		}

		// The callback resets the loaded-players counter to zero after the loading screen hides.
		LOADING.Hide(() => { LOADING.SetPlayersLoaded(0, 0, 0); }, 0f);

		if (OnStart != null)
		{
			OnStart.Invoke();
			OnStart = null;
		}

		UI_GAME.main.StartMatch();
	}

	public void RefreshTargets()
	{
		// Keeps only objects tagged "Player", sorted by networkID, and the other two lists are
		// derived from this order.
		targets = GetTargets("Player");
		targetsRigidbody = GetRigidbody(targets);
		targetsCarController = GetCarController(targets);
	}

	public GameObject GetRandomTarget(GameObject excludedPlayer)
	{
		List<GameObject> tmp = new List<GameObject>();
		tmp.AddRange(targets);
		// Only the first occurrence is removed; the pick is uniform over the rest because the
		// integer Random.Range excludes its upper bound.
		tmp.Remove(excludedPlayer);

		return tmp[Random.Range(0, tmp.Count)];

	}

	public List<GameObject> GetTargets(string tag = null)
	{
		List<GameObject> tmp = new List<GameObject>();

		foreach (var target in targets)
		{
			// A null tag keeps every target.
			if (tag == null || target.tag == tag)
				tmp.Add(target);
		}

		// Sort list by networkID
		tmp = tmp.OrderBy(p => p.GetComponent<PlayerInfo>().data.player.networkID).ToList();

		return tmp;
	}

	public List<Rigidbody> GetRigidbody(List<GameObject> targets)
	{
		List<Rigidbody> tmp = new List<Rigidbody>();

		foreach (var target in targets)
		{
			if (target.GetComponent<Rigidbody>() != null)
				tmp.Add(target.GetComponent<Rigidbody>());
		}

		return tmp;
	}

	public List<RCCCarControllerV2> GetCarController(List<GameObject> targets)
	{
		List<RCCCarControllerV2> tmp = new List<RCCCarControllerV2>();

		foreach (var target in targets)
		{
			if (target.GetComponent<RCCCarControllerV2>() != null)
				tmp.Add(target.GetComponent<RCCCarControllerV2>());
		}

		return tmp;
	}

	public AudioSource CreateMusicTrack(string audioName, float volume, AudioClip audioClip, bool loop, bool playNow, bool destroyAfterFinished)
	{
		GameObject audioObject = new GameObject(audioName);
		audioObject.transform.position = transform.position;
		audioObject.transform.rotation = transform.rotation;
		audioObject.transform.parent = transform;

		AudioSource audioSource = audioObject.AddComponent<AudioSource>();
		audioSource.volume = volume;
		audioSource.clip = audioClip;
		audioSource.loop = loop;

		// A spatialBlend of 1 makes the source fully 3D; it sits at this object's position as its
		// child.
		audioSource.spatialBlend = 1;

		if (playNow)
			audioSource.Play();

		if (destroyAfterFinished)
			Destroy(audioObject, audioClip.length);

		return audioSource;
	}

	private void SetSoundSettings()
	{
		if (isMusic)
		{
			// One random clip is played once, without looping, and the object is removed when the
			// clip ends.
			MusicTrack = CreateMusicTrack("Music Track", maxMusicsVolume, MusicList[Random.Range(0, MusicList.Length)], false, true, true);
		}

		foreach (RCCCarControllerV2 t in targetsCarController)
		{
			t.maxSoundVolume = maxSoundsVolume;

			// Each car's skid and engine sound minDistance is set to the same maxSoundsVolume
			// value.
			if (t.skidSound)
				t.skidSound.minDistance = maxSoundsVolume;

			if (t.engineSound)
				t.engineSound.minDistance = maxSoundsVolume;
		}
	}
}
