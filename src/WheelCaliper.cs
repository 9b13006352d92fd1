/*
 * Each frame, copies the collider's local rotation and adds its steer angle as yaw, so the caliper
 * turns with steering but does not spin with the wheel.
 */
using UnityEngine;

#region WHEEL_CALIPER
public class WheelCaliper : MonoBehaviour
{
    public WheelCollider CorrespondingCollider;

    void Update()
    {
        transform.localRotation = CorrespondingCollider.transform.localRotation * Quaternion.Euler(0, CorrespondingCollider.steerAngle, 0);
    }
}
#endregion
