using System.Collections.Generic;

/// <summary>
/// A reward waiting in the inventory, read from the custom data of its item instance: texts for
/// the popup and the currencies and items it grants.
/// </summary>
public class GameEnginePlayerAccountReward
{
	public string Id;
	public string Title;
	public string Description;
	public string Button;
	public Dictionary<string, uint> Currency;
	public List<string> Items;

	public GameEngineItemInstance itemInstance;
	public GameEngineRewardItem itemDefinition;
}
