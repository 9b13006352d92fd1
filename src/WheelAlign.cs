/*
 * Each frame in the scene named "Menu", moves the wheel mesh onto the ground under its
 * WheelCollider and turns it by the steer angle. In any other scene Update returns at once.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class WheelAlign : MonoBehaviour
{
    private bool active = false;

    public WheelCollider CorrespondingCollider;

    void Start()
    {
        active = SceneManager.GetActiveScene().name == "Menu";
    }
    void Update()
    {
        if (!active)
            return;
        Vector3 Position;

        Vector3 center = CorrespondingCollider.transform.TransformPoint(CorrespondingCollider.center);
        RaycastHit hit;
        // The ray reaches the suspension travel plus the radius. On a hit, the wheel centre sits
        // one radius above the hit point. On a miss, it hangs at full suspension extension below
        // the collider centre.
        if (Physics.Raycast(center, -CorrespondingCollider.transform.up, out hit,
            CorrespondingCollider.suspensionDistance + CorrespondingCollider.radius))
        {
            Position = (hit.point + (CorrespondingCollider.transform.up * CorrespondingCollider.radius));
        }
        else
        {
            Position = (center - (CorrespondingCollider.transform.up * CorrespondingCollider.suspensionDistance));
        }

        transform.position = Position;
        transform.rotation = CorrespondingCollider.transform.rotation * Quaternion.Euler(0, CorrespondingCollider.steerAngle, transform.rotation.z);
    }
}
