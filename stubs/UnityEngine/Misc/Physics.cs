// Stand-in for Unity's physics: no simulation. Rigidbody and WheelCollider keep the values set on
// them, Physics.Raycast finds nothing, and a Collision is what the host reports.
using System;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints
    {
        FreezePositionX = 2,
        FreezePositionZ = 8
    }

    public sealed class Rigidbody : Component
    {
        public bool isKinematic;
        public RigidbodyConstraints constraints;
    }

    public sealed class WheelCollider : Component
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float suspensionDistance = 0.1f;
        [NonSerialized] public float steerAngle;
    }

    /// <summary>
    /// A contact, as reported by the host (there is no simulation to find one): what was hit and
    /// how fast the two bodies met. Only the speed is known, so the relative velocity points along
    /// the z axis.
    /// </summary>
    public sealed class Collision
    {
        public Collision(GameObject other, float speed)
        {
            gameObject = other;
            relativeVelocity = new Vector3(0f, 0f, speed);
        }

        public GameObject gameObject { get; }
        public Vector3 relativeVelocity { get; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; }
    }

    public static class Physics
    {
        /// <summary>
        /// There are no colliders to hit here: always false, with an empty hit.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            return false;
        }
    }
}
