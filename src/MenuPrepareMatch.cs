/*
 * Runs the pre-match screen, which shows both teams and either an entry price or a fee and prize
 * panel. One second after opening, it requests the match and, for events, also plays the fee
 * payment animation. Two flags gate the start: matchReady marks the match as cleared to begin, and
 * paymentInProgress stays set while the fee is being paid. StartGame goes ahead only when both
 * allow it and the menu is open, so whichever finishes last launches the stadium level.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuPrepareMatch : Menu
{
	public Button buttonPrev;

	public Menu menuOnlineChallenges;

	public PanelTeamLeagueSelectTeamNode teamLeft;

	public PanelTeamLeagueSelectTeamNode teamRight;

	public PanelPriceInfo panelPriceInfo;

	public PanelFeePrizeInfo panelFeePrizeInfo;

	private bool paymentInProgress;

	private bool matchReady;

	public override void OnMenuOpening()
	{
		base.OnMenuOpening();
		panelFeePrizeInfo.panelFeeInfo.coinMover.Reset();
		panelPriceInfo.coinMover.Reset();
		// The price labels start fully transparent and fade in over 0.2 seconds from OnMenuOpened.
		panelFeePrizeInfo.panelFeeInfo.labelPrice.GetComponent<CanvasGroup>().alpha = 0f;
		panelFeePrizeInfo.panelPrizeInfo.labelPrice.GetComponent<CanvasGroup>().alpha = 0f;
	}

	public override void OnMenuOpen()
	{
		base.OnMenuOpen();
		if (GameEngineSingleton<GameProfile>.Instance.selectedEventConfiguration != null)
		{
			panelPriceInfo.gameObject.SetActive(false);
			panelFeePrizeInfo.gameObject.SetActive(true);
			panelFeePrizeInfo.panelFeeInfo.SetPrice(0);
			panelFeePrizeInfo.panelPrizeInfo.SetPrice(0);
		}
		else
		{
			panelPriceInfo.gameObject.SetActive(true);
			panelFeePrizeInfo.gameObject.SetActive(false);
			panelPriceInfo.SetPrice(GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition, GameEngineSingleton<GameProfile>.Instance.selectedEventConfiguration, GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition, GameEngineSingleton<GameProfile>.Instance.selectedTeam1, GameEngineSingleton<GameProfile>.Instance.selectedTeam2, GameEngineSingleton<GameProfile>.Instance.gameSettingDifficultyLevel, false);
		}
		buttonPrev.gameObject.SetActive(false);
		// Multiplayer or logged-out games hide both price panels; StartMatch also skips the
		// account request in those same cases.
		if (GameEngineSingleton<GameProfile>.Instance.selectedNumberOfPlayers > 1 || !GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn())
		{
			panelFeePrizeInfo.gameObject.SetActive(false);
			panelPriceInfo.gameObject.SetActive(false);
		}
		teamLeft.SetTeam(GameEngineSingleton<GameProfile>.Instance.selectedTeam1, false, this);
		teamRight.SetTeam(GameEngineSingleton<GameProfile>.Instance.selectedTeam2, false, this);
		paymentInProgress = false;
		matchReady = false;
		if (GameEngineSingleton<GameProfile>.Instance.selectedEventConfiguration != null)
		{
			paymentInProgress = true;
			// Invoke finds the method by name, so StartFeeEvent and StartEvent must keep these
			// exact names.
			Invoke("StartFeeEvent", 1f);
		}
		else
		{
			Invoke("StartEvent", 1f);
		}
		// The header fades out here; only the last failure callback in StartMatch fades it back
		// in.
		menuHeader.FadeOutPanel(0.4f);
	}

	public override void OnMenuOpened()
	{
		base.OnMenuOpened();
		iTween.CanvasTo(panelFeePrizeInfo.panelFeeInfo.labelPrice.gameObject, 1f, 0.2f);
		iTween.CanvasTo(panelFeePrizeInfo.panelPrizeInfo.labelPrice.gameObject, 1f, 0.2f);
	}

	public void OnPayFeeFinished()
	{
		paymentInProgress = false;
		if (IsOpen)
		{
			// When payment finishes before the match is ready, the spinner covers the wait and
			// StartGame returns without doing anything until StartMatch succeeds.
			if (!matchReady)
			{
				ShowSpinner("PREPARING...");
			}
			StartGame();
		}
	}

	public void StartFeeEvent()
	{
		// The fee and prize animations both report to OnPayFeeFinished, and StartMatch runs at
		// once so the request overlaps the animation.
		panelFeePrizeInfo.panelFeeInfo.Pay(GameEngineSingleton<GameProfile>.Instance.selectedEventConfiguration.Fee, menuHeader, OnPayFeeFinished, true, true, 2f);
		panelFeePrizeInfo.panelPrizeInfo.Pay(GameEngineSingleton<GameProfile>.Instance.selectedEventConfiguration.Prize, menuHeader, OnPayFeeFinished, false, false, 2f);
		StartMatch();
	}

	public void StartEvent()
	{
		ShowSpinner("PREPARING...");
		StartMatch();
	}

	public void StartMatch()
	{
		// When MyAdvertisementManager.isMyGame is set, the account match request is skipped and
		// the game starts right away.
		if (MyAdvertisementManager.isMyGame) {
			Debug.Log ("devlog--开始匹配比赛了");
			matchReady = true;
			StartGame ();	
			return;
		}
		if (!GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn() || GameEngineSingleton<GameProfile>.Instance.selectedNumberOfPlayers > 1)
		{
			matchReady = true;
			StartGame();
			return;
		}
		// The callbacks cover success, missing coins, missing energy, and a final case that
		// restores the header and the Prev button, clears the return menu and shows the main menu.
		GameEngineSingleton<PlayerAccount>.Instance.StartMatch(0, delegate
		{
			matchReady = true;
			StartGame();
		}, delegate(int requiredCoins)
		{
			HideSpinner();
			if (GameEngineSingleton<GameProfile>.Instance.selectedEventConfiguration != null)
			{
				// Missing coins for an event go to the online challenges menu; otherwise the menu
				// steps back.
				menuManager.ShowMenu(menuOnlineChallenges);
			}
			else
			{
				menuManager.BackMenu();
			}
		}, delegate(int requiredEnergy)
		{
			HideSpinner();
			menuManager.BackMenu();
		}, delegate
		{
			HideSpinner();
			menuHeader.FadeInPanel(1f);
			buttonPrev.gameObject.SetActive(true);
			GameEngineSingleton<GameProfile>.Instance.returnToMenuAfterGame = null;
			menuManager.ShowMenu(menuManager.menuMain);
		});
	}

	public void StartGame()
	{
		if (matchReady && !paymentInProgress && IsOpen)
		{
			if (panelFeePrizeInfo.panelFeeInfo.coinMover.IsActive())
			{
				// Retries every 0.2 seconds while the fee coin animation is still running, so the
				// level never loads in the middle of the animation.
				Invoke("StartGame", 0.2f);
				return;
			}
			// Clearing matchReady makes any later StartGame call do nothing, for example a second
			// OnPayFeeFinished callback.
			matchReady = false;
			ShowSpinner("LOADING...", -1f);
			// After the match, the game returns to the match result menu.
			GameEngineSingleton<GameProfile>.Instance.returnToMenuAfterGame = "MenuMatchResult";
			menuManager.StartGame(this, "Level_Stadium1", false);
		}
	}

	public void OnBackClicked()
	{
		menuManager.BackMenu();
	}

	public void OnHomeClicked()
	{
		menuManager.ShowMenu(menuManager.menuGameMode);
	}
}
