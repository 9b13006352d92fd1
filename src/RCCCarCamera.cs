using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The match camera. It follows its target car from behind at the distance, height and angle set in
/// the camera settings (UI_GAME_SETTINGS), or circles it slowly while the game is paused or
/// finishing. After the finish it shows the cars of the match in turn, by itself or one by one on
/// the player's request.
/// </summary>
public class RCCCarCamera : MonoBehaviour
{
    #region VARIABLE & PROPERTIES
    private static RCCCarCamera _instance = null;
    public static RCCCarCamera instance
    {
        get
        {
            return _instance;
        }
    }

    public enum CameraPosition
    {
        FOLLOW_TARGET, GAME_PAUSED
    }

    public CameraPosition cameraPosition = CameraPosition.FOLLOW_TARGET;

    /// <summary>
    /// The car followed.
    /// </summary>
    Transform playerCar;
    public Camera thisCam;

    [Header("FOLLOW")]
    [SerializeField] private float distance = 6f;       // Metres behind the car
    [SerializeField] private float height = 2f;         // Metres above the car
    [SerializeField] private float angle = 10f;         // Degrees looking down
    [SerializeField] private float followSpeed = 5f;

    [Header("PAUSED")]
    [SerializeField] private float orbitDistance = 8f;
    [SerializeField] private float orbitHeight = 3f;
    [SerializeField] private float orbitSpeed = 15f;     // Degrees per second, real time
    float orbitAngle;

    [Header("AUTO CHANGE")]
    [SerializeField] private float autoChangeTime = 5f;  // Seconds on each car
    Coroutine autoChangeCo;

    /// <summary>
    /// The view the scene gives, used when the car has no camera settings of its own.
    /// </summary>
    public float DefaultDistance { get; private set; }
    public float DefaultHeight { get; private set; }
    public float DefaultAngle { get; private set; }
    #endregion

    #region MAIN METHODS
    void Awake()
    {
        if (!_instance) _instance = this; else { Destroy(this); return; }

        DefaultDistance = distance;
        DefaultHeight = height;
        DefaultAngle = angle;
    }

    /// <summary>
    /// Back to the player's car, e.g. after it is spawned again.
    /// </summary>
    public void RefreshCamera()
    {
        playerCar = GameInit.main.playerTransform;
    }

    public void SetView(float distance, float height, float angle)
    {
        this.distance = distance;
        this.height = height;
        this.angle = angle;
    }

    /// <summary>
    /// Shows the cars still in the match in turn, autoChangeTime seconds each, until a car is
    /// chosen by hand. A target that has left the match is changed at once.
    /// </summary>
    public void AutoChangeCameraTarget()
    {
        StopAutoChange();

        autoChangeCo = StartCoroutine(AutoChangeCameraTargetNumerator());
    }

    IEnumerator AutoChangeCameraTargetNumerator()
    {
        if (!playerCar || !GameInit.main.targets.Contains(playerCar.gameObject))
            ChangeTarget(1);

        while (true)
        {
            yield return new WaitForSeconds(autoChangeTime);

            ChangeTarget(1);
        }
    }

    public void ChangeTargetNext()
    {
        StopAutoChange();
        ChangeTarget(1);
    }

    public void ChangeTargetPrevious()
    {
        StopAutoChange();
        ChangeTarget(-1);
    }

    void StopAutoChange()
    {
        if (autoChangeCo != null)
            StopCoroutine(autoChangeCo);

        autoChangeCo = null;
    }

    /// <summary>
    /// Steps through the cars still in the match (GameInit.targets), wrapping round at the ends.
    /// With none left the camera stays where it is.
    /// </summary>
    void ChangeTarget(int step)
    {
        List<GameObject> targets = GameInit.main.targets;

        if (targets.Count == 0)
            return;

        int index = playerCar ? targets.IndexOf(playerCar.gameObject) : -1;

        // A car no longer in the list counts as one before the first.
        if (index < 0)
            index = step > 0 ? -1 : 0;

        index = (int)Mathf.Repeat(index + step, targets.Count);

        playerCar = targets[index].transform;
    }

    void LateUpdate()
    {
        if (!playerCar)
            return;

        switch (cameraPosition)
        {
            case CameraPosition.FOLLOW_TARGET:
                {
                    Quaternion rotation = Quaternion.Euler(angle, playerCar.eulerAngles.y, 0);
                    Vector3 position = playerCar.position + Vector3.up * height - rotation * Vector3.forward * distance;

                    float t = Mathf.Clamp01(followSpeed * Time.unscaledDeltaTime);
                    transform.position = Vector3.Lerp(transform.position, position, t);
                    transform.rotation = Quaternion.Slerp(transform.rotation, rotation, t);

                    orbitAngle = playerCar.eulerAngles.y;
                    break;
                }
            case CameraPosition.GAME_PAUSED:
                {
                    // Real time, so it turns while timeScale is 0.
                    orbitAngle = Mathf.Repeat(orbitAngle + orbitSpeed * Time.unscaledDeltaTime, 360f);

                    Quaternion rotation = Quaternion.Euler(0, orbitAngle, 0);
                    transform.position = playerCar.position + Vector3.up * orbitHeight - rotation * Vector3.forward * orbitDistance;
                    transform.LookAt(playerCar.position);
                    break;
                }
        }
    }
    #endregion
}
