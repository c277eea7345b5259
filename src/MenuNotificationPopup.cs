using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

/// <summary>
/// Popup for one account notification. ShowNotification must run before the back or action buttons,
/// since both read the notification field.
/// </summary>
public class MenuNotificationPopup : Menu {

	public Text labelAction = null;
	public Text labelTopHeader = null;
	public Text labelHeader = null;
	public Text labelDescription = null;
	public List<MenuTitleNewsImages> images = null;
	public List<MenuTitleNewsSounds> sounds = null;
	public Image image = null;
	public GameEnginePlayerAccountNotification notification = null;

	public RectTransform panelActionDesc = null;
	public Text labelActionDesc = null;
	public Image imageActionDescCoins = null;
	public Image imageActionDescCash = null;
	public Image imageActionDescStrikeThrough = null;

	public RectTransform panelBundle = null;
	public Text labelBundle = null;
	public Image imageBundleCoins = null;
	public Image imageBundleCash = null;

	public VerticalLayoutGroup layoutContent = null;
	private RectOffset layoutContentRectOffset = null;

	public RectTransform panelBack = null;
	public RectTransform panelAction = null;

	/// <summary>
	/// Snapshot the layout padding at startup, because ShowNotification overwrites the live padding
	/// and needs the original values to restore it.
	/// </summary>
	public override void Awake() {
		base.Awake();

		RectOffset padding = layoutContent.padding;
		// A new RectOffset is built so that later edits to layoutContent.padding do not also
		// change this saved copy.
		layoutContentRectOffset = new RectOffset(padding.left, padding.right, padding.top, padding.bottom);
	}

	public void ShowNotification(GameEnginePlayerAccountNotification notification_) {
		notification = notification_;
		// Marked read as soon as it is shown, even when the player never acts on it.
		notification.MarkRead();

		// hide everything first
		panelBundle.gameObject.SetActive(false);
		panelActionDesc.gameObject.SetActive(false);
		imageActionDescStrikeThrough.gameObject.SetActive(false);
		imageActionDescCash.gameObject.SetActive(false);
		imageActionDescCoins.gameObject.SetActive(false);

		// Default top header, replaced whenever the notification supplies its own.
		labelTopHeader.text = "通知";
		if (!string.IsNullOrEmpty(notification.TopHeader)) {
			labelTopHeader.text = notification.TopHeader;
		}

		labelHeader.text = notification.Title;
		if (string.IsNullOrEmpty(labelHeader.text)) {
			// hide it
			labelHeader.gameObject.SetActive(false);

			// pad for an empty title
			layoutContent.padding.top = 0;

		} else {
			labelHeader.gameObject.SetActive(true);
			layoutContent.padding.top = layoutContentRectOffset.top;
		}

		labelDescription.text = notification.Message;
		if (string.IsNullOrEmpty(labelDescription.text)) {
			// hide it
			labelDescription.gameObject.SetActive(false);

			// pad for an empty message
			layoutContent.padding.bottom = 0;
		} else {
			labelDescription.gameObject.SetActive(true);
			// The bottom padding is restored from the saved top value, not the saved bottom value.
			layoutContent.padding.bottom = layoutContentRectOffset.top;
		}

		labelAction.text = notification.ActionLabel;

		// hide it first
		image.gameObject.SetActive(false);

		// maybe show an item from an online order 
		if (notification.ItemDefinition != null) {
			// The image sources are applied in order: item sprite, then named image, then remote
			// texture. A later source that matches overrides the sprite set by an earlier one.
			image.sprite = notification.ItemDefinition.itemSprite;
			image.gameObject.SetActive(true);
		}

		// maybe show an image
		if (!string.IsNullOrEmpty(notification.Image)) {

			foreach (MenuTitleNewsImages item in images) {
				if (item.name == notification.Image) {
					image.sprite = item.sprite;
					image.gameObject.SetActive(true);
					break;
				}
			}

		}

		// maybe show a remote image
		if (notification.texture != null) {
			try {
				// If texture is not a Texture2D, the cast gives null and reading its width throws.
				// The empty catch then leaves the previous sprite in place.
				Texture2D texture = notification.texture as Texture2D;
				image.sprite = Sprite.Create(
					notification.texture,
					new Rect(0.0f, 0.0f, texture.width, texture.height),
					new Vector2(0.5f, 0.5f)
				);
			} catch (Exception) {
			}

			// This can also show a sprite left over from an earlier source or an earlier
			// notification when Sprite.Create failed.
			if (image.sprite != null) {
				image.gameObject.SetActive(true);
			}
		}

		// maybe play a sound
		if (!string.IsNullOrEmpty(notification.Sound)) {
			foreach (MenuTitleNewsSounds item in sounds) {
				if (item.name == notification.Sound) {
					GameEngineSingleton<GameEngineAudio>.Instance.PlayOneShot(item.audioClip);
					break;
				}
			}
		}

		panelBack.gameObject.SetActive(true);
		panelAction.gameObject.SetActive(true);

		// With no action label the action button is hidden, leaving back as the only way out
		// unless HideBack also hides it.
		if (string.IsNullOrEmpty(labelAction.text)) {
			panelAction.gameObject.SetActive(false);
		}

		if (notification.HideBack) {
			panelBack.gameObject.SetActive(false);
		}
	}

