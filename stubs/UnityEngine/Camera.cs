// Stand-in for the Unity engine: Camera (perspective projection from its Transform; nothing is drawn).
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;

		/// <summary>Screen point (pixels, z = distance along the view) of a world point, for a perspective view of the whole screen.</summary>
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 v = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float hh = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad), aspect = (float)Screen.width / Mathf.Max(1, Screen.height);
			return new Vector3((v.x / v.z / (hh * aspect) + 1f) * 0.5f * Screen.width, (v.y / v.z / hh + 1f) * 0.5f * Screen.height, v.z);
		}
	}
}
