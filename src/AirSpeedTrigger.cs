/*
 * A component that holds only a public velocity vector and defines no behaviour.
 */
using UnityEngine;

public class AirSpeedTrigger : MonoBehaviour
{
	public Vector3 targetVelocity;
}
