/*
 * Runs the main menu. Init spawns one car per entry in the content list under carPos, plus a "new
 * car" placeholder. The player steps left and right through the cars, with the placeholder filling
 * the slot past either end, and the menu shows each car's lock state, price and level requirement.
 * It also handles buying, opens the mode panel, and starts or stops matchmaking along with a
 * loading timer. The static accessors all read the singleton set in Awake, and CarCustomization,
 * CarManager and CarInfo only work after Init has filled carManager and carsInfo.
 */
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

using CoreLibrary;

using TMPro;

public class UI_MENU : MonoBehaviour {
	public List<GameObject> cars;
	public List<InfoVehicle> carsInfo;

	private CarManager carManager;
	private List<CarManager> carManagers = new List<CarManager>();
	/// <summary>
	/// Reads through main without a null check, so it assumes Awake has already run.
	/// </summary>
	public static List<CarManager> CarManagers { get { return main.carManagers; } }

	public TextMeshProUGUI txtCoins;
	public TextMeshProUGUI txtCash;
	public UIUnitFrame_Bar barExp;
	public TextMeshProUGUI txtLevel;
	public Button btnMarket;
	public Button btnSettings;
	public Button btnPlay;
	public Button btnRight, btnLeft;

	public Button btnCustomization;
	public Button btnAddMyCar, btnAddMyCarInfo;
	public Button btnProfile;

	public GameObject currencyCOINS, currencyCASH;
	[SerializeField]
	private TextMeshProUGUI txtPriceCash;
	[SerializeField]
	private TextMeshProUGUI txtPriceCoins;
	public Button btnBuy;
	public TextMeshProUGUI txtBuy;
	public CanvasGroup canvasGroupBuy;
	public Transform carPos;
	public UIGroup pnlMenuMain;
	public UIWindow pnlMenuPlay;
	[SerializeField]
	private UIGroup pnlMenuTop;
	public UIWindow pnlSettings;
	[SerializeField]
	private UIGroup pnlNewCar;
	[SerializeField]
	private UIGroup pnlLocked;

	public GameObject NewCarPrefab;

	public GameObject pnlAddMyCarInfo;

	GameObject goNewCar;
	public bool isNewCar;

	/// <summary>
	/// Index into both cars and carsInfo, which Init fills in the same order so one index fits
	/// both. While the placeholder slot is shown it keeps the last real car's index.
	/// </summary>
	private static int _CarArrayID = 0;
	public static int CarArrayID { get { return _CarArrayID; } }

	public static int CarID { get { return main.carsInfo[_CarArrayID].id; } }

	public static CUSTOMIZATION CarCustomization { get { return main.carManager.Customization; } }
	public static CarManager CarManager { get { return main.carManager; } }

	public Image imgAvatar;

	public Canvas canvasMain;

	[SerializeField]
	private UIWindow pnlModes;
	[SerializeField]
	private Button btnModesBack;
	[SerializeField]
	private Button btnModesClassic;
	[SerializeField]
	private Button btnModesAI;
	[SerializeField]
	private Button btnModesDeathmatch;
	[SerializeField]
	private Button btnModesSurvive;
	[SerializeField]
	private Button btnModesPrivate;

	public enum CarSelectDirection { LEFT, RIGHT }

	public static InfoVehicle CarInfo { get { return main.carsInfo[_CarArrayID]; } }

	private static UI_MENU _main;
	public static UI_MENU main { get {
			return _main;
		}
	}
	/// <summary>
	/// A second instance destroys only this component, not its GameObject, so the first instance
	/// stays the one that main returns.
	/// </summary>
	private void Awake() {
		if(!_main) _main = this;
		else Destroy(this);
	}

	[SerializeField]
	private CameraView startModeView;
	[SerializeField]
	private Animator animatorPanelModes;
	[SerializeField]
	private Animator animatorTriangle;
	[SerializeField]
	private Animator animatorCircle;
	[SerializeField]
	private UIGroup groupCircle;
	[SerializeField]
	private UIGroup bgPlay;
	private bool isPlaying = false;

