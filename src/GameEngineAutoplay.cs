using System;
using UnityEngine;

/// <summary>
/// Lets the game play itself (menus click their way through, matches run AI against AI), for
/// testing. Debug builds allow it, and any build started with the argument "AutoPlay".
/// </summary>
public abstract class GameEngineAutoplay<T> : GameEngineSingleton<T> where T : GameEngineAutoplay<T>
{
	[HideInInspector] public bool isAutoplayActive;

	public bool canAutoplayBeEnabled
	{
		get
		{
			return GameEngineSingleton<GameProfile>.Instance.isDebugBuild || Array.IndexOf(Environment.GetCommandLineArgs(), "AutoPlay") >= 0;
		}
	}

	public bool EnableAutoplay()
	{
		if (!canAutoplayBeEnabled)
		{
			return false;
		}
		isAutoplayActive = true;
		return true;
	}

	/// <summary>
	/// Whether autoplay may act on the menu now: open, not closing, taking input and, with
	/// onlyTopMenu, the menu on top.
	/// </summary>
	public bool IsMenuInteractable(GameEngineMenu menu, bool onlyTopMenu)
	{
		if (menu == null || !menu.IsOpen || menu.IsClosing || !menu.IsInteractable())
		{
			return false;
		}
		return !onlyTopMenu || (GameEngineMenuManager.menuManager != null && GameEngineMenuManager.menuManager.CurrentMenu == menu);
	}
}
