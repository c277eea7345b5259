using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Opens and closes the scene's menus through their IsOpen. Shown menus replace what is open;
/// pushed menus (dialogs, popups) lie on top of the current one until they are popped.
/// </summary>
public class GameEngineMenuManager : MonoBehaviour
{
	public static GameEngineMenuManager menuManager;

	[Header("Menus")]
	public MenuMain menuMain;
	public MenuGameMode menuGameMode;
	public MenuOptions menuOptions;
	public MenuShop menuItems;
	public MenuOfferPopup menuOfferPopup;
	public MenuNotificationPopup menuNotificationPopup;
	public MenuRewardPopup menuRewardPopup;
	public MenuChallengeRequest menuChallengeRequest;
	public MenuLoginZendator menuLoginZendator;
	public MenuLeaderboard menuLeaderboard;
	public MenuPlayerProfile menuPlayerProfile;
	public MenuFriends menuFriends;
	public MenuWheelFortune menuWheel;
	public MenuMessageCenter menuMessageCenter;

	// The first entry is the shown menu, the ones after it were pushed on top of it.
	List<GameEngineMenu> menuStack = new List<GameEngineMenu>();

	public GameEngineMenu CurrentMenu
	{
		get
		{
			menuStack.RemoveAll(m => m == null);
			return menuStack.Count > 0 ? menuStack[menuStack.Count - 1] : null;
		}
	}

	public virtual void Awake()
	{
		menuManager = this;
	}

	/// <summary>The menu scene opens on the main menu; its opening starts the login.</summary>
	public virtual void Start()
	{
		if (menuMain != null && CurrentMenu == null)
		{
			ShowMenu(menuMain);
		}
	}

	public static void AddMenuLocationData(Dictionary<string, object> arguments)
	{
		if (arguments == null)
		{
			return;
		}
		GameEngineMenu current = menuManager != null ? menuManager.CurrentMenu : null;
		arguments["Menu"] = current != null ? current.name : "None";
		arguments["Location"] = GameEngineSingleton<GameEngine>.Instance.location ?? string.Empty;
	}

	public void ShowMenu(GameEngineMenu menu, Action onOpen = null, Action onOpened = null, Action onClose = null, Action onClosed = null)
	{
		ShowMenu(menu, true, -1f, onOpen, onOpened, onClose, onClosed);
	}

	/// <summary>
	/// closeAll closes every menu on the stack, otherwise only the current one is replaced. A
	/// negative delay uses the menu's openDelayTime; a null menu only closes.
	/// </summary>
	public void ShowMenu(GameEngineMenu menu, bool closeAll, float delay = -1f)
	{
		ShowMenu(menu, closeAll, delay, null, null, null, null);
	}

	void ShowMenu(GameEngineMenu menu, bool closeAll, float delay, Action onOpen, Action onOpened, Action onClose, Action onClosed)
	{
		// Going back from the new menu leads to the menu that was shown, not to a popup over it.
		GameEngineMenu previous = closeAll && menuStack.Count > 0 ? menuStack[0] : CurrentMenu;
		for (int i = menuStack.Count - 1; i >= 0; i--)
		{
			GameEngineMenu closing = menuStack[i];
			if (closing != menu)
			{
				Close(closing);
			}
			menuStack.RemoveAt(i);
			if (!closeAll)
			{
				break;
			}
		}
		if (menu == null)
		{
			return;
		}
		if (menu != previous)
		{
			menu.previousMenu = previous;
		}
		menuStack.Add(menu);
		Open(menu, delay, onOpen, onOpened, onClose, onClosed);
	}

	/// <summary>
	/// Lays a menu over the current one, which keeps its state but loses navigation. Menus made
	/// without a parent (dialogs from prefabs) are put beside the current menu, drawn last.
	/// </summary>
	public void PushMenu(GameEngineMenu menu, Action onOpen = null, Action onOpened = null, Action onClose = null, Action onClosed = null)
	{
		if (menu == null)
		{
			return;
		}
		GameEngineMenu current = CurrentMenu;
		if (current == menu)
		{
			return;
		}
		if (current != null)
		{
			current.OnMenuPush();
			current.DisableNavigation();
		}
		if (menu.transform.parent == null)
		{
			Transform parent = current != null ? current.transform.parent : null;
			if (parent == null && menuMain != null)
			{
				parent = menuMain.transform.parent;
			}
			menu.transform.SetParent(parent != null ? parent : transform, false);
		}
		menu.transform.SetAsLastSibling();
		menuStack.Remove(menu);
		menuStack.Add(menu);
		menu.previousMenu = current;
		Open(menu, -1f, onOpen, onOpened, onClose, onClosed);
		if (current != null)
		{
			current.OnMenuPushed();
		}
	}

