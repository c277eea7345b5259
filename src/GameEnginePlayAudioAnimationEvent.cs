/*
 * Plays the assigned clip once through the shared audio singleton, skipping when unset.
 */
using UnityEngine;

public class GameEnginePlayAudioAnimationEvent : MonoBehaviour
{
	public AudioClip audioClip;

	public void PlayAudioAnimationEvent ()
	{
		if (audioClip != null)
		{
			GameEngineSingleton<GameEngineAudio>.Instance.PlayOneShot(audioClip);
		}
	}
}
