using System;
using UnityEngine;

/// <summary>
/// The game's own item definitions (trophies, character packs and the like), made as assets and
/// configured further by the catalog.
/// </summary>
[CreateAssetMenu(fileName = "New Item Definition", menuName = "Zendator/Create Item Definition")]
[Serializable]
public class ItemDefinition : GameEngineItemDefinition
{
}
