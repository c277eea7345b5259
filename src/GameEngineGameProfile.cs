using UnityEngine;

/// <summary>
/// Generic base so each profile subclass is its own singleton type.
/// </summary>
public abstract class GameEngineGameProfile<T> : GameEngineSingleton<T> where T : GameEngineGameProfile<T>
{
}
