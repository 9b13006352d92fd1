/*
 * Places a part between a stored initial and final local position, rotation and scale, chosen by a
 * single offset.
 */
using UnityEngine;

public sealed class ExplodePart : MonoBehaviour
{

	[SerializeField]
	TransformParams m_finalTransform;
	public TransformParams FinalTransform
	{
		get { return m_finalTransform; }
		set { m_finalTransform = value; }
	}

	[SerializeField]
	TransformParams m_initialTransform;
	public TransformParams InitialTransform
	{
		get { return m_initialTransform; }
		set { m_initialTransform = value; }
	}
	/// <summary>
	/// The offset is clamped, so 0 gives the initial pose, 1 the final pose and 0.5 the halfway
	/// point. Rotation uses Slerp so the part turns at an even rate.
	/// </summary>
	public void ApplyExplodeOffset(float offset)
	{
		Transform thisTransform = transform;
		offset = Mathf.Clamp01(offset);
		thisTransform.localPosition = Vector3.Lerp(InitialTransform.Position, FinalTransform.Position, offset);
		thisTransform.localRotation = Quaternion.Slerp(InitialTransform.Rotation, FinalTransform.Rotation, offset);
		thisTransform.localScale = Vector3.Lerp(InitialTransform.Scale, FinalTransform.Scale, offset);
	}

	[System.Serializable]
	public class TransformParams
	{
		public Vector3 Position;
		public Quaternion Rotation;
		public Vector3 Scale;
	}
}
