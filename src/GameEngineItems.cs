using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the singleton that knows every item definition by ID: looks them up, keeps their
/// inventory instances in step and unlocks reward items when their condition is met.
/// </summary>
public abstract class GameEngineItems<T> : GameEngineSingleton<T> where T : GameEngineSingleton<T>
{
	public event Action<GameEngineItemDefinition> onItemUnlockedByReward;

	protected List<GameEngineItemDefinition> items;

	public virtual void Awake()
	{
		items = new List<GameEngineItemDefinition>();
	}

	/// <summary>
	/// Registers a definition; a second definition with the same ID is ignored.
	/// </summary>
	public void AddItem(GameEngineItemDefinition itemDefinition)
	{
		if (itemDefinition == null || items.Contains(itemDefinition))
		{
			return;
		}

		if (!string.IsNullOrEmpty(itemDefinition.itemID) && GetItemDefinitionByID(itemDefinition.itemID) != null)
		{
			return;
		}

		items.Add(itemDefinition);
	}

	public GameEngineItemDefinition GetItemDefinitionByID(string itemID)
	{
		if (string.IsNullOrEmpty(itemID))
		{
			return null;
		}

		foreach (GameEngineItemDefinition item in items)
		{
			if (item.itemID == itemID)
			{
				return item;
			}
		}
		return null;
	}

	public GameEngineItemDefinition GetItemDefinitionByInAppItem(string inAppItem)
	{
		foreach (GameEngineItemDefinition item in items)
		{
			if (item.GetInAppItem() == inAppItem)
			{
				return item;
			}
		}
		return null;
	}

	/// <summary>
	/// The definition in list (all items when null) that owns the inventory instance.
	/// </summary>
	public GameEngineItemDefinition GetItemDefinitionByInstanceID(string instanceID, List<GameEngineItemDefinition> list = null)
	{
		foreach (GameEngineItemDefinition item in list ?? items)
		{
			foreach (GameEngineItemInstance instance in item.instances)
			{
				if (instance.instanceId == instanceID)
				{
					return item;
				}
			}
		}
		return null;
	}

	public void RemoveAllInstances()
	{
		foreach (GameEngineItemDefinition item in items)
		{
			item.RemoveAllInstances();
		}
	}

	/// <summary>
	/// A new catalog arrives: every item waits for its catalog entry again, so one the catalog no
	/// longer holds stays unconfigured.
	/// </summary>
	public void OnCatalogItemsReceived()
	{
		foreach (GameEngineItemDefinition item in items)
		{
			item.configurationReceived = false;
		}
	}

	/// <summary>
	/// Offers the catalog configured and that are available now.
	/// </summary>
	public List<GameEngineOfferItem> GetAvailableOfferItems()
	{
		List<GameEngineOfferItem> offers = new List<GameEngineOfferItem>();
		foreach (GameEngineItemDefinition item in items)
		{
			GameEngineOfferItem offer = item as GameEngineOfferItem;
			if (offer != null && offer.IsAvailable())
			{
				offers.Add(offer);
			}
		}
		return offers;
	}

	/// <summary>
	/// Reward items with an instance in the inventory, waiting to be collected.
	/// </summary>
	public List<GameEngineRewardItem> GetAvailableRewardItems()
	{
		List<GameEngineRewardItem> rewards = new List<GameEngineRewardItem>();
		foreach (GameEngineItemDefinition item in items)
		{
			GameEngineRewardItem reward = item as GameEngineRewardItem;
			if (reward != null && reward.instancesCount > 0)
			{
				rewards.Add(reward);
			}
		}
		return rewards;
	}

	/// <summary>
	/// Range of the attribute over the items of the same kind, for drawing it as a bar; the range
	/// starts at 0 when all values are equal.
	/// </summary>
	public void GetMinMaxForItemAndAttribute(GameEngineItemDefinition itemDefinition, GameEngineItemAttribute attribute, out float min, out float max)
	{
		min = attribute.value;
		max = attribute.value;
		foreach (GameEngineItemDefinition item in items)
		{
			if (item.GetType() != itemDefinition.GetType() || item.attributes == null)
			{
				continue;
			}

			foreach (GameEngineItemAttribute other in item.attributes)
			{
				if (other.name == attribute.name)
				{
					min = Mathf.Min(min, other.value);
					max = Mathf.Max(max, other.value);
				}
			}
		}

		if (max <= min)
		{
			min = 0;
			max = Mathf.Max(max, 1);
		}
	}

	/// <summary>
	/// Counts the event (kept in storage) and unlocks each reward item whose condition now reaches
	/// its count: it is remembered as unlocked, granted on the server when logged in, and
	/// announced through onItemUnlockedByReward.
	/// </summary>
	public void AccountForReward(RewardConditionType condition, object parameter = null)
	{
		GameEnginePropertyList plist = GameEngineSingleton<GameEngineStorage>.Instance.plist;
		string key = "RewardCondition." + condition.ToString();
		int count = plist.getInt(key, 0) + 1;
		plist.setInt(key, count);
		GameEngineSingleton<GameEngineStorage>.Instance.Save();

		foreach (GameEngineItemDefinition item in items.ToArray())
		{
			if (item.rewardCondition != condition || item.unlockedOrOfflineCacheUnlocked || count < Mathf.Max(1, item.rewardConditionCount))
			{
				continue;
			}

			item.SetOfflineCacheUnlocked();

			if (GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn())
			{
				GameEngineSingleton<PlayerAccount>.Instance.GrantItem(item, null, null);
			}

			if (onItemUnlockedByReward != null)
			{
				onItemUnlockedByReward(item);
			}
		}
	}
}
