using UnityEngine;

/// <summary>
/// Setting one coordinate of a transform's world position.
/// </summary>
public static class GameEngineTransformExtensions
{
	public static void SetX(this Transform transform, float x)
	{
		Vector3 position = transform.position;
		position.x = x;
		transform.position = position;
	}

	public static void SetY(this Transform transform, float y)
	{
		Vector3 position = transform.position;
		position.y = y;
		transform.position = position;
	}
}