	public enum CarSelectType {LOCKED, UNLOCKED, NEWCAR}
	private CarSelectType carSelectType;

	[SerializeField]
	private Animator animatorPlayBorder;
	[SerializeField]
	private GameObject pnlBtnCustomization;
	[SerializeField]
	private Animator animatorLevelRestricted;

	[SerializeField]
	private RewardButton btnReward;

	[SerializeField]
	private LoadingPlayers loadingPlayers;

	[SerializeField]
	private TextMeshProUGUI textTimeLoading;
	Coroutine corotineTimeLoading;
	int loadingDuration;

    public void Init()
    {
        btnMarket.onClick.AddListener(Market);
        btnSettings.onClick.AddListener(Settings);
        btnPlay.onClick.AddListener(Play);
        btnRight.onClick.AddListener(() => SelectDirection(CarSelectDirection.RIGHT));
		btnLeft.onClick.AddListener(() => SelectDirection(CarSelectDirection.LEFT));
		btnBuy.onClick.AddListener(() => Buy());
		btnCustomization.onClick.AddListener(Customization);
		btnAddMyCar.onClick.AddListener(AddMyCar);
		btnAddMyCarInfo.onClick.AddListener(AddMyCarInfo);

		btnProfile.onClick.AddListener(UI_PROFILE.main.Open);

		// Modes
		btnModesBack.onClick.AddListener(ModesHide);
		btnModesClassic.onClick.AddListener(ModeClassic);
		btnModesAI.onClick.AddListener(ModeAI);
		btnModesDeathmatch.onClick.AddListener(ModeDeathmatch);
		btnModesSurvive.onClick.AddListener(ModeSurvive);
		btnModesPrivate.onClick.AddListener(ModePrivate);

		// For each content entry this adds to cars and carsInfo in the same order. carManager is
		// reassigned on every pass so that CarCustomization loads and applies that car's saved
		// look. After the loop it still points at the last car until Select runs.
		foreach (KeyValuePair<int, string> car in CONTENT.CARS)
		{
			//prefabs de carros
			GameObject auxcar = Instantiate(ASSETBUNDLES.LoadAsset<GameObject>(ASSETBUNDLES.KeyCars, car.Value), carPos.transform.position, carPos.transform.rotation);
			carsInfo.Add(auxcar.GetComponent<PlayerInfo>().data.vehicle);

			auxcar.transform.SetParent(carPos);

			Rigidbody rigidbodyCar = auxcar.GetComponent<Rigidbody>();
			// Both the X and the Z freeze are kept.
			rigidbodyCar.constraints = RigidbodyConstraints.FreezePositionX;
			rigidbodyCar.constraints |= RigidbodyConstraints.FreezePositionZ;

			cars.Add(auxcar);
			auxcar.SetActive(false);

			carManager = auxcar.GetComponent<CarManager>();
			carManagers.Add(carManager);

			CarCustomization.Load();
			CarCustomization.Apply();
		}

		// The placeholder uses the prefab's own position but carPos's rotation.
		goNewCar = Instantiate(NewCarPrefab, NewCarPrefab.transform.position, carPos.transform.rotation);
		goNewCar.transform.SetParent(carPos);
		goNewCar.SetActive(false);


		// Turns the saved selected id into a list position before Select shows that car.
		Select(carsInfo.IndexOf(carsInfo.Find(x => x.id == CARS.SelectedID)));

		StartCoroutine(StartVisualizationNumerator());

		SetPlayersLoaded(0, 0, 0);
	}

