/*
 * Rocks the local Z rotation between its start value and two degrees above it. Unscaled time
 * drives it, with the phase offset by startAngle converted from degrees.
 */
using UnityEngine;

public class FlagWave : MonoBehaviour {
	public int startAngle;
	private Vector3 org;
	private float start;
	private float ang;
	
	void Start() {
		org=transform.localRotation.eulerAngles;
		start=startAngle*0.017453292f;
	}
	
	void Update() {
		ang+=Time.unscaledDeltaTime*8.0f;
		transform.localRotation=Quaternion.Euler(org.x, org.y, org.z+(Mathf.Sin(start+ang)*1)+1);
	}
}
