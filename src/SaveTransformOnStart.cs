using UnityEngine;

/// <summary>
/// Keeps the pose an object has at the start (position and Euler angles), for replay cameras that
/// are moved and mirrored later.
/// </summary>
public class SaveTransformOnStart : MonoBehaviour
{
	public Vector3 position;
	public Vector3 rotation;

	private void Start()
	{
		position = transform.position;
		rotation = transform.eulerAngles;
	}
}
