using System;
using UnityEngine;

/// <summary>
/// One online event of a game mode, found by its ID.
/// </summary>
[Serializable]
public class EventDefinition : ScriptableObject
{
	public string eventID;
}
