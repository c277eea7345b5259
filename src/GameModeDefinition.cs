using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A game mode as an item: its mode, the prefix of its stored match options and, for online
/// modes, its events.
/// </summary>
[CreateAssetMenu(fileName = "New Game Mode Definition", menuName = "Zendator/Create Game Mode Definition")]
[Serializable]
public class GameModeDefinition : GameEngineItemDefinition
{
	[Header("Game Mode")]
	public GameMode gameMode;
	public string storageKeyPrefix;
	public List<EventDefinition> eventDefinitions = new List<EventDefinition>();
}
