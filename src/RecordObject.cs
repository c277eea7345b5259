using System;
using UnityEngine;

/// <summary>
/// One transform kept by the Recorder: its local pose in each slot of the recording, and the live
/// pose saved while a replay plays.
/// </summary>
public class RecordObject
{
	[Flags]
	public enum RecordFlags
	{
		RecordPosition = 1,
		RecordRotation = 2
	}

	public Transform transform;
	public RecordFlags flags;

	private Vector3[] positions;
	private Quaternion[] rotations;
	private Vector3 savedPosition;
	private Quaternion savedRotation;

	public RecordObject(Transform transform, RecordFlags flags, int slots)
	{
		this.transform = transform;
		this.flags = flags;
		if ((flags & RecordFlags.RecordPosition) != 0)
		{
			positions = new Vector3[slots];
		}
		if ((flags & RecordFlags.RecordRotation) != 0)
		{
			rotations = new Quaternion[slots];
		}
	}

	public void Record(int slot)
	{
		if (positions != null)
		{
			positions[slot] = transform.localPosition;
		}
		if (rotations != null)
		{
			rotations[slot] = transform.localRotation;
		}
	}

	/// <summary>
	/// Puts the object at slot from, or t of the way to slot to.
	/// </summary>
	public void Play(int from, int to, float t)
	{
		if (positions != null)
		{
			transform.localPosition = Vector3.Lerp(positions[from], positions[to], t);
		}
		if (rotations != null)
		{
			transform.localRotation = Quaternion.Slerp(rotations[from], rotations[to], t);
		}
	}

	public void Save()
	{
		savedPosition = transform.localPosition;
		savedRotation = transform.localRotation;
	}

	public void Restore()
	{
		transform.localPosition = savedPosition;
		transform.localRotation = savedRotation;
	}
}