	void ShowOldPrice(string price, string currency) {
		panelActionDesc.gameObject.SetActive(true);
		labelActionDesc.text = price;

		if (currency == "CN") {
			imageActionDescCoins.gameObject.SetActive(true);
		} else if (currency == "CA") {
			imageActionDescCash.gameObject.SetActive(true);
		}

		imageActionDescStrikeThrough.gameObject.SetActive(true);
	}

	public override void OnMenuOpen() {
		base.OnMenuOpen();
	}

	public override void OnMenuOpened() {
		base.OnMenuOpened();
	}

	public override void UpdateAutoplay() {
		base.UpdateAutoplay();

		// In autoplay, each update has about a 2% chance (values 0 and 1 of 0 to 99) of dismissing
		// the popup.
		if (UnityEngine.Random.Range(0, 100) < 2) {
			OnBackClicked();
		}
	}

	public override void OnMenuClosed() {
		base.OnMenuClosed();
	}

	public void OnBackClicked() {

		// special exception Reward type notifications have only a granted action
		if (notification.Type == GameEnginePlayerAccountNotification.NotificationType.Reward) {

			// use different action for reward type
			PerformAction();
			return;

		}

		// should we show the grey phone glow?
		if (notification.CanShowInMessageCenter()) {
			GameObject menuHeader = GameObject.FindGameObjectWithTag("MenuHeader");
			if (menuHeader != null && menuHeader.activeSelf) {
				var menuBase = menuHeader.GetComponent<MenuHeader>();
				if (menuBase != null) {
					menuBase.AnimateAddMessageCenter();
				}
			}
		}

		GameEngineSingleton<GameEngineAudio>.Instance.Click();
		// Marked complete without the true flag, unlike every path in PerformAction.
		notification.MarkComplete();

		menuManager.PopMenu();
	}

	public void PerformAction() {

		// Currency analytics are sent only when both the reward currency and the analytics name
		// are set, and this happens before any action runs.
		if (!string.IsNullOrEmpty(notification.RewardCurrency) && !string.IsNullOrEmpty(notification.AnalyticsName)) {
			GameEngineSingleton<GameEngineAnalytics>.Instance.VirtualCurrencyChanged(notification.RewardCurrencyValue, notification.RewardCurrency, null, notification.Type.ToString(), notification.AnalyticsName);
		}

		// open the coin store
		if (notification.Action == "StoreCoin") {
			// pop this menu
			menuManager.PopMenu(true);

			// push menu items to end
			menuManager.ShowMenu(menuManager.menuItems);

			// but then push the store onto it
			menuManager.menuItems.ShowCurrency("CN");

			notification.MarkComplete(true);
			return;
		}

		// open the cash store
		if (notification.Action == "StoreCash") {
			// pop this menu
			menuManager.PopMenu(true);

			// push menu items to end
			menuManager.ShowMenu(menuManager.menuItems);

			// but then push the store onto it
			menuManager.menuItems.ShowCurrency("CA");

			notification.MarkComplete(true);
			return;
		}

		// open the character pack category
		if (notification.Action == "StoreItems") {
			// pop this menu
			menuManager.PopMenu(true);

			// push menu items to end
			menuManager.ShowMenu(menuManager.menuItems);

			// but then push the store onto it
			menuManager.menuItems.ShowCategoryFor("CharacterPack");

			notification.MarkComplete(true);
			return;
		}

		// open an external url
		if (notification.Action == "OpenURL") {
			Debug.Log("devlog-Notification-打开外部链接");

			Application.OpenURL(GameEngineSingleton<GameEngine>.Instance.MakeAffiliateLink(notification.ActionParam));
			menuManager.PopMenu();
			notification.MarkComplete(true);
			return;
		}

		// show a rewarded video
		if (notification.Action == "WatchVideo") {

			// Everything in this callback runs only after the video reward, so a skipped or failed
			// video leaves the popup open and the notification incomplete.
			GameEngineSingleton<GameEngineAds>.Instance.ShowRewardedVideo(this, "Notification ", () => {
				// hide this popup
				menuManager.PopMenu(true);

				notification.MarkComplete(true);

				// special case where we are just paying nothing but this is a video
				if (notification.RewardItem == null && notification.StoreItem != null && notification.StoreItem.prices.purchasePrice == 0) {
					ShowPurchasingSpinner(null);

					GameEngineSingleton<PlayerAccount>.Instance.PurchaseItem(notification.StoreItem, (result) => {
						// unblock screens
						HideSpinner();
					}, (error_) => {
						// unblock screens
						HideSpinner();
					});
				}
			});
			return;
		}

		// show the login menu
		if (notification.Action == "LoginUser") {
			// pop this menu
			menuManager.PopMenu(true);

			// push the login menu on
			menuManager.PushMenu(menuManager.menuLoginZendator);

			notification.MarkComplete(true);
			return;
		}

		// show the login menu and link to facebook
		if (notification.Action == "LinkToFacebook") {
			// pop this menu
			menuManager.PopMenu(true);

			// push the login menu on
			if (GameEngine.buildConfiguration.isFacebookSDKSupported) {
				menuManager.PushMenu(menuManager.menuLoginZendator, null, () => {
					menuManager.menuLoginZendator.OnLoginFacebook();
				}, null, () => {
				});
			}

			notification.MarkComplete(true);
			return;
		}

		// Fallback for empty or unknown actions: complete and close.
		notification.MarkComplete(true);

		// always just go back after reward is granted
		menuManager.PopMenu();
	}

	public void OnActionClicked() {
		GameEngineSingleton<GameEngineAudio>.Instance.Click();
		PerformAction();
	}

}
