using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The offer popup: an offer's name, text, picture, content and time left, bought through its shop
/// tile as in the shop. Opened from the header's offer button it can also page through the other
/// offers.
/// </summary>
public class GameEngineMenuOfferPopup : Menu, GameEngineShopItemInterface
{
	public Text labelTitle;
	public Text labelDescription;
	public Text labelTimeLeft;
	public Image imageOffer;

	public RectTransform panelContent;
	public OfferPurchasedNode prefabContentNode;

	public GameEngineShopItemPurchasable shopItem;

	public Button buttonNext;
	public Button buttonPrev;

	[System.NonSerialized]
	public GameEngineOfferItem offer;

	public void ShowOffer(GameEngineOfferItem offer_, bool fromOfferButton = true)
	{
		offer = offer_;
		offer.Prepare();
		offer.SetPopupShown();

		labelTitle.text = offer.itemName;
		labelDescription.text = offer.itemDescription;
		Sprite sprite = offer.spritePopupImage != null ? offer.spritePopupImage : offer.itemSprite;
		if (imageOffer != null && sprite != null)
		{
			imageOffer.sprite = sprite;
		}

		BuildContent();

		shopItem.shopInterface = this;
		shopItem.SetStoreItem(offer.GetStoreItem());

		bool browse = fromOfferButton && GameEngineSingleton<PlayerAccount>.Instance.GetCountOffers(false) > 1;
		buttonNext.gameObject.SetActive(browse);
		buttonPrev.gameObject.SetActive(browse);

		GameEngineSingleton<GameEngineAnalytics>.Instance.DesignEvent("Offer:Show:" + offer.itemID);

		UpdateTimeLeft();
		CancelInvoke("UpdateTimeLeft");
		InvokeRepeating("UpdateTimeLeft", 1f, 1f);
	}

	/// <summary>
	/// One row per bundled currency and per item still offered.
	/// </summary>
	void BuildContent()
	{
		GameEngineMisc.DestroyChildGameObjects(panelContent);

		if (offer.bundledVirtualCurrencies != null)
		{
			GameEngineRewardPopup rewardPopup = menuManager.menuRewardPopup;
			foreach (KeyValuePair<string, uint> currency in offer.bundledVirtualCurrencies)
			{
				Sprite sprite = currency.Key == "CN" ? rewardPopup.imageCoins : currency.Key == "CA" ? rewardPopup.imageCash : currency.Key == "EN" ? rewardPopup.imageEnergy : currency.Key == "SP" ? rewardPopup.imageSpin : null;
				AddContentNode(sprite, currency.Value.ToString("N0"));
			}
		}

		foreach (string itemID in offer.offerItems)
		{
			GameEngineItemDefinition item = GameEngineSingleton<Items>.Instance.GetItemDefinitionByID(itemID);
			if (item != null)
			{
				AddContentNode(item.itemSprite, item.itemName);
			}
		}
	}

	void AddContentNode(Sprite sprite, string text)
	{
		OfferPurchasedNode node = Instantiate(prefabContentNode.gameObject, panelContent).GetComponent<OfferPurchasedNode>();
		if (sprite != null)
		{
			node.image.sprite = sprite;
		}
		node.label.text = text;
	}

	/// <summary>
	/// The popup closes itself when the offer ends while it is shown.
	/// </summary>
	public void UpdateTimeLeft()
	{
		if (offer == null)
		{
			return;
		}

		string timeLeft;
		bool running = offer.ExpireTimeLeft(out timeLeft);
		labelTimeLeft.gameObject.SetActive(running);
		labelTimeLeft.text = timeLeft;

		if (!offer.IsEgliable() && IsOpen && menuManager.CurrentMenu == this)
		{
			CancelInvoke("UpdateTimeLeft");
			menuManager.PopMenu();
		}
	}

	public override void OnMenuClosed()
	{
		CancelInvoke("UpdateTimeLeft");
		base.OnMenuClosed();
	}

	public void OnNextClicked()
	{
		ShowOtherOffer(GameEngineSingleton<PlayerAccount>.Instance.GetNextOffer(offer));
	}

	public void OnPrevClicked()
	{
		ShowOtherOffer(GameEngineSingleton<PlayerAccount>.Instance.GetPrevOffer(offer));
	}

	void ShowOtherOffer(GameEngineOfferItem other)
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click();
		if (other != null && other != offer)
		{
			ShowOffer(other, true);
		}
	}

	public void OnPurchaseClicked()
	{
		shopItem.OnPurchaseClicked();
	}

	public void OnBackClicked()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click(true);
		menuManager.PopMenu();
	}

	#region GameEngineShopItemInterface implementation

	/// <summary>
	/// The bought offer is shown in the reward popup, which grants its content, and the header moves
	/// on to the next offer.
	/// </summary>
	public void ShopItemInterfaceOnItemPurchased(GameEngineShopItem item)
	{
		offer.SetPurchased();
		menuManager.PopMenu();
		menuManager.PushMenu(menuManager.menuRewardPopup);
		menuManager.menuRewardPopup.labelTitle.text = "恭喜你获得了";
		menuManager.menuRewardPopup.labelDescription.text = "让我们来玩下一个游戏吧!";
		menuManager.menuRewardPopup.enableAnimation = false;
		menuManager.menuRewardPopup.ShowPurchasedItem(offer);
		GameEngineSingleton<PlayerAccount>.Instance.SelectOffer();
	}

	/// <summary>
	/// The out-of-coins popup offers the packs for the shortfall; its shop button opens that
	/// currency in the shop.
	/// </summary>
	public void ShopItemInterfaceOnInsufficientFunds(GameEngineShopItem item, string currency, int amount)
	{
		MenuOutOfCoinsPopup menuOutOfCoinsPopup = menuManager.menuItems.menuOutOfCoinsPopup;
		menuManager.PushMenu(menuOutOfCoinsPopup);
		menuOutOfCoinsPopup.Show(currency, amount - GameEngineStoreItem.GetWalletBalance(currency), delegate
		{
			menuManager.ShowMenu(menuManager.menuItems);
			menuManager.menuItems.ShowCurrency(currency);
		});
	}

	public Menu ShopItemInterfaceGetShopHostingMenu()
	{
		return this;
	}

	#endregion
}
