using System;
using System.Collections.Generic;
using PlayFab.ClientModels;

/// <summary>
/// One inventory instance of an item the player owns, as the server reported it.
/// </summary>
public class GameEngineItemInstance
{
	public string instanceId;
	public Dictionary<string, string> customData;
	public GameEngineItemDefinition itemDefinition;
	public DateTime? purchaseDate;
	public DateTime? expiration;
	public int? remainingUses;

	public GameEngineItemInstance(GameEngineItemDefinition itemDefinition_, ItemInstance itemInstance)
	{
		itemDefinition = itemDefinition_;
		instanceId = itemInstance.ItemInstanceId;
		customData = itemInstance.CustomData;
		purchaseDate = itemInstance.PurchaseDate;
		expiration = itemInstance.Expiration;
		remainingUses = itemInstance.RemainingUses;
	}
}
