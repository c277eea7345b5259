/*
 * Menu that lists what a player receives (currencies, spins, XP and catalog items) as nodes in
 * listContent, then fills its labels and plays audio. Each Show method sets the reward/item pair
 * that selects the mode, clears the list, and adds nodes through the Add*Node helpers, which all
 * end in AddNode. Every Show method except ShowItemContent then calls SetMetadata. OnMenuOpening
 * resets buttons, labels, the node counter and the animation flags, so labels set before it are
 * cleared. Action buttons route to OnActionClicked, which consumes a pending reward through a
 * cloud script before closing the menu or running the button's own callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameEngineRewardPopup : Menu
{
	public Image image;

	/// <summary>
	/// At most one of item and reward is non-null. Each Show method assigns one and nulls the other
	/// (ShowVirtualCurrency nulls both), which decides the branch taken by SetMetadata and
	/// OnActionClicked.
	/// </summary>
	private GameEngineItemDefinition item;

	private GameEnginePlayerAccountReward reward;

	public AudioClip audioClipAnimated;

	public RectTransform listContent;

	public Sprite imageCoins;

	public Sprite imageCash;

	public Sprite imageEnergy;

	public Sprite imageSpin;

	public Sprite imageXP;

	public Text labelTitle;

	public Text labelHeader;

	public Text labelDescription;

	public Text labelButton;

	public bool enableAnimation = true;

	public bool enableEffects = true;

	/// <summary>
	/// Index of the next node, used to stagger animations by 0.4 s each. Only OnMenuOpening resets
	/// it; the Show methods do not.
	/// </summary>
	private int nodeCount;

	/// <summary>
	/// Permanent button in panelButtons. RemoveButtons destroys every other button except this one.
	/// </summary>
	public RewardButton buttonDefault;

	public RewardButton buttonPrefab;

	public RectTransform panelButtons;

	public GameEngineRewardPopupNode prefabRewardsNode;

	public GameEngineRewardPopupNodeCurrency prefabRewardsNodeCurrency;

	public ParticleSystem particleSystemBackground;

	public override void Awake()
	{
		base.Awake();
	}

	/// <summary>
	/// Leaves buttonDefault as the only active button and the only initial selectable.
	/// </summary>
	public void RemoveButtons()
	{
		Button[] buttons = panelButtons.GetComponentsInChildren<Button>();
		if (buttons != null && buttons.Length > 0)
		{
			foreach (Button button in buttons)
			{
				if (!(button.gameObject == buttonDefault.gameObject))
				{
					UnityEngine.Object.Destroy(button.gameObject);
				}
			}
		}
		buttonDefault.gameObject.SetActive(true);
		initialSelectables = new List<Selectable>();
		initialSelectables.Add(buttonDefault.GetComponent<Selectable>());
	}

	/// <summary>
	/// The new button clicks through OnActionClicked, which runs onClicked in place of popping the
	/// menu. The initial selectables are rebuilt with buttonDefault first, then every other Button
	/// under panelButtons. That includes the new one when it is active, because it is parented
	/// before the scan.
	/// </summary>
	public RewardButton AddButton(string caption, Action onClicked)
	{
		RewardButton rewardButton = UnityEngine.Object.Instantiate(buttonPrefab.gameObject).GetComponent<RewardButton>();
		rewardButton.labelText.text = caption;
		rewardButton.onClicked = OnActionClicked;
		rewardButton.onCustomClicked = onClicked;
		rewardButton.GetComponent<GameEngineKeyHandler>().enabled = false;
		rewardButton.transform.SetParent(panelButtons.transform, worldPositionStays: false);
		initialSelectables = new List<Selectable>();
		initialSelectables.Add(buttonDefault.GetComponent<Selectable>());
		Button[] buttons = panelButtons.GetComponentsInChildren<Button>();
		if (buttons != null && buttons.Length > 0)
		{
			foreach (Button button in buttons)
			{
				if (!(button.gameObject == buttonDefault.gameObject))
				{
					initialSelectables.Add(button.GetComponent<Selectable>());
				}
			}
		}
		return rewardButton;
	}

	/// <summary>
	/// For CN and CA, the node's Set also adds the amount to the local balance, so this call both
	/// displays and grants it. EN is only displayed.
	/// </summary>
	public void AddCurrencyNode(Sprite sprite, uint amount, string currency)
	{
		UnityEngine.Debug.Log("tiko-GameEngineRewardPopup-获得奖励--AddCurrencyNode：" + currency);
		GameEngineRewardPopupNodeCurrency node = UnityEngine.Object.Instantiate(prefabRewardsNodeCurrency.gameObject).GetComponent<GameEngineRewardPopupNodeCurrency>();
		node.Set(sprite, null, amount, currency);
		AddNode(node);
	}

	/// <summary>
	/// Uses the currency node prefab with the code XP, which Set logs but does not credit.
	/// </summary>
	public void AddXPNode(Sprite sprite, uint amount)
	{
		UnityEngine.Debug.Log("tiko-GameEngineRewardPopup-获得奖励--AddXPNode");
		GameEngineRewardPopupNodeCurrency node = UnityEngine.Object.Instantiate(prefabRewardsNodeCurrency.gameObject).GetComponent<GameEngineRewardPopupNodeCurrency>();
		node.Set(sprite, null, amount, "XP");
		AddNode(node);
	}

	/// <summary>
	/// Adds nothing, and does not advance nodeCount, when MyAdvertisementManager.isMyGame is true.
	/// Its fixed label is not one of the names Set maps, so the node shows Set's fallback text.
	/// </summary>
	public void AddSpinNode(Sprite sprite, uint amount)
	{
		UnityEngine.Debug.Log("tiko-GameEngineRewardPopup-获得奖励Spin--AddSpinNode");
		if (!MyAdvertisementManager.isMyGame)
		{
			GameEngineRewardPopupNode node = UnityEngine.Object.Instantiate(prefabRewardsNode.gameObject).GetComponent<GameEngineRewardPopupNode>();
			node.Set(sprite, "旋转", amount, null);
			AddNode(node);
		}
	}

	/// <summary>
	/// Prefers the item's own rewardPopupNodePrefab over the generic one. Set adds count to the
	/// PlayerPrefs entry keyed by itemID. OnNodeAdded runs after AddNode, so by then the node
	/// already has its menuReward and parent.
	/// </summary>
	public void AddItemNode(GameEngineItemDefinition itemDefinition, int count)
	{
		UnityEngine.Debug.Log("tiko-GameEngineRewardPopup-获得奖励--AddItemNode");
		GameEngineRewardPopupNode node = ((!(itemDefinition.rewardPopupNodePrefab != null)) ? UnityEngine.Object.Instantiate(prefabRewardsNode.gameObject).GetComponent<GameEngineRewardPopupNode>() : UnityEngine.Object.Instantiate(itemDefinition.rewardPopupNodePrefab.gameObject).GetComponent<GameEngineRewardPopupNode>());
		node.Set(itemDefinition.itemSprite, itemDefinition.itemName, (uint)count, null, itemDefinition);
		AddNode(node);
		node.OnNodeAdded(this);
	}

	/// <summary>
	/// With animation on, node n (counted from 0 since the menu opened) starts after n × 0.4 s; for
	/// example, the fourth node waits 1.2 s. With animation off, the node shows at once. menuReward
	/// is set first because Show reads menuReward.enableEffects.
	/// </summary>
	public void AddNode(GameEngineRewardPopupNode node)
	{
		node.menuReward = this;
		if (enableAnimation)
		{
			node.Animate(nodeCount * 0.4f);
		}
		else
		{
			node.Show();
		}
		node.transform.SetParent(listContent, worldPositionStays: false);
		nodeCount++;
	}

	/// <summary>
	/// Fills the labels and picks the audio clip from whichever of reward or item is set. With
	/// neither set, only the visibility and audio steps run. In the reward branch, reward.Button
	/// overrides the item's textActionButton, and the item definition's SetMetadata hook runs last,
	/// before the visibility step.
	/// </summary>
	public void SetMetadata()
	{
		AudioClip audioClip = audioClipAnimated;
		if (reward != null)
		{
			if (!string.IsNullOrEmpty(reward.itemDefinition.textActionButton))
			{
				labelButton.text = reward.itemDefinition.textActionButton;
				UnityEngine.Debug.Log("tiko--获得奖励的--labelButton==" + labelButton.text);
			}
			// A non-null Title only causes the fixed literal title to be shown. Its own text is
			// logged, not displayed.
			if (reward.Title != null)
			{
				labelTitle.text = "恭喜你获得奖励";
				UnityEngine.Debug.Log("tiko--获得奖励的--labelTitle==" + reward.Title);
			}
			// A non-null Description blanks the label, which the visibility step below then hides.
			if (reward.Description != null)
			{
				labelDescription.text = "";
				UnityEngine.Debug.Log("tiko--获得奖励的--labelDescription==" + reward.Description);
			}
			if (reward.Button != null)
			{
				labelButton.text = reward.Button;
				UnityEngine.Debug.Log("tiko--获得奖励的--labelButton==" + labelButton.text);
			}
			if (reward.itemDefinition.audioClip != null)
			{
				audioClip = reward.itemDefinition.audioClip;
			}
			reward.itemDefinition.SetMetadata(this);
		}
		else if (item != null)
		{
			// The RewardTitle and RewardDescription keys behave like reward.Title and
			// reward.Description. The SetActive(true) calls are overridden by the visibility step
			// below, so a blanked description still ends hidden. Only RewardButton's value is
			// displayed as given.
			if (GameEngineDictionaryExtensions.TryGetValue(item.itemCustomStoreData, "RewardTitle", out string value))
			{
				labelTitle.text = "恭喜你获得奖励";
				UnityEngine.Debug.Log("tiko--2获得奖励的--labelTitle==" + value);
				labelTitle.gameObject.SetActive(value: true);
			}
			if (GameEngineDictionaryExtensions.TryGetValue(item.itemCustomStoreData, "RewardDescription", out value))
			{
				labelDescription.text = "";
				UnityEngine.Debug.Log("tiko--2获得奖励的--labelDescription==" + value);
				labelDescription.gameObject.SetActive(value: true);
			}
			if (GameEngineDictionaryExtensions.TryGetValue(item.itemCustomStoreData, "RewardButton", out value))
			{
				labelButton.text = value;
				UnityEngine.Debug.Log("tiko--2获得奖励的--labelButton==" + labelButton.text);
			}
		}
		// Visibility follows the final text, so any label left empty ends up hidden, whatever
		// earlier SetActive calls did.
		labelDescription.gameObject.SetActive(!string.IsNullOrEmpty(labelDescription.text));
		labelTitle.gameObject.SetActive(!string.IsNullOrEmpty(labelTitle.text));
		// Audio plays only while animating. audioClipAnimated is the default, replaced by the
		// reward item's clip when it has one.
		if (enableAnimation && audioClip != null)
		{
			GameEngineSingleton<GameEngineAudio>.Instance.PlayOneShot(audioClip, true);
		}
	}

	/// <summary>
	/// Groups duplicate IDs into one node with a count. For [A, B, A] it adds A×2, then B×1, in
	/// order of first appearance. Working on a copy leaves the caller's list intact. IDs without a
	/// definition are dropped, and a null list adds nothing.
	/// </summary>
	public void AddItemNodes(List<string> items)
	{
		if (items == null)
		{
			return;
		}
		List<string> remainingIDs = new List<string>(items);
		while (remainingIDs.Count > 0)
		{
			string itemID = remainingIDs[0];
			// RemoveAll always removes at least the element at index 0, so the loop ends.
			int count = remainingIDs.RemoveAll((string x) => x == itemID);
			GameEngineItemDefinition itemDefinition = GameEngineSingleton<Items>.Instance.GetItemDefinitionByID(itemID);
			if (itemDefinition != null)
			{
				AddItemNode(itemDefinition, count);
			}
		}
	}

	/// <summary>
	/// reward_ must be non-null, since reward.Id is read at once. Logs a RewardShow event, then
	/// rebuilds the list from reward.Currency and reward.Items.
	/// </summary>
	public void ShowReward(GameEnginePlayerAccountReward reward_)
	{
		UnityEngine.Debug.Log("tiko--获得奖励-GameEngineRewardPopUp--ShowReward");
		reward = reward_;
		item = null;
		GameEngineSingleton<PlayerAccount>.Instance.WriteRewardEvent("RewardShow", "player_reward_show", reward.Id);
		GameEngineMisc.DestroyChildGameObjects(listContent, true, true, true);
		if (reward.Currency != null)
		{
			foreach (KeyValuePair<string, uint> currencyEntry in reward.Currency)
			{
				string currencyCode = currencyEntry.Key;
				uint amount = currencyEntry.Value;
				// Codes are matched exactly. Any code other than CA, CN, EN, SP and XP adds no
				// node.
				if (currencyCode == "CA")
				{
					AddCurrencyNode(imageCash, amount, "CA");
				}
				if (currencyCode == "CN")
				{
					AddCurrencyNode(imageCoins, amount, "CN");
				}
				if (currencyCode == "EN")
				{
					AddCurrencyNode(imageEnergy, amount, "EN");
				}
				if (currencyCode == "SP")
				{
					AddSpinNode(imageSpin, amount);
				}
				if (currencyCode == "XP")
				{
					AddXPNode(imageXP, amount);
				}
			}
		}
		// Items are added after currencies, so they come later in the animation stagger.
		AddItemNodes(reward.Items);
		SetMetadata();
	}

	/// <summary>
	/// Clears both reward and item, so SetMetadata leaves the label text alone and only sets
	/// visibility and possibly plays audioClipAnimated.
	/// </summary>
	public void ShowVirtualCurrency(string currency, uint amount)
	{
		reward = null;
		item = null;
		GameEngineMisc.DestroyChildGameObjects(listContent, true, true, true);
		if (currency == "CA")
		{
			AddCurrencyNode(imageCash, amount, "CA");
		}
		if (currency == "CN")
		{
			AddCurrencyNode(imageCoins, amount, "CN");
		}
		if (currency == "EN")
		{
			AddCurrencyNode(imageEnergy, amount, "EN");
		}
		if (currency == "SP")
		{
			AddSpinNode(imageSpin, amount);
		}
		if (currency == "XP")
		{
			AddXPNode(imageXP, amount);
		}
		SetMetadata();
	}

	/// <summary>
	/// Preview mode. It turns off background particles, animation and effects before any node is
	/// added, so nodes appear at once with no reveal effects. It uses the caller's header and
	/// description and never calls SetMetadata, so no audio plays and no RewardShow event is
	/// written. Nodes still pass through Set, so CN and CA amounts and item counts are recorded as
	/// in the other modes.
	/// </summary>
	public void ShowItemContent(GameEngineItemDefinition item_, string header, string description, string buttonText)
	{
		UnityEngine.Debug.Log("tiko--GameEngineRewardPopup--ShowItemContent");
		particleSystemBackground.gameObject.SetActive(value: false);
		particleSystemBackground.enableEmission = false;
		enableAnimation = false;
		enableEffects = false;
		item = item_;
		reward = null;
		GameEngineMisc.DestroyChildGameObjects(listContent, true, true, true);
		List<string> items = null;
		Dictionary<string, uint> currency;
		// Container contents take precedence over bundle contents. An item with neither is listed
		// as itself with a count of 1.
		if (item.HasContainerContent())
		{
			currency = item._catalogItem.Container.VirtualCurrencyContents;
			items = item._catalogItem.Container.ItemContents;
		}
		else if (item.HasBundleContent())
		{
			currency = item._catalogItem.Bundle.BundledVirtualCurrencies;
			items = item._catalogItem.Bundle.BundledItems;
		}
		else
		{
			currency = null;
			items = new List<string>();
			items.Add(item.itemID);
		}
		// Only CA, CN and SP are listed here; EN and XP entries are skipped.
		if (currency != null)
		{
			foreach (KeyValuePair<string, uint> currencyEntry in currency)
			{
				string currencyCode = currencyEntry.Key;
				uint amount = currencyEntry.Value;
				if (currencyCode == "CA")
				{
					AddCurrencyNode(imageCash, amount, "CA");
				}
				if (currencyCode == "CN")
				{
					AddCurrencyNode(imageCoins, amount, "CN");
				}
				if (currencyCode == "SP")
				{
					AddSpinNode(imageSpin, amount);
				}
			}
		}
		AddItemNodes(items);
		if (string.IsNullOrEmpty(description))
		{
			labelDescription.gameObject.SetActive(value: false);
		}
		else
		{
			labelDescription.gameObject.SetActive(value: true);
			labelDescription.text = description;
			UnityEngine.Debug.Log("tiko--ShowItemContent--Description:" + labelDescription.text);
		}
		if (string.IsNullOrEmpty(header))
		{
			labelTitle.gameObject.SetActive(value: false);
		}
		else
		{
			labelTitle.gameObject.SetActive(value: true);
			labelTitle.text = header;
			UnityEngine.Debug.Log("tiko--ShowItemContent--labelTitle:" + labelTitle.text);
		}
		labelButton.text = "确定";
	}

	/// <summary>
	/// Resolves content the same way as ShowItemContent, but keeps animation and effects and logs
	/// RewardShow under the item ID. It lists EN as well (XP is still skipped) and finishes with
	/// SetMetadata's item branch, which reads keys from itemCustomStoreData.
	/// </summary>
	public void ShowPurchasedItem(GameEngineItemDefinition item_)
	{
		UnityEngine.Debug.Log("tiko--GameEngineRewardPopup--ShowPurchasedItem");
		item = item_;
		reward = null;
		GameEngineSingleton<PlayerAccount>.Instance.WriteRewardEvent("RewardShow", "player_reward_show", item.itemID);
		GameEngineMisc.DestroyChildGameObjects(listContent, true, true, true);
		List<string> items = null;
		Dictionary<string, uint> currency;
		if (item.HasContainerContent())
		{
			currency = item._catalogItem.Container.VirtualCurrencyContents;
			items = item._catalogItem.Container.ItemContents;
		}
		else if (item.HasBundleContent())
		{
			currency = item._catalogItem.Bundle.BundledVirtualCurrencies;
			items = item._catalogItem.Bundle.BundledItems;
		}
		else
		{
			currency = null;
			items = new List<string>();
			items.Add(item.itemID);
		}
		if (currency != null)
		{
			foreach (KeyValuePair<string, uint> currencyEntry in currency)
			{
				string currencyCode = currencyEntry.Key;
				uint amount = currencyEntry.Value;
				if (currencyCode == "CA")
				{
					AddCurrencyNode(imageCash, amount, "CA");
				}
				if (currencyCode == "CN")
				{
					AddCurrencyNode(imageCoins, amount, "CN");
				}
				if (currencyCode == "EN")
				{
					AddCurrencyNode(imageEnergy, amount, "EN");
				}
				if (currencyCode == "SP")
				{
					AddSpinNode(imageSpin, amount);
				}
			}
		}
		AddItemNodes(items);
		SetMetadata();
	}

	/// <summary>
	/// Restores the defaults on every open: only the default button, wired to OnActionClicked;
	/// empty, hidden labels; the default caption; the stagger counter at zero; and animation,
	/// effects and background particles turned back on after ShowItemContent may have turned them
	/// off.
	/// </summary>
	public override void OnMenuOpening()
	{
		base.OnMenuOpening();
		RemoveButtons();
		buttonDefault.onClicked = OnActionClicked;
		labelTitle.text = string.Empty;
		labelDescription.text = string.Empty;
		labelTitle.gameObject.SetActive(value: false);
		labelDescription.gameObject.SetActive(value: false);
		labelButton.text = "确定";
		nodeCount = 0;
		enableAnimation = true;
		enableEffects = true;
		particleSystemBackground.gameObject.SetActive(value: true);
		particleSystemBackground.enableEmission = true;
	}

	public override void OnMenuOpen()
	{
		base.OnMenuOpen();
	}

	public override void OnMenuOpened()
	{
		base.OnMenuOpened();
	}

	public override void OnMenuClosed()
	{
		UnityEngine.Debug.Log("tiko--关闭奖励PopUp界面");
		MyAdvertisementManager.OnShowNativeAds(10);
		base.OnMenuClosed();
	}

	/// <summary>
	/// With no pending reward, runs the button's custom callback or else pops the menu. With a
	/// reward, it shows a spinner, reports CA and CN to analytics, logs a consume event and calls
	/// the ConsumeReward cloud script. Both the success and failure callbacks hide the spinner and
	/// then do the same callback-or-pop step, so the menu closes even if consumption fails. Only
	/// success runs the OnConsumedReward hook.
	/// </summary>
	public void OnActionClicked(RewardButton rewardButton)
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
		if (reward != null)
		{
			ShowSpinner();
			if (reward.Currency != null)
			{
				foreach (KeyValuePair<string, uint> currencyEntry in reward.Currency)
				{
					string currencyCode = currencyEntry.Key;
					uint amount = currencyEntry.Value;
					if (currencyCode == "CA")
					{
						// The uint amount is cast to int, so values above int.MaxValue wrap to
						// negative.
						GameEngineSingleton<GameEngineAnalytics>.Instance.VirtualCurrencyChanged((int)amount, currencyCode, null, reward.itemDefinition.itemAnalyticsType, reward.itemDefinition.itemAnalyticsName);
					}
					if (currencyCode == "CN")
					{
						GameEngineSingleton<GameEngineAnalytics>.Instance.VirtualCurrencyChanged((int)amount, currencyCode, null, reward.itemDefinition.itemAnalyticsType, reward.itemDefinition.itemAnalyticsName);
					}
				}
			}
			GameEngineSingleton<PlayerAccount>.Instance.WriteRewardEvent("RewardConsume", "player_reward_consume", reward.Id);
			Dictionary<string, object> arguments = new Dictionary<string, object>();
			arguments.Add("ItemInstanceID", reward.itemInstance.instanceId);
			// Redeemed-reward items send NoRedeem=true. For other items the key is left out rather
			// than sent as false.
			if (reward.itemDefinition.isRedeemedReward)
			{
				arguments.Add("NoRedeem", true);
			}
			// The callbacks read the reward field when they run, not when the request is sent.
			GameEngineSingleton<PlayerAccount>.Instance.ExecuteCloudScript("ConsumeReward", arguments, delegate(GameEnginePlayerAccountExecuteCloudScriptResult result, Dictionary<string, object> resultArguments)
			{
				HideSpinner();
				reward.itemDefinition.OnConsumedReward(this, reward);
				if (rewardButton.onCustomClicked != null)
				{
					rewardButton.onCustomClicked();
				}
				else
				{
					menuManager.PopMenu();
				}
			}, delegate
			{
				HideSpinner();
				GameEngineSingleton<PlayerAccount>.Instance.WriteRewardEvent("RewardConsumeFailed", "player_reward_consume_failed", reward.Id);
				if (rewardButton.onCustomClicked != null)
				{
					rewardButton.onCustomClicked();
				}
				else
				{
					menuManager.PopMenu();
				}
			});
		}
		else if (rewardButton.onCustomClicked != null)
		{
			rewardButton.onCustomClicked();
		}
		else
		{
			menuManager.PopMenu();
		}
	}

	public override void UpdateAutoplay()
	{
		base.UpdateAutoplay();
	}
}
