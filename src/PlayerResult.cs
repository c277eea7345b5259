using System;

/// <summary>
/// One player's part in the last match: who played the slot, with which character, and the goals.
/// </summary>
[Serializable]
public class PlayerResult
{
	public PlayerDefinition playerDefinition;
	public CharacterDefinition characterDefinition;
	public int score;
}
