// Stand-in for the bl_CameraOrbit menu camera: orbits a point at a distance and angles, eased toward the view last set.
using System;
using UnityEngine;

/// <summary>
/// A place for the orbit camera to go. The angle is absolute; the zoom is added to the distance
/// (negative comes closer). A part whose change flag is off is left as it is.
/// </summary>
[Serializable]
public struct CameraView
{
    public bool changeAngle;
    /// <summary>x: degrees around the point, y: degrees above it.</summary>
    public Vector2 angle;
    public bool changeZoom;
    public float zoom;
}

public class bl_CameraOrbit : MonoBehaviour
{
    public float Distance = 5f;
    public float MinDistance = 2f;
    public float MaxDistance = 10f;
    /// <summary>x: degrees around the point, y: degrees above it.</summary>
    public Vector2 Angle = new Vector2(0f, 15f);
    public bool AutoRotate = true;
    /// <summary>Degrees per second around the point while AutoRotate is on.</summary>
    public float AutoRotateSpeed = 10f;
    /// <summary>How fast the camera eases toward the distance and angle it should have.</summary>
    public float LerpSpeed = 5f;

    /// <summary>The point looked at.</summary>
    public Vector3 Offset;

    private float currentDistance;
    private Vector2 currentAngle;

    /// <summary>
    /// The scene's orbit camera.
    /// </summary>
    public static bl_CameraOrbit main => FindObjectOfType<bl_CameraOrbit>();

    private void Awake()
    {
        currentDistance = Distance;
        currentAngle = Angle;
    }

    public void SetCameraView(CameraView view)
    {
        if (view.changeAngle)
            Angle = view.angle;
        if (view.changeZoom)
            Distance = Mathf.Clamp(Distance + view.zoom, MinDistance, MaxDistance);
    }

    /// <summary>Moves the point the camera orbits.</summary>
    public void SetPosition(Vector3 offset)
    {
        Offset = offset;
    }

    private void LateUpdate()
    {
        if (AutoRotate)
            Angle.x = Mathf.Repeat(Angle.x + AutoRotateSpeed * Time.deltaTime, 360f);
        float t = Mathf.Clamp01(LerpSpeed * Time.deltaTime);
        // The shorter way round to the wanted angle.
        float yawDelta = Mathf.Repeat(Angle.x - currentAngle.x + 180f, 360f) - 180f;
        currentAngle = new Vector2(Mathf.Repeat(currentAngle.x + yawDelta * t, 360f), Mathf.Lerp(currentAngle.y, Angle.y, t));
        currentDistance = Mathf.Lerp(currentDistance, Distance, t);
        Place();
    }

    private void Place()
    {
        transform.position = Offset + Quaternion.Euler(currentAngle.y, currentAngle.x, 0f) * new Vector3(0f, 0f, -currentDistance);
        transform.LookAt(Offset);
    }
}
