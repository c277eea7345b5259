/*
 * Shows the signed-in player's profile and picks which account-link buttons appear, based on
 * whether the account is a guest and whether it already uses Facebook. While the menu is open, it
 * listens to the static login and account-updated events so the view redraws when account state
 * changes. It also redraws when a menu pushed from it, such as the login menu, is popped. The
 * account ID seen at opening decides where Back goes.
 */
using UnityEngine.Events;
using UnityEngine.UI;

public class MenuPlayerProfile : Menu
{
	public MenuLoginZendator menuLoginZendator;

	public Menu menuGameModeSelect;

	public Text labelSubTitle;

	public Button buttonLinkToFacebook;

	public Button buttonLinkZendatorID;

	public Button buttonUnlinkZendatorID;

	public string lastLoggedInUserID;

	public PanelProfile panelProfile;

	public override void Awake()
	{
		base.Awake();
	}

	public override void OnMenuOpen()
	{
		base.OnMenuOpen();
		// OnBackClicked compares against this ID to detect a login or logout made while the menu
		// was open.
		lastLoggedInUserID = GameEnginePlayerAccountPlayFab.Instance.userProfile.userPlayerAccountID;
		GameEnginePlayerAccount<PlayerAccount>.onPlayerLogin += OnPlayerLogin;
		GameEnginePlayerAccount<PlayerAccount>.onAccountInfoUpdated += UpdateProfile;
		// Requests fresh account data; if that raises onAccountInfoUpdated, the subscription above
		// redraws the profile.
		PlayerAccount.Instance.UpdateAccountData(null, null);
		UpdateProfile();
	}

	public override void OnMenuClosed()
	{
		// Unsubscribing pairs with the subscriptions in OnMenuOpen; otherwise the static events
		// would keep calling into this menu after it closes.
		GameEnginePlayerAccount<PlayerAccount>.onPlayerLogin -= OnPlayerLogin;
		GameEnginePlayerAccount<PlayerAccount>.onAccountInfoUpdated -= UpdateProfile;
		base.OnMenuClosed();
	}

	public void OnBackClicked()
	{
		GameEngineAudio.Instance.Click();
		// If the account changed while open, for example ID A at opening and ID B now, the menu
		// jumps to menuGameModeSelect instead of going back.
		if (lastLoggedInUserID != GameEnginePlayerAccountPlayFab.Instance.userProfile.userPlayerAccountID)
		{
			menuManager.ShowMenu(menuGameModeSelect);
		}
		else
		{
			menuManager.BackMenu();
		}
	}

	public void OnHomeClicked()
	{
		GameEngineAudio.Instance.Click();
		menuManager.ShowMenu(menuManager.menuGameMode);
	}

	public void OnPlayerLogin()
	{
		HideSpinner();
		UpdateProfile();
	}

	public void UpdateProfile()
	{
		panelProfile.ShowProfile(PlayerAccount.Instance.userProfile);
		if (PlayerAccount.Instance.IsGuest())
		{
			buttonLinkToFacebook.gameObject.SetActive(false);
			buttonLinkZendatorID.gameObject.SetActive(true);
			buttonUnlinkZendatorID.gameObject.SetActive(false);
			labelSubTitle.text = "登录以保存/恢复您的进程，并使用一个玩家名和化身";
		}
		else
		{
			buttonLinkZendatorID.gameObject.SetActive(false);
			buttonUnlinkZendatorID.gameObject.SetActive(true);
			labelSubTitle.text = string.Empty;
			// A non-guest account shows the Facebook button only when the build supports the
			// Facebook SDK and the profile is not already a Facebook account.
			if (!GameEngine.buildConfiguration.isFacebookSDKSupported)
			{
				buttonLinkToFacebook.gameObject.SetActive(false);
			}
			else if (PlayerAccount.Instance.userProfile.IsFacebookAccount())
			{
				buttonLinkToFacebook.gameObject.SetActive(false);
			}
			else
			{
				buttonLinkToFacebook.gameObject.SetActive(true);
			}
		}
		// Pending purchases are processed on every refresh, including each login, each account
		// update and each return from a popped menu.
		GameEngineInAppPurchase.Instance.ProcessPendingPurchases();
	}

	public void OnLinkZendatorID()
	{
		GameEngineAudio.Instance.Click();
		menuManager.PushMenu(menuLoginZendator);
	}

	public void OnUnlinkZendatorID()
	{
		GameEngineAudio.Instance.Click();
		// Only the second callback given to LogOut hides the spinner; the first callback does
		// nothing.
		ShowSpinner(null, -1f);
		PlayerAccount.Instance.LogOut(delegate(GameEnginePlayerAccountLogOutResult result)
		{
		}, delegate
		{
			HideSpinner();
		});
	}

	public override void OnMenuPoped(GameEngineMenu popedMenu = null)
	{
		base.OnMenuPoped(popedMenu);
		UpdateProfile();
	}

	public void OnLinkToFacebook()
	{
		GameEngineAudio.Instance.Click();
		// One callback starts the Facebook login on the pushed menu; the last one shows or hides
		// the Facebook button depending on whether the profile is now a Facebook account.
		menuManager.PushMenu(menuLoginZendator, null, delegate
		{
			menuLoginZendator.OnLoginFacebook();
		}, null, delegate
		{
			if (PlayerAccount.Instance.userProfile.IsFacebookAccount())
			{
				buttonLinkToFacebook.gameObject.SetActive(false);
			}
			else
			{
				buttonLinkToFacebook.gameObject.SetActive(true);
			}
		});
	}
}
