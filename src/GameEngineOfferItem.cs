using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// An offer: a catalog item (ItemClass "GameEngineOfferItem") shown on the header's offer button
/// and in the offer popup until it ends (catalog custom data "EndDate", UTC) or is bought.
/// </summary>
[Serializable]
public class GameEngineOfferItem : GameEngineItemDefinition
{
	/// <summary>
	/// Where and in which colour the header shows the offer's time left over its button image.
	/// </summary>
	[Serializable]
	public class TimeLabelRect
	{
		public Vector2 anchorMin = new Vector2(0.5f, 0f);
		public Vector2 anchorMax = new Vector2(0.5f, 0f);
		public Vector2 pivot = new Vector2(0.5f, 0f);
		public Vector2 position;
		public Color colorText = Color.white;
	}

	[Header("Offer")]
	public Sprite spriteButtonImage;
	public Sprite spritePopupImage;
	public TimeLabelRect rectTimeLabel = new TimeLabelRect();
	public bool hideButtonTimer;
	// The offer pops up by itself at most once in this many seconds.
	public int popupEverySeconds = 86400;

	// The bundled items still worth offering, from Prepare.
	[NonSerialized]
	public List<string> offerItems = new List<string>();

	/// <summary>
	/// Leaves out the bundled items the player owns already and can't own twice.
	/// </summary>
	public void Prepare()
	{
		offerItems = new List<string>();
		if (_catalogItem == null || _catalogItem.Bundle == null || _catalogItem.Bundle.BundledItems == null)
		{
			return;
		}
		foreach (string itemID in _catalogItem.Bundle.BundledItems)
		{
			GameEngineItemDefinition item = GameEngineSingleton<Items>.Instance.GetItemDefinitionByID(itemID);
			if (item != null && item.unlocked && !item.isStackable)
			{
				continue;
			}
			offerItems.Add(itemID);
		}
	}

	public DateTime? GetEndDate()
	{
		object value;
		DateTime endDate;
		if (itemCustomStoreData != null && itemCustomStoreData.TryGetValue("EndDate", out value) && value != null &&
			DateTime.TryParse(value.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out endDate))
		{
			return endDate;
		}
		return null;
	}

	/// <summary>
	/// True with the time left ("2 DAYS 04:10:00" or "04:10:00") while an offer with an end runs.
	/// </summary>
	public bool ExpireTimeLeft(out string timeLeft)
	{
		timeLeft = string.Empty;
		DateTime? endDate = GetEndDate();
		if (!endDate.HasValue)
		{
			return false;
		}
		TimeSpan left = endDate.Value - DateTime.UtcNow;
		if (left.TotalSeconds <= 0)
		{
			return false;
		}
		timeLeft = (left.Days > 0 ? left.Days + (left.Days == 1 ? " DAY " : " DAYS ") : string.Empty) +
			left.Hours.ToString("00") + ":" + left.Minutes.ToString("00") + ":" + left.Seconds.ToString("00");
		return true;
	}

	/// <summary>
	/// Bought here (real money or wallet) while it can't be owned twice.
	/// </summary>
	public bool IsPurchased()
	{
		if (isStackable)
		{
			return false;
		}
		return unlocked || GameEngineSingleton<GameEngineStorage>.Instance.plist.getBool("OfferPurchased." + itemID, false);
	}

	public void SetPurchased()
	{
		GameEngineSingleton<GameEngineStorage>.Instance.plist.setBool("OfferPurchased." + itemID, true);
		GameEngineSingleton<GameEngineStorage>.Instance.Save();
	}

	/// <summary>
	/// Running, not bought and still offering something; on the header button only with its image.
	/// </summary>
	public bool IsEgliable(bool forOfferButton = false)
	{
		if (!IsAvailable() || IsPurchased())
		{
			return false;
		}
		DateTime? endDate = GetEndDate();
		if (endDate.HasValue && endDate.Value <= DateTime.UtcNow)
		{
			return false;
		}
		if (HasBundleContent() && offerItems.Count == 0 && (bundledVirtualCurrencies == null || bundledVirtualCurrencies.Count == 0))
		{
			return false;
		}
		return !forOfferButton || spriteButtonImage != null;
	}

	public bool ShouldPopup()
	{
		if (!IsEgliable(false))
		{
			return false;
		}
		DateTime shown = GameEngineSingleton<GameEngineStorage>.Instance.plist.getDate("OfferPopupShown." + itemID, DateTime.MinValue);
		return (DateTime.UtcNow - shown).TotalSeconds >= popupEverySeconds;
	}

	public void SetPopupShown()
	{
		GameEngineSingleton<GameEngineStorage>.Instance.plist.setDate("OfferPopupShown." + itemID, DateTime.UtcNow);
		GameEngineSingleton<GameEngineStorage>.Instance.Save();
	}

	/// <summary>
	/// The offer as a store sells it; at its catalog price when no store lists it.
	/// </summary>
	public GameEngineStoreItem GetStoreItem()
	{
		List<GameEngineStore> stores = GameEngineSingleton<PlayerAccount>.Instance.stores;
		if (stores != null)
		{
			foreach (GameEngineStore store in stores)
			{
				GameEngineStoreItem storeItem = store.GetStoreItem(itemID);
				if (storeItem != null)
				{
					return storeItem;
				}
			}
		}
		return new GameEngineStoreItem(null, null, this);
	}
}
