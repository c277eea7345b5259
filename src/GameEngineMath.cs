using UnityEngine;

/// <summary>
/// Linear mapping between value ranges, random chances and angles.
/// </summary>
public static class GameEngineMath
{
	/// <summary>
	/// Maps value from [sourceMin, sourceMax] onto [destMin, destMax], extrapolating outside.
	/// </summary>
	public static float ScaleValueWithSource(float value, float sourceMin, float sourceMax, float destMin, float destMax)
	{
		if (Mathf.Approximately(sourceMax, sourceMin))
		{
			return destMin;
		}
		return destMin + (value - sourceMin) / (sourceMax - sourceMin) * (destMax - destMin);
	}

	/// <summary>
	/// As ScaleValueWithSource, but the result stays between destMin and destMax.
	/// </summary>
	public static float ScaleValueWithSourceClamped(float value, float sourceMin, float sourceMax, float destMin, float destMax)
	{
		float result = ScaleValueWithSource(value, sourceMin, sourceMax, destMin, destMax);
		return Mathf.Clamp(result, Mathf.Min(destMin, destMax), Mathf.Max(destMin, destMax));
	}

	/// <summary>
	/// For a falling range (destMin above destMax): the source's low end gives destMin, its high
	/// end destMax, clamped.
	/// </summary>
	public static float ScaleValueInvertedWithSourceClamped(float value, float sourceMin, float sourceMax, float destMin, float destMax)
	{
		return ScaleValueWithSourceClamped(value, sourceMin, sourceMax, destMin, destMax);
	}

	/// <summary>
	/// True in percent out of 100 cases.
	/// </summary>
	public static bool GetRandomBool(int percent)
	{
		return Random.Range(0, 100) < percent;
	}

	/// <summary>
	/// The direction's angle in degrees, counter-clockwise from the x axis: 0 to 360, or -180 to
	/// 180 when signed. A zero vector gives 0.
	/// </summary>
	public static float VectorToAngle(Vector2 vector, bool signed)
	{
		float angle = Mathf.Atan2(vector.y, vector.x) * Mathf.Rad2Deg;
		if (!signed && angle < 0f)
		{
			angle += 360f;
		}
		return angle;
	}
}
