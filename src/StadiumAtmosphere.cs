/*
 * Serializable pairing of an audio clip with a priority defaulting to 100.
 */
using UnityEngine;

[System.Serializable]
public class StadiumAtmosphere {
	public AudioClip clip;
	public int priority = 100;
}
