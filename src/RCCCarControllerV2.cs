using UnityEngine;

/// <summary>
/// The derby car of the match, on every car prefab. The player's car is driven from the HUD pedals
/// and feeds the dashboard; a bot (DerbyMode) drives at a random other car; a remote car online is
/// moved by its PlayerSync. Every contact with another car costs both cars health by the speed of
/// the contact and credits the other car's player with the damage; a car with no health left
/// crashes, and with lives left it comes back at its start position, else it leaves the match.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class RCCCarControllerV2 : MonoBehaviour
{
    #region VARIABLE & PROPERTIES
    [Header("PLAYER")]
    public PlayerData playerData;
    public bool canControl = true;
    /// <summary>
    /// Driven by the AI, as bots are. The player's and remote cars have it off.
    /// </summary>
    public bool DerbyMode = true;
    /// <summary>
    /// Marker over the car (CAR_UI) with the player's name, and with the arrow.
    /// </summary>
    public bool isNames;
    public bool isArrows;
    /// <summary>
    /// The dashboard shows this car.
    /// </summary>
    public bool enableBar;
    /// <summary>
    /// Set to show the car's health and lives on the dashboard again, e.g. after a spawn.
    /// </summary>
    public bool restartDashBoard;

    [Header("WHEELS")]
    public WheelCollider FrontLeftWheelCollider;
    public WheelCollider FrontRightWheelCollider;

    [Header("ENGINE")]
    [SerializeField] float maxSpeed = 180f;             // KPH
    [SerializeField] float maxReverseSpeed = 40f;       // KPH
    [SerializeField] float acceleration = 6f;           // m/s² at full gas
    [SerializeField] float boostAcceleration = 6f;      // m/s² more at full boost
    [SerializeField] float brakeDeceleration = 12f;     // m/s² at full brake
    [SerializeField] float rollDeceleration = 2f;       // m/s² with no pedal
    [SerializeField] float steerAngle = 35f;            // Degrees of the front wheels
    [SerializeField] float turnSpeed = 60f;             // Degrees per second at full steer
    [SerializeField] int totalGears = 5;
    [SerializeField] float minEngineRPM = 1000f;
    [SerializeField] float maxEngineRPM = 7000f;
    /// <summary>
    /// KPH, negative backwards.
    /// </summary>
    float speed;
    float engineRPM;
    /// <summary>
    /// Zero-based, -1 is reverse.
    /// </summary>
    int currentGear;

    float gasInput;
    float brakeInput;
    float steerInput;
    float handbrakeInput;
    float boostInput;

    [Header("SOUNDS")]
    public AudioSource engineSound;
    public AudioSource skidSound;
    public float maxSoundVolume = 1f;

    [Header("DAMAGE")]
    [SerializeField] float maxHealth = 100f;
    /// <summary>
    /// Health lost for each m/s of a contact, e.g. 1 with a contact at 30 gives 30.
    /// </summary>
    [SerializeField] float damageMultiplier = 1f;
    float health;
    /// <summary>
    /// Seconds since the car's last contact with another car (hit timer modes).
    /// </summary>
    public float carTimeTimer;
    /// <summary>
    /// Metres driven by this car in the match.
    /// </summary>
    public float DistanceMoved;
    bool isCrashed;

    [Header("MARKER")]
    [SerializeField] float markerHeight = 2f;           // Metres above the car
    [SerializeField] float markerFadeStart = 60f;       // Metres from the camera
    [SerializeField] float markerFadeEnd = 120f;
    CAR_UI carUI;

    Rigidbody rigid;
    PhotonView photonView;
    Vector3 lastPosition;
    /// <summary>
    /// The car a bot drives at.
    /// </summary>
    GameObject aiTarget;

    /// <summary>
    /// The match that has been finished, so that only the first car out finishes it.
    /// </summary>
    static GameInit finishedMatch;

    public CUSTOMIZATION Customization
    {
        get
        {
            return GetComponent<CUSTOMIZATION>();
        }
    }

    /// <summary>
    /// Driven on this client: offline every car, online only the local player's.
    /// </summary>
    bool IsLocal
    {
        get
        {
            return !Game.IsOnline || photonView.isMine;
        }
    }

    bool IsPlayer
    {
        get
        {
            return GameInit.main.playerController == this;
        }
    }

    static bool IsMatchFinished
    {
        get
        {
            return finishedMatch == GameInit.main;
        }
    }
    #endregion

    #region MAIN METHODS
    void Awake()
    {
        rigid = GetComponent<Rigidbody>();
        photonView = GetComponent<PhotonView>();
        health = maxHealth;
    }

    void Start()
    {
        // The same prefab stands in the menu showroom, where it does nothing.
        if (!CORE.InGame) return;

        lastPosition = transform.position;

        if (engineSound && engineSound.clip)
        {
            engineSound.loop = true;
            engineSound.Play();
        }
    }

    void Update()
    {
        if (!CORE.InGame || isCrashed) return;

        if (enableBar)
        {
            if (restartDashBoard)
            {
                restartDashBoard = false;
                RefreshHealth();
            }

            UI_GAME.SetDashboardInputs(Mathf.Abs(speed), engineRPM, currentGear);
        }

        HitTimer();
        Sounds();
    }

    void FixedUpdate()
    {
        if (!CORE.InGame) return;

        gasInput = brakeInput = steerInput = handbrakeInput = boostInput = 0f;

        if (!isCrashed && canControl && IsLocal)
        {
            if (IsPlayer)
                PlayerInputs();
            else if (DerbyMode)
                AIInputs();
        }

        Drive();

        DistanceMoved += Vector3.Distance(lastPosition, transform.position);
        lastPosition = transform.position;
    }

    void LateUpdate()
    {
        if (!CORE.InGame || isCrashed) return;

        Marker();
    }

    void OnDestroy()
    {
        if (carUI) carUI.Destroy();
    }
    #endregion

    #region DRIVING
    void PlayerInputs()
    {
        gasInput = UI_GAME.main.btnHUDGas.input;
        brakeInput = UI_GAME.main.btnHUDBrake.input;
        steerInput = UI_GAME.main.btnHUDRight.input - UI_GAME.main.btnHUDLeft.input;
        handbrakeInput = UI_GAME.main.btnHUDHandBrake.input;
        boostInput = UI_GAME.main.btnHUDBoost.input;
    }

    /// <summary>
    /// Full gas at the target car, steering toward it; a new target after each contact or when
    /// the target has left the match.
    /// </summary>
    void AIInputs()
    {
        if (!aiTarget || aiTarget.tag != "Player")
            aiTarget = GameInit.main.targets.Count > 1 ? GameInit.main.GetRandomTarget(gameObject) : null;

        if (!aiTarget) return;

        Vector3 local = transform.InverseTransformPoint(aiTarget.transform.position);

        // Full lock when the target is behind, else in proportion to how far off the nose it is.
        steerInput = (local.z < 0) ? Mathf.Sign(local.x) : Mathf.Clamp(local.x / Mathf.Max(local.magnitude, 0.01f) * 2f, -1f, 1f);
        gasInput = 1f;
    }

    /// <summary>
    /// A plain drive model, as there is no physics: pedals change the speed, steering turns the
    /// car in proportion to its speed, and a frozen (kinematic) car stands still.
    /// </summary>
    void Drive()
    {
        float dt = Time.deltaTime;
        float velocity = speed / 3.6f;

        if (rigid.isKinematic)
        {
            velocity = 0f;
        }
        else
        {
            if (velocity > 0.1f && brakeInput > 0)
                velocity = Mathf.MoveTowards(velocity, 0f, brakeInput * brakeDeceleration * dt);
            else if (velocity < -0.1f && gasInput > 0)
                velocity = Mathf.MoveTowards(velocity, 0f, gasInput * brakeDeceleration * dt);
            else if (gasInput > 0 || brakeInput > 0)
                velocity += (gasInput * (acceleration + boostInput * boostAcceleration) - brakeInput * acceleration) * dt;
            else
                velocity = Mathf.MoveTowards(velocity, 0f, rollDeceleration * dt);

            if (handbrakeInput > 0)
                velocity = Mathf.MoveTowards(velocity, 0f, handbrakeInput * brakeDeceleration * dt);

            velocity = Mathf.Clamp(velocity, -maxReverseSpeed / 3.6f, maxSpeed / 3.6f);

            transform.Rotate(0f, steerInput * turnSpeed * Mathf.Clamp01(Mathf.Abs(velocity) / 5f) * Mathf.Sign(velocity) * dt, 0f);
            transform.position += transform.forward * velocity * dt;
        }

        speed = velocity * 3.6f;

        // A remote car's wheels are turned by its PlayerSync.
        if (IsLocal)
        {
            FrontLeftWheelCollider.steerAngle = steerInput * steerAngle;
            FrontRightWheelCollider.steerAngle = steerInput * steerAngle;
        }

        Gearbox();
    }

    /// <summary>
    /// Gears share the speed range evenly and the revs climb through each, e.g. 180 KPH with five
    /// gears: 100 KPH is the third gear (index 2) at two thirds of the rev range.
    /// </summary>
    void Gearbox()
    {
        if (speed < -1f)
        {
            currentGear = -1;
            engineRPM = Mathf.Lerp(minEngineRPM, maxEngineRPM, -speed / maxReverseSpeed);
            return;
        }

        float gearSpan = maxSpeed / totalGears;

        currentGear = Mathf.Clamp(Mathf.FloorToInt(Mathf.Max(speed, 0f) / gearSpan), 0, totalGears - 1);
        engineRPM = Mathf.Lerp(minEngineRPM, maxEngineRPM, (speed - currentGear * gearSpan) / gearSpan);
    }

    void Sounds()
    {
        if (engineSound)
            engineSound.volume = Mathf.Lerp(0.3f, 1f, Mathf.InverseLerp(minEngineRPM, maxEngineRPM, engineRPM)) * maxSoundVolume;

        if (skidSound)
        {
            bool skid = handbrakeInput > 0 && Mathf.Abs(speed) > 20f;

            if (skid && !skidSound.isPlaying) skidSound.Play();
            else if (!skid && skidSound.isPlaying) skidSound.Stop();

            skidSound.volume = maxSoundVolume;
        }
    }
    #endregion

    #region DAMAGE
    /// <summary>
    /// Each of the two cars gets the contact: it takes the damage and credits the other car's player
    /// with it, so each player is credited with what he dealt.
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {
        if (!CORE.InGame || isCrashed || !GameInit.IsTargetsActivated) return;

        RCCCarControllerV2 other = collision.gameObject.GetComponentInParent<RCCCarControllerV2>();

        if (!other || other == this) return;

        carTimeTimer = 0f;
        aiTarget = null;

        float damage = Mathf.Min(health, collision.relativeVelocity.magnitude * damageMultiplier);
        InfoPlayer attacker = other.playerData.player;

        health -= damage;
        attacker.damage += Mathf.RoundToInt(damage);

        if (enableBar) RefreshHealth();

        if (health <= 0)
        {
            attacker.Kills++;
            CarCrash();
        }
    }

    /// <summary>
    /// In hit timer modes a car must hit another within TimerHit seconds, else it crashes. The
    /// player's count-down is shown over the HUD.
    /// </summary>
    void HitTimer()
    {
        if (Game.Settings.TimerHit <= 0 || !GameInit.IsTargetsActivated || !IsLocal || IsMatchFinished) return;

        carTimeTimer += Time.deltaTime;

        if (IsPlayer) UI_GAME.main.CountDownCar(this);

        if (carTimeTimer >= Game.Settings.TimerHit) CarCrash();
    }

    void RefreshHealth()
    {
        UI_GAME.SetHealth(health / maxHealth, playerData.player.Lives);
    }

    /// <summary>
    /// The car is wrecked and loses a life. With lives left it comes back at its start position
    /// (a remote car is brought back by its owner); with none it stays as a wreck out of the match.
    /// The match finishes when the player's car is out or one car is left.
    /// </summary>
    public void CarCrash()
    {
        if (isCrashed) return;

        isCrashed = true;
        health = 0;
        speed = 0;
        canControl = false;

        bool isPlayer = IsPlayer;
        InfoPlayer player = playerData.player;

        player.Lives--;

        if (enableBar) RefreshHealth();

        foreach (ExplodePart part in GetComponentsInChildren<ExplodePart>(true))
            part.ApplyExplodeOffset(1f);

        if (engineSound) engineSound.Stop();
        if (skidSound) skidSound.Stop();
        if (carUI) carUI.Destroy();
        rigid.isKinematic = true;

        // GameInit keeps only cars tagged Player, so the next RefreshTargets leaves this one out.
        gameObject.tag = "Untagged";

        if (!IsLocal)
        {
            GameInit.main.RestartClient(transform);
            GameInit.main.RefreshTargets();
        }
        else if (player.Lives > 0)
        {
            if (isPlayer)
                GameInit.main.RestartPlayer(transform, player.listID, playerData);
            else
                GameInit.main.RestartBot(transform, player.listID, playerData);
        }
        else
        {
            Radar.main.DestroyTarget(transform);
            GameInit.main.RefreshTargets();
        }

        if (!IsMatchFinished && ((isPlayer && player.Lives <= 0) || GameInit.main.PlayersAlive <= 1))
        {
            finishedMatch = GameInit.main;
            UI_GAME_FINISH.Finish();
        }
    }
    #endregion

    #region MARKER
    /// <summary>
    /// Keeps the marker over the car on the screen, fading it out with distance from the camera.
    /// </summary>
    void Marker()
    {
        if (!carUI)
        {
            if (!isNames && !isArrows) return;

            carUI = Instantiate(ASSETBUNDLES.LoadAsset<CAR_UI>(ASSETBUNDLES.KeyExtentions, "CAR_UI"), UI_GAME.main.pnlParentPlayerUI);
        }

        carUI.NickName(isNames);
        carUI.Arrow(isArrows);
        carUI.NickNameSet(playerData.player.name);
        carUI.NickNameSetColor(playerData.player.Color);
        carUI.ArrowSetColor(playerData.player.Color);

        Camera cam = RCCCarCamera.instance.thisCam;
        Vector3 screenPoint = cam.WorldToScreenPoint(transform.position + Vector3.up * markerHeight);
        float distance = Vector3.Distance(cam.transform.position, transform.position);

        carUI.transform.position = new Vector3(screenPoint.x, screenPoint.y, 0f);

        // Hidden while the car is behind the camera.
        carUI.SetTransition(screenPoint.z > 0 ? 1f - Mathf.InverseLerp(markerFadeStart, markerFadeEnd, distance) : 0f);
    }
    #endregion
}
