using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A message to the player: title news or a notification from the player's read-only data, read
/// from JSON. It pops up once per session until it is completed; read and complete are kept in
/// storage by its Id.
/// </summary>
public class GameEnginePlayerAccountNotification
{
	[Flags]
	public enum NotificationType
	{
		Notification = 1,
		News = 2,
		Challenge = 4,
		Offer = 8,
		Reward = 16
	}

	public string Id;
	public DateTime Timestamp;
	public bool IsTitleNews;
	public NotificationType Type = NotificationType.Notification;
	public string Sound;
	public string TopHeader;
	public string Title;
	public string Message;
	public string ActionLabel;
	public string Action;
	public string ActionParam;
	public string Image;
	/// <summary>
	/// An image to download and show.
	/// </summary>
	public string ImageURL;
	public bool HideBack;
	public string RewardCurrency;
	public int RewardCurrencyValue;
	public string AnalyticsName;
	/// <summary>
	/// The item shown with the notification, by item ID; with StoreID, the store item it offers.
	/// </summary>
	public string ItemID;
	public string StoreID;
	/// <summary>
	/// The item the notification grants, by item ID.
	/// </summary>
	public string RewardItemID;

	public Texture2D texture;
	public GameEngineItemDefinition ItemDefinition;
	public GameEngineItemDefinition RewardItem;
	public GameEngineStoreItem StoreItem;

	/// <summary>
	/// Resolves the items named by ID and starts the image download. False when the notification
	/// can't be shown in this client: no Id, or an item or store item it names is unknown.
	/// </summary>
	public bool InitNotification()
	{
		if (string.IsNullOrEmpty(Id))
		{
			return false;
		}

		if (!string.IsNullOrEmpty(ItemID))
		{
			ItemDefinition = GameEngineSingleton<Items>.Instance.GetItemDefinitionByID(ItemID);
			if (ItemDefinition == null)
			{
				return false;
			}
		}

		if (!string.IsNullOrEmpty(RewardItemID))
		{
			RewardItem = GameEngineSingleton<Items>.Instance.GetItemDefinitionByID(RewardItemID);
			if (RewardItem == null)
			{
				return false;
			}
		}

		if (!string.IsNullOrEmpty(StoreID))
		{
			GameEngineStore store = GameEngineSingleton<PlayerAccount>.Instance.GetStore(StoreID);
			StoreItem = store != null ? store.GetStoreItem(ItemID) : null;
			if (StoreItem == null)
			{
				return false;
			}
		}

		if (!string.IsNullOrEmpty(ImageURL) && texture == null)
		{
			GameEngineSingleton<PlayerAccount>.Instance.StartCoroutine(LoadTexture());
		}

		return true;
	}

	IEnumerator LoadTexture()
	{
		WWW www = new WWW(ImageURL);
		yield return www;

		if (string.IsNullOrEmpty(www.error))
		{
			texture = www.texture;
		}
	}

	string StorageKey(string state)
	{
		return "Notification_" + state + "_" + Id;
	}

	public bool IsRead()
	{
		return GameEngineSingleton<GameEngineStorage>.Instance.plist.getBool(StorageKey("Read"));
	}

	public bool IsComplete()
	{
		return GameEngineSingleton<GameEngineStorage>.Instance.plist.getBool(StorageKey("Complete"));
	}

	/// <summary>
	/// Shown: read for the message center, and not popped up again in this session.
	/// </summary>
	public void MarkRead()
	{
		if (!GameEngineSingleton<PlayerAccount>.Instance.notificationShownInSession.Contains(Id))
		{
			GameEngineSingleton<PlayerAccount>.Instance.notificationShownInSession.Add(Id);
		}
		GameEngineSingleton<GameEngineStorage>.Instance.plist.setBool(StorageKey("Read"), true);
		GameEngineSingleton<GameEngineStorage>.Instance.Save();
	}

	/// <summary>
	/// Done with: it doesn't pop up any more. With actionPerformed its action has been taken, so it
	/// also leaves the message center.
	/// </summary>
	public void MarkComplete(bool actionPerformed = false)
	{
		MarkRead();
		GameEngineSingleton<GameEngineStorage>.Instance.plist.setBool(StorageKey("Complete"), true);
		if (actionPerformed)
		{
			GameEngineSingleton<GameEngineStorage>.Instance.plist.setBool(StorageKey("Done"), true);
		}
		GameEngineSingleton<GameEngineStorage>.Instance.Save();
	}

	public bool CanShowNotification()
	{
		if (IsComplete())
		{
			return false;
		}
		return !GameEngineSingleton<PlayerAccount>.Instance.notificationShownInSession.Contains(Id);
	}

	/// <summary>
	/// News and plain notifications stay in the message center until their action is taken;
	/// offers, rewards and challenges only pop up.
	/// </summary>
	public bool CanShowInMessageCenter()
	{
		if ((Type & (NotificationType.Notification | NotificationType.News)) == 0)
		{
			return false;
		}
		return !GameEngineSingleton<GameEngineStorage>.Instance.plist.getBool(StorageKey("Done"));
	}
}
