/*
 * Keeps a car in step across Photon clients. The owning client sends position, rotation and
 * front-left steer angle on each serialization. Other clients store these values and, in
 * FixedUpdate, ease the car toward them or snap it there, then copy the angle to both front
 * wheels. Init, reached from OnPhotonInstantiate or Start, gives the owner its camera and control,
 * and remote copies are registered with GameInit. PauseInterpolation makes remote copies snap for
 * a quarter second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(PhotonView))]
public class PlayerSync : Photon.MonoBehaviour
{
    /// <summary>
    /// Scales the frame step into the lerp factor: a fixedDeltaTime of 0.02 times 5 gives 0.1, so
    /// each step closes a tenth of the remaining gap.
    /// </summary>
    public static int tickInt = 5;
    public static bool fixedTime = true;

    [SerializeField] RCCCarControllerV2 playerCarController;

    Vector3 correctPlayerPos;
    Quaternion correctPlayerRot;
    Vector3 currentVelocity;
    float updateTime;

    private float frontWheelAngle;
    // Init runs from OnPhotonInstantiate and again from Start; the view ID is added to the name once.
    private bool inited;

    void Awake()
    {
    }

    void Start()
    {
        Init();
    }

    void FixedUpdate()
    {
        if (!CORE.InGame) return;
        // Only remote copies are moved here; the owner's car is driven by its own controller.
        if (!Game.IsOnline || photonView.isMine) return;

        // просчет предполагаемой позиции 
        Vector3 _assumPos = correctPlayerPos + currentVelocity * (Time.time - updateTime);
        // дистанция между нашим игроком и нашим прогнозом
        float _distance = Vector3.Distance(transform.position, _assumPos);

        var _tick = fixedTime ? Time.fixedDeltaTime : Time.deltaTime;
        // While interpolation is paused the factor is 1, so Lerp lands exactly on the received
        // pose.
        var _lerp = ignoreInterpolation ? 1 : _tick * tickInt;

        // Under 15 units from the predicted point the car is smoothed; farther away it is
        // teleported, so a large jump is not drawn out over many frames.
        if (_distance < 15)
        {
            transform.rotation = Quaternion.Lerp(transform.rotation, correctPlayerRot, _lerp);
            transform.position = Vector3.Lerp(transform.position, correctPlayerPos, _lerp);
        }
        else
        {
            transform.position = correctPlayerPos;
            transform.rotation = correctPlayerRot;
        }

        // Only the front-left angle is sent, so it is applied to both front wheels.
        playerCarController.FrontLeftWheelCollider.steerAngle = frontWheelAngle;
        playerCarController.FrontRightWheelCollider.steerAngle = frontWheelAngle;
    }

    Coroutine changeInterpolationCo;
    bool ignoreInterpolation = false;

    /// <summary>
    /// Выключить сглаживание на 0.25 секунды
    /// </summary>
    public void PauseInterpolation()
    {
        if (!CORE.InGame) return;
        if (!Game.IsOnline || photonView.isMine) return;
        // A pause already under way is left to finish rather than being restarted.
        if (ignoreInterpolation) return;

        if (changeInterpolationCo != null)
            StopCoroutine(changeInterpolationCo);

        changeInterpolationCo = StartCoroutine(ChangeInterpolationNumerator());
    }

    IEnumerator ChangeInterpolationNumerator()
    {
        ignoreInterpolation = true;

        // Realtime wait, so Time.timeScale does not stretch or freeze the pause.
        yield return new WaitForSecondsRealtime(0.25f);

        ignoreInterpolation = false;
    }

    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        // Skips only when the car is neither in game nor online.
        if (!CORE.InGame && !Game.IsOnline) return;

        if (stream.isWriting) // пишем
        {
            stream.SendNext(transform.position);
            stream.SendNext(transform.rotation);
            stream.SendNext(playerCarController.FrontLeftWheelCollider.steerAngle);
        }
        else // читаем
        {
            // Values must be read in the same order and types they were written above.
            correctPlayerPos = (Vector3)stream.ReceiveNext();
            correctPlayerRot = (Quaternion)stream.ReceiveNext();
            frontWheelAngle = (float)stream.ReceiveNext();

            // Receive time is the base for the prediction in FixedUpdate.
            updateTime = Time.time;
        }
    }

    private void OnPhotonInstantiate(PhotonMessageInfo info)
    {
        Init();

        if (photonView.isMine)
        {
            return;
        }
        // Remote cars are handed to GameInit; if it is not yet set, the error is logged and this
        // car is not registered.
        if (GameInit.main)
        {
            GameInit.main.CreateClient(playerCarController, info.sender);
        }
        else
        {
            Debug.LogError("GameInit does not inited yet.");
        }
    }

    private void OnPhotonPlayerDisconnected(PhotonPlayer player)
    {
        if (!CORE.InGame) return;
        // When the player who owns this car leaves, the car is crashed on the clients that remain.
        if (playerCarController.playerData.player.networkID == player.ID)
        {
            playerCarController.CarCrash();
        }
    }

    private void Init()
    {
        if (!CORE.InGame || inited) return;
        inited = true;

        if (Game.IsOnline)
        {
            if (photonView.isMine)
            {
                RCCCarCamera.instance.gameObject.SetActive(true);
                playerCarController.canControl = true;
            }
            // The view ID is appended to the name so each networked car gets a distinct name.
            gameObject.name = gameObject.name + photonView.viewID;
        }

        // Sets Photon's global send rates to 60 per second each time a car initializes.
        PhotonNetwork.sendRate = 60;
        PhotonNetwork.sendRateOnSerialize = 60;
    }

}
