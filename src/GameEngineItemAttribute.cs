using System;

/// <summary>
/// A named value of an item, such as a character's speed (0..100); display marks the ones shown as
/// bars.
/// </summary>
[Serializable]
public class GameEngineItemAttribute
{
	public string name;
	public float value;
	public bool display = true;
}