	IEnumerator StartVisualizationNumerator()
    {
		// The bar's maximum is set before the values animate in, which happens only once the
		// loading screen has hidden.
		barExp.maxValue = CORE.ExpLimit;
		yield return new WaitForFixedUpdate();
		LOADING.Hide(() => {
			txtCash.LoadIntValue(Currency.Get(CURRENCY.CASH), 0.3f, 0.01f, "###,###,##0");
			txtCoins.LoadIntValue(Currency.Get(CURRENCY.COINS), 0.3f, 0.01f, "###,###,##0");
			barExp.LoadIntValue(Currency.ExtraExp, 0.3f, 0.01f, "### ### ##0");
			txtLevel.LoadIntValue(Currency.Level, 0.3f, 0.01f, "### ### ##0");
		}, 0f);
	}

    public void Market() {
		UI_MARKET.main.Open();
	}

	public void Settings() {
		UI_SETTINGS.main.Open();
	}

	/// <summary>
	/// The first press opens the mode panel. A press while matchmaking cancels it through
	/// RunGame(false).
	/// </summary>
	void Play() {
		if (!IsPlaying) {
			pnlModes.Show();
			bl_CameraOrbit.main.SetCameraView(startModeView);
			bl_CameraOrbit.main.AutoRotate = false;
			pnlMenuMain.Hide();
			pnlMenuTop.Hide();
			bgPlay.Show();
			pnlMenuPlay.Hide();
			animatorPanelModes.Play("swipe");
		} else {
			RunGame(false);
		}
	}

	/// <summary>
	/// The Play panel and camera auto-rotate are always restored. The main panels come back only
	/// when not playing: RunGame calls this after setting isPlaying, and the early return keeps the
	/// menus hidden during matchmaking.
	/// </summary>
	void ModesHide() {
		pnlModes.Hide();
		animatorPanelModes.Play("Idle");
		pnlMenuPlay.Show();
		bl_CameraOrbit.main.AutoRotate = true;
		if (IsPlaying) return;
		pnlMenuMain.Show();
		pnlMenuTop.Show();
		bgPlay.Hide();
	}
	void ModeClassic() {
		Game.Set(GameMode.CLASSIC);
		RunGame(true);
	}
	void ModeAI() {
		Game.Set(GameMode.CLASSIC_OFFLAIN);
		RunGame(true);
	}
	void ModeDeathmatch() {
		Game.Set(GameMode.DEATHMATCH);
		RunGame(true);
	}
	void ModeSurvive() {
		Game.Set(GameMode.SURVIVE);
		RunGame(true);
	}
	void ModePrivate() {

	}

	/// <summary>
	/// True hides the menu panels and the mode panel and shows the play background; false does the
	/// reverse.
	/// </summary>
	void PlayUI(bool value) {
		if (value) pnlMenuMain.Hide(); else pnlMenuMain.Show();
		if (value) pnlMenuTop.Hide(); else pnlMenuTop.Show();
		if (value) bgPlay.Show(); else bgPlay.Hide();
		if (value) pnlModes.Hide(); else pnlModes.Show();
	}

	/// <summary>
	/// Returns false when no instance exists.
	/// </summary>
	public static bool IsPlaying { get { return main ? main.isPlaying : false; } }

	/// <summary>
	/// Repeated calls with the current state do nothing, so the -0.5 zoom on start and +0.5 zoom on
	/// stop stay paired. isPlaying must be set before ModesHide runs, otherwise ModesHide would
	/// show the menus again.
	/// </summary>
	public void RunGame(bool start) {
		if(start == isPlaying) return;
		isPlaying = start;

		bl_CameraOrbit.main.SetCameraView(new CameraView() {
			changeZoom = true,
			zoom = start ? -0.5f : 0.5f
		});

		if (start) pnlMenuMain.Hide(); else pnlMenuMain.Show();
		if (start) pnlMenuTop.Hide(); else pnlMenuTop.Show();
		if (start) bgPlay.Show(); else bgPlay.Hide();
		ModesHide();
		animatorTriangle.Play(start ? "triangle" : "Idle");
		if (start) groupCircle.Show(); else groupCircle.Hide();
		animatorCircle.Play(start ? "circle" : "Idle");

		// When no settings exist yet, they are built from the current mode before matchmaking
		// starts or stops.
		if(Game.Settings == null) Game.Set(Game.Mode);
		if(start) { MatchMaking.StartGame(); } else { MatchMaking.StopGame(); }

		if (start) LoadingTimerStart(); else LoadingTimerStop();
		if (!start) SetPlayersLoaded(0, 0, 0);

		if (start) AnalyticsAssistant.LogEvent("start_mode", Game.Mode.ToString(), 1);
	}

