/*
 * Jitters the object around its start position inside the leftTop–bottomRight box, using unscaled
 * time. Y and Z share one random factor, while X uses its own.
 */
using UnityEngine;

public class FlashLights : MonoBehaviour {
	Vector3 startPosition;
	private float timer;
	public Vector3 leftTop;
	public Vector3 bottomRight;
	
	void Start () {
		startPosition = transform.position;
	}
	
	void Update () {
		timer += Time.unscaledDeltaTime;
		if(timer < 0.05f) return;
		// Restarting the timer at 0–0.02 puts the next jump 0.03–0.05 seconds later.
		timer = Random.value * 0.02f;
		Vector3 random = Vector3.Lerp(leftTop, bottomRight, Random.value);
		transform.position = startPosition + new Vector3(Mathf.Lerp(leftTop.x, bottomRight.x, Random.value), random.y, random.z);
	}
}
