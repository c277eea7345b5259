using UnityEngine;

/// <summary>
/// Told of each body part that GameEngineAnimatedCharacter hands to physics, to set it up.
/// </summary>
public interface IGameEngineAnimatedCharacter
{
	void EnableRagdollForBody(Rigidbody body, GameEngineAnimatedCharacter character);
}