	void Customization() {
		UI_CUSTOMIZATION.main.Open();
	}
	void AddMyCar() {
		RateSystem.OpenAppInMarket();
	}
	void AddMyCarInfo() {
		pnlAddMyCarInfo.SetActive(!pnlAddMyCarInfo.activeInHierarchy);
	}


	/// <summary>
	/// The carousel wraps through the placeholder. With 5 cars, RIGHT at index 4 shows the new-car
	/// slot, and RIGHT again goes to index 0. LEFT at index 0 shows the slot, and LEFT again goes
	/// to index 4.
	/// </summary>
	public void SelectDirection(CarSelectDirection direction) {
		if(carSelectType != CarSelectType.NEWCAR) {
			if(direction == CarSelectDirection.RIGHT && CarArrayID == cars.Count - 1 ||
			   direction == CarSelectDirection.LEFT && CarArrayID == 0) {
				SelectNewCar();
				return;
			}
		}
		Select(carSelectType == CarSelectType.NEWCAR ?
			(direction == CarSelectDirection.LEFT ? cars.Count-1 : 0) :
			(direction == CarSelectDirection.LEFT ? CarArrayID-1 : CarArrayID+1));
	}

	/// <summary>
	/// Hides every car and the placeholder, then shows the chosen one at carPos. Pointing
	/// carManager at it makes the static CarCustomization refer to this car before its look is
	/// loaded and the UI refreshed.
	/// </summary>
	public void Select(int arrayID) {
		_CarArrayID = arrayID;
		carSelectType = CARS.CarGet(carsInfo[arrayID].id) ? CarSelectType.UNLOCKED : CarSelectType.LOCKED;
		cars.ForEach((car) => car.gameObject.SetActive(false));
		goNewCar.SetActive(false);
		cars[arrayID].transform.position = carPos.transform.position;
		cars[arrayID].gameObject.SetActive(true);
		carManager = cars[arrayID].GetComponent<CarManager>();

		CarCustomization.Load();
		CarCustomization.Apply();

		CarUI();

		// Only owned cars are stored as the selected car, so viewing a locked one leaves the saved
		// choice unchanged.
		if (CARS.CarGet(CarInfo.id)) CARS.SelectedID = CarInfo.id;
	}

	/// <summary>
	/// Leaves _CarArrayID and carManager unchanged, so CarUI still reads the price of the last real
	/// car viewed.
	/// </summary>
	void SelectNewCar() {
		carSelectType = CarSelectType.NEWCAR;
		cars.ForEach((car) => car.gameObject.SetActive(false));
		goNewCar.SetActive(true);
		CarUI();
	}