	/// <summary>
	/// Closes the top menu and gives the one below back its navigation. keepBelowInactive is for
	/// callers that show or push another menu at once: the menu below then gets neither its
	/// navigation back nor OnMenuPoped, so no queued notification pops up in between.
	/// </summary>
	public void PopMenu(bool keepBelowInactive = false)
	{
		GameEngineMenu top = CurrentMenu;
		if (top == null)
		{
			return;
		}
		menuStack.RemoveAt(menuStack.Count - 1);
		GameEngineMenu below = CurrentMenu;
		if (below != null)
		{
			below.OnMenuPop(top);
		}
		Close(top);
		if (below != null && !keepBelowInactive)
		{
			below.EnableNavigation();
			below.OnMenuPoped(top);
		}
	}

	/// <summary>
	/// Closes a menu wherever it lies on the stack; the top one is popped as usual.
	/// </summary>
	public void CloseMenu(GameEngineMenu menu)
	{
		if (menu == null)
		{
			return;
		}
		if (menu == CurrentMenu)
		{
			PopMenu();
		}
		else if (menuStack.Remove(menu))
		{
			Close(menu);
		}
	}

	public void BackMenu()
	{
		GameEngineMenu current = CurrentMenu;
		if (current != null && current.previousMenu != null)
		{
			ShowMenu(current.previousMenu);
		}
	}

	/// <summary>
	/// Loads a level. Unless immediately is set, the scene loads once the menu it is started from
	/// has faded out. The menus go with the menu scene: they fade out but are not left one by one,
	/// so what a menu does when it is left (the online match menu disconnects) doesn't happen.
	/// </summary>
	public void StartGame(GameEngineMenu fromMenu, string sceneName, bool immediately)
	{
		GameEngineSingleton<GameProfile>.Instance.startedLevelScene = true;
		bool waitForClose = !immediately && fromMenu != null && fromMenu.IsOpen;
		if (waitForClose)
		{
			fromMenu.onMenuClosed = () => SceneManager.LoadScene(sceneName);
		}
		if (fromMenu != null && !menuStack.Contains(fromMenu))
		{
			menuStack.Add(fromMenu);
		}
		foreach (GameEngineMenu menu in menuStack)
		{
			menu.IsClosing = true;
			menu.IsOpen = false;
		}
		menuStack.Clear();
		if (!waitForClose)
		{
			SceneManager.LoadScene(sceneName);
		}
	}

	void Open(GameEngineMenu menu, float delay, Action onOpen, Action onOpened, Action onClose, Action onClosed)
	{
		menu.IsClosing = false;
		menu.onMenuOpen = onOpen;
		menu.onMenuOpened = onOpened;
		menu.onMenuClose = onClose;
		menu.onMenuClosed = onClosed;
		menu.gameObject.SetActive(true);
		menu.OnMenuOpening();
		// OnMenuOpening may show another menu itself (MenuMain going back to a menu after a
		// match); then this one is no longer to be opened.
		if (!menuStack.Contains(menu) || menu.IsClosing)
		{
			return;
		}
		if (delay < 0f)
		{
			delay = menu.openDelayTime;
		}
		if (delay > 0f)
		{
			StartCoroutine(OpenDelayed(menu, delay));
		}
		else
		{
			menu.IsOpen = true;
		}
	}

	IEnumerator OpenDelayed(GameEngineMenu menu, float delay)
	{
		// Real time, so a menu pushed while the match is paused still opens.
		yield return new WaitForSecondsRealtime(delay);
		if (menu != null && menuStack.Contains(menu) && !menu.IsClosing)
		{
			menu.IsOpen = true;
		}
	}

	void Close(GameEngineMenu menu)
	{
		if (menu == null)
		{
			return;
		}
		menu.IsClosing = true;
		menu.OnMenuClosing();
		menu.IsOpen = false;
	}
}
