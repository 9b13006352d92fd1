/*
 * Every frame, turns each transform in Targets by Speed degrees about the axis named by the
 * matching AxisXYZ entry, which must be at least as long as Targets.
 */
using UnityEngine;

public class ObjectRotate : MonoBehaviour
{
    public Transform[] Targets;
    public string[] AxisXYZ;
    public float Speed;

    Quaternion[] rotate;

    void Start()
    {
        rotate = new Quaternion[Targets.Length];
    }

    void Update()
    {
        for (var i = 0; i < Targets.Length; i++)
        {
            if (AxisXYZ[i] == "X")
                rotate[i] = Quaternion.Euler(Speed, 0, 0);
            if (AxisXYZ[i] == "Y")
                rotate[i] = Quaternion.Euler(0, Speed, 0);
            if (AxisXYZ[i] == "Z")
                rotate[i] = Quaternion.Euler(0, 0, Speed);

            // The step is not scaled by frame time, so Speed 2 turns 120 degrees per second at 60
            // fps but only 60 at 30 fps.
            Targets[i].rotation *= rotate[i];
        }
    }
}