	public void CarUI() {

		if(carSelectType == CarSelectType.UNLOCKED) pnlBtnCustomization.SetActive(true);
		else pnlBtnCustomization.SetActive(false);
		// Speed 0 freezes the Play border animation for locked cars and the placeholder.
		animatorPlayBorder.speed = carSelectType == CarSelectType.UNLOCKED ? 1 : 0;

        if (carSelectType == CarSelectType.LOCKED) pnlLocked.Show(); else pnlLocked.Hide();
		if(carSelectType == CarSelectType.NEWCAR) pnlNewCar.Show(); else pnlNewCar.Hide();

		currencyCOINS.SetActive(CarCustomization.Price.Currency.currency == CURRENCY.COINS);
		currencyCASH.SetActive(CarCustomization.Price.Currency.currency == CURRENCY.CASH);
		// Each price field shows the value only when its currency matches and "0" otherwise. For
		// example, a car priced in cash shows its value in the cash field and "0" in the coins
		// field.
		txtPriceCash.text = CarCustomization.Price.Currency.currency == CURRENCY.CASH ? CarCustomization.Price.Currency.value.ToString("###,###,##0") : "0";
		txtPriceCoins.text = CarCustomization.Price.Currency.currency == CURRENCY.COINS ? CarCustomization.Price.Currency.value.ToString("###,###,##0") : "0";

		if (carSelectType == CarSelectType.NEWCAR) pnlMenuPlay.Hide(true); else pnlMenuPlay.Show(true);
		btnPlay.interactable = carSelectType == CarSelectType.UNLOCKED;

		// At player level 3 with a car requiring level 5, the buy group fades to 0.5 and reads
		// "LEVEL 5".
		canvasGroupBuy.alpha = Currency.Level >= CarCustomization.Price.Level ? 1 : 0.5f;
		txtBuy.text = Currency.Level >= CarCustomization.Price.Level ? "BUY" : "LEVEL " + CarCustomization.Price.Level;
	}

	/// <summary>
	/// Below the required level this plays the restriction animation instead of calling
	/// Currency.Buy.
	/// </summary>
	public void Buy() {
		if(Currency.Level >= CarCustomization.Price.Level) {
			Currency.Buy(CarCustomization.Price.Currency, () => {
				CARS.CarSet(CarInfo.id);
				// The lock state is read back from CARS rather than set directly, then the panels
				// refresh.
				carSelectType = CARS.CarGet(carsInfo[CarArrayID].id) ? CarSelectType.UNLOCKED : CarSelectType.LOCKED;
				CarUI();
				AnalyticsAssistant.LogEvent("buy_car", carsInfo[CarArrayID].id.ToString(), 1);
			});
		} else {
			BuyRestrictionMessage();
		}
	}
	public void BuyRestrictionMessage() {
		animatorLevelRestricted.Play("level_restricted");
	}

	public static void RewardButtonPlay() {
		if(!main) return;
		main.btnReward.RewardPlay();
	}

	/// <summary>
	/// Does nothing when no menu instance exists, so callers need not check for one.
	/// </summary>
	public static void SetPlayersLoaded(int ready, int roomMax, int modeMax) {
		if (!main) return;
		main.loadingPlayers.SetPlayersLoaded(ready, roomMax, modeMax);
	}

	/// <summary>
	/// Counts real seconds, so it is unaffected by time scale. It runs until stopped; at 75 seconds
	/// the text reads "1:15".
	/// </summary>
	IEnumerator TimeLoadingNumerator()
    {
		loadingDuration = 0;
		while (true)
        {
			yield return new WaitForSecondsRealtime(1);
			++loadingDuration;
			int seconds = loadingDuration % 60;
			int minutes = loadingDuration / 60;
			textTimeLoading.text = string.Concat(minutes, ":", seconds.ToString("00"));
        }
    }

	/// <summary>
	/// Stops any running timer first so that only one coroutine counts. Does nothing when no timer
	/// text is assigned.
	/// </summary>
	public static void LoadingTimerStart()
    {
		if (!main) return;
		if (!main.textTimeLoading) return;
		LoadingTimerStop();
		main.corotineTimeLoading = main.StartCoroutine(main.TimeLoadingNumerator());
	}
	public static void LoadingTimerStop()
	{
		if (!main) return;
		if (!main.textTimeLoading) return;
		// The text is cleared, but loadingDuration is kept, so GetLoadingTime still reports the
		// last count after a stop.
		main.textTimeLoading.text = string.Empty;
		if(main.corotineTimeLoading != null) main.StopCoroutine(main.corotineTimeLoading);
	}
	/// <summary>
	/// Returns the seconds counted by the latest timer, or 0 without an instance.
	/// </summary>
	public static int GetLoadingTime()
    {
		if (!main) return 0;
		return main.loadingDuration;
    }
}
