/*
 * Debug-only holder of limiter settings that destroys itself outside debug builds.
 */
using UnityEngine;

public class FPSLimiter : MonoBehaviour {
	public string machineName;
	public int desiredFPS;
	public bool physicsAutoSimOff;
	
	void Start()
	{
		if (!GameEngineSingleton<GameProfile>.Instance.isDebugBuild)
		{
			Destroy(this);
			return;
		}
	}

	void Update()
	{
	}
}
