using UnityEngine;

public enum GoalPosition
{
	Left,
	Right
}

/// <summary>
/// One of the two goals; Reset puts its net parts back where they were at the start.
/// </summary>
public class Goal : MonoBehaviour
{
	public GoalPosition position;

	private Transform[] netParts;
	private Vector3[] netPositions;
	private Quaternion[] netRotations;

	private void Awake()
	{
		netParts = GetComponentsInChildren<Transform>();
		netPositions = new Vector3[netParts.Length];
		netRotations = new Quaternion[netParts.Length];
		for (int i = 0; i < netParts.Length; i++)
		{
			netPositions[i] = netParts[i].localPosition;
			netRotations[i] = netParts[i].localRotation;
		}
	}

	public void Reset()
	{
		for (int i = 0; i < netParts.Length; i++)
		{
			netParts[i].localPosition = netPositions[i];
			netParts[i].localRotation = netRotations[i];
			Rigidbody body = netParts[i].GetComponent<Rigidbody>();
			if (body != null && !body.isKinematic)
			{
				body.velocity = Vector3.zero;
				body.angularVelocity = Vector3.zero;
			}
		}
	}
}
