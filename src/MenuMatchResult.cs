/*
 * Shows the end-of-match screen: the outcome, the score, both teams, per-team statistics, the
 * prize and up to two auto-scrolling top-player cards. OnMenuOpening sets up the player panels for
 * the mode and subscribes to page changes; OnMenuOpen decides whether to account and whether to
 * refund, then calls BuildResults. BuildResults picks the outcome, fills the labels, sends
 * analytics, starts a payout and submits the result, and finally builds the top-player cards. The
 * matchResults.didAccount flag limits this accounting to the first build of a match. Buttons stay
 * locked through UpdateInteractability while a submission or payout is running.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MenuMatchResult : Menu
{
	public Menu menuSeason;

	public Menu menuQuickGame;

	public Menu menuOnlineChallenges;

	public Menu menuOnlineTeamSelect;

	public Button buttonNext;

	public Button buttonTeamManager;

	public Image imageTeamLogoLeft;

	public Image imageTeamLogoRight;

	public Text labelTeamNameLeft;

	public Text labelTeamNameRight;

	public Text labelScore;

	public Text labelResult;

	public Text labelHeaderCenter;

	public RectTransform panelResultsScore;

	public RectTransform panelResultsStats;

	public RectTransform panelContent;

	public PanelResultsStat resultStatGoals;

	public PanelResultsStat resultStatPossession;

	public PanelResultsStat resultStatShots;

	public PanelResultsStat resultStatPasses;

	public PanelResultsStat resultStatPassesCompleted;

	public PanelResultsStat resultStatCorners;

	public PanelResultsStat resultStatPenalties;

	public ParticleSystem particleSystemWon;

	public ParticleSystem particleSystemStars;

	/// <summary>
	/// True from the start of SubmitResult until FinishMatch calls back, or at once when no
	/// accounting is done; it keeps the buttons locked.
	/// </summary>
	private bool submitResultInProgress;

	/// <summary>
	/// Set when the header fades in, so UpdateInteractability fades it in only once; it is reset
	/// only when a match is opened before being accounted.
	/// </summary>
	private bool menuHeaderEnabled;

	public PanelTeachSwipe panelTeachSwipe;

	public PanelPriceInfo panelPriceInfo;

	public PanelResultsTopPlayer prefabTopPlayer;

	public GameEngineSnapScrollView scrollView;

	/// <summary>
	/// Prize passed to FinishMatch and restored on the price panel after payout; it is zeroed on
	/// the first open of a match and set only for a win or a refund.
	/// </summary>
	private int priceMoney;

	/// <summary>
	/// Cleared when no user is logged in or for local multiplayer; when false, no payout or
	/// FinishMatch call happens and the price panel is hidden.
	/// </summary>
	private bool shouldAccount;

	/// <summary>
	/// Refund case from OnMenuOpen; it replaces the normal outcome branches in BuildResults and
	/// suppresses the top-player cards.
	/// </summary>
	private bool doRefund;

	public RectTransform panelSinglePlayer;

	public PanelPlayerNode panelPlayerNodeLeft;

	public PanelPlayerNode panelPlayerNodeRight;

	public override void OnMenuOpening()
	{
		base.OnMenuOpening();
		GameEngineSingleton<NetworkManager>.Instance.ResumeMessageQueue();
		// Removes cards built by a previous opening so they do not pile up in the scroll content.
		GameEngineMisc.DestroyChildGameObjectsOfType(panelContent.transform, typeof(PanelResultsTopPlayer));
		if (GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition.gameMode == GameMode.Online)
		{
			panelSinglePlayer.gameObject.SetActive(false);
			panelPlayerNodeLeft.gameObject.SetActive(true);
			panelPlayerNodeRight.gameObject.SetActive(true);
			// The rank shown for the local player is derived from the account's XP; the remote
			// player's name, rank, picture and country come from matchResults.
			RankInfo rankInfo = GameEngineSingleton<GameProfile>.Instance.rankDefinition.GetRankInfo(GameEngineSingleton<PlayerAccount>.Instance.userProfile.xp);
			panelPlayerNodeLeft.SetTeam(GameEngineSingleton<GameProfile>.Instance.selectedTeam1);
			panelPlayerNodeLeft.SetPlayer(GameEngineSingleton<PlayerAccount>.Instance.userProfile.userDisplayName, rankInfo.rank, GameEngineSingleton<PlayerAccount>.Instance.userProfile.userProfilePicture, GameEngineSingleton<PlayerAccount>.Instance.userProfile.userCountryCode);
			panelPlayerNodeRight.SetTeam(GameEngineSingleton<GameProfile>.Instance.selectedTeam2);
			panelPlayerNodeRight.SetPlayer(GameEngineSingleton<GameProfile>.Instance.matchResults.remotePlayerName, GameEngineSingleton<GameProfile>.Instance.matchResults.remotePlayerRank, GameEngineSingleton<GameProfile>.Instance.matchResults.remotePlayerProfileImage, GameEngineSingleton<GameProfile>.Instance.matchResults.remotePlayerCountry);
		}
		else
		{
			panelSinglePlayer.gameObject.SetActive(true);
			panelPlayerNodeLeft.gameObject.SetActive(false);
			panelPlayerNodeRight.gameObject.SetActive(false);
		}
		// After a give-up the swipe hint is turned off, and it is never turned back on in this
		// class.
		if (GameEngineSingleton<GameProfile>.Instance.matchResults.didGiveUp)
		{
			panelTeachSwipe.gameObject.SetActive(false);
		}
		// The center header text only appears for a single local player who is not logged in.
		if (GameEngineSingleton<GameProfile>.Instance.selectedNumberOfPlayers > 1 || GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition.gameMode == GameMode.Online)
		{
			labelHeaderCenter.gameObject.SetActive(false);
		}
		else if (!GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn())
		{
			labelHeaderCenter.text = "足球萌将";
			labelHeaderCenter.gameObject.SetActive(true);
		}
		else
		{
			labelHeaderCenter.gameObject.SetActive(false);
		}
		buttonTeamManager.gameObject.SetActive(GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn());
		// Must stay paired with the Delegate.Remove in OnMenuClose, or each reopening adds another
		// OnPageChange handler.
		scrollView.onPageChange = (GameEngineSnapScrollView.PageSnapChange)Delegate.Combine(scrollView.onPageChange, new GameEngineSnapScrollView.PageSnapChange(OnPageChange));
		if (GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition.gameMode == GameMode.Online)
		{
			// Disconnects only after the remote player's details have been read into the panels
			// above.
			GameEngineSingleton<NetworkManager>.Instance.Disconnect();
		}
	}

	public override void OnMenuOpened()
	{
		base.OnMenuOpened();
	}

	public override void OnMenuOpen()
	{
		base.OnMenuOpen();
		// Unused assets are unloaded and garbage is collected once per opening.
		Resources.UnloadUnusedAssets();
		GC.Collect();
		shouldAccount = true;
		// A refund needs a non-null multiplayerResult flagged refundableDisconnect, and it must
		// not be disabled in the profile.
		doRefund = GameEngineSingleton<GameProfile>.Instance.multiplayerResult != null && GameEngineSingleton<GameProfile>.Instance.multiplayerResult.refundableDisconnect && !GameEngineSingleton<GameProfile>.Instance.refundDisconnectDisabled;
		// Only the first opening of a match hides the header, zeroes the prize and prices the
		// match; a reopening keeps the earlier state.
		if (!GameEngineSingleton<GameProfile>.Instance.matchResults.didAccount)
		{
			menuHeader.HidePanel();
			menuHeaderEnabled = false;
			priceMoney = 0;
			panelPriceInfo.SetPrice(GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition, GameEngineSingleton<GameProfile>.Instance.selectedEventConfiguration, GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition, GameEngineSingleton<GameProfile>.Instance.selectedTeam1, GameEngineSingleton<GameProfile>.Instance.selectedTeam2, GameEngineSingleton<GameProfile>.Instance.gameSettingDifficultyLevel, doRefund);
		}
		if (!GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn() || GameEngineSingleton<GameProfile>.Instance.selectedNumberOfPlayers > 1)
		{
			shouldAccount = false;
		}
		// Run after shouldAccount is final, so a guest or a local multiplayer game never shows a
		// price.
		panelPriceInfo.gameObject.SetActive(shouldAccount);
		BuildResults();
		UpdateInteractability();
	}

	public void BuildResults()
	{
		panelResultsScore.gameObject.SetActive(true);
		// The default outcome is Lose; the refund and offline give-up branches leave it that way.
		GameEngineSingleton<GameProfile>.Instance.matchResults.matchResultReason = MatchResult.MatchResultReason.Lose;
		if (doRefund)
		{
			panelResultsStats.gameObject.SetActive(false);
			labelResult.text = "断开退款";
			labelScore.text = string.Empty;
			particleSystemWon.gameObject.SetActive(false);
			particleSystemStars.gameObject.SetActive(false);
			// The prize is captured from the panel before PayOut, so OnPayoutFinished can restore
			// it and SubmitResult can report it.
			priceMoney = panelPriceInfo.price;
			if (shouldAccount)
			{
				// When a re-login is required, the price label shows offline text and no payout
				// starts.
				if (GameEngineSingleton<PlayerAccount>.Instance.IsReLoginRequired())
				{
					panelPriceInfo.labelPrice.text = "离线";
				}
				else if (!GameEngineSingleton<GameProfile>.Instance.matchResults.didAccount)
				{
					panelPriceInfo.PayOut(menuHeader, OnPayoutFinished);
				}
			}
			// Analytics are guarded by didAccount, so reopening the screen does not send the event
			// again.
			if (!GameEngineSingleton<GameProfile>.Instance.matchResults.didAccount && GameEngineSingleton<GameProfile>.Instance.selectedNumberOfPlayers == 1)
			{
				GameEngineSingleton<GameProfile>.Instance.SendGameAnalytics("Refund");
			}
		}
		else if (GameEngineSingleton<GameProfile>.Instance.matchResults.didGiveUp && GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition.gameMode != GameMode.Online)
		{
			panelResultsStats.gameObject.SetActive(false);
			panelPriceInfo.SetPrice(0);
			labelResult.text = "放弃";
			labelScore.text = string.Empty;
			particleSystemWon.gameObject.SetActive(false);
			particleSystemStars.gameObject.SetActive(false);
			if (!GameEngineSingleton<GameProfile>.Instance.matchResults.didAccount && GameEngineSingleton<GameProfile>.Instance.selectedNumberOfPlayers == 1)
			{
				GameEngineSingleton<GameProfile>.Instance.SendGameAnalytics("GaveUp");
			}
		}
		else
		{
			panelResultsStats.gameObject.SetActive(true);
			if (GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition.gameMode == GameMode.Online)
			{
				// Online, the local give-up is checked first, then the remote one, and only then
				// are the scores compared; index 1 holds the left team and index 2 the right.
				if (GameEngineSingleton<GameProfile>.Instance.matchResults.didGiveUp)
				{
					GameEngineSingleton<GameProfile>.Instance.matchResults.matchResultReason = MatchResult.MatchResultReason.Lose;
					labelScore.text = string.Empty;
				}
				else if (GameEngineSingleton<GameProfile>.Instance.matchResults.didGiveUpRemote)
				{
					GameEngineSingleton<GameProfile>.Instance.matchResults.matchResultReason = MatchResult.MatchResultReason.Win;
					// The score stays blank for a remote give-up, and the win branch below also
					// skips writing it.
					labelScore.text = string.Empty;
				}
				else if (GameEngineSingleton<GameProfile>.Instance.matchResults.score[1] > GameEngineSingleton<GameProfile>.Instance.matchResults.score[2])
				{
					GameEngineSingleton<GameProfile>.Instance.matchResults.matchResultReason = MatchResult.MatchResultReason.Win;
				}
				else if (GameEngineSingleton<GameProfile>.Instance.matchResults.score[1] == GameEngineSingleton<GameProfile>.Instance.matchResults.score[2])
				{
					GameEngineSingleton<GameProfile>.Instance.matchResults.matchResultReason = MatchResult.MatchResultReason.Draw;
				}
				else
				{
					GameEngineSingleton<GameProfile>.Instance.matchResults.matchResultReason = MatchResult.MatchResultReason.Lose;
				}
			}
			else if (GameEngineSingleton<GameProfile>.Instance.matchResults.score[1] > GameEngineSingleton<GameProfile>.Instance.matchResults.score[2])
			{
				GameEngineSingleton<GameProfile>.Instance.matchResults.matchResultReason = MatchResult.MatchResultReason.Win;
			}
			else if (GameEngineSingleton<GameProfile>.Instance.matchResults.score[1] == GameEngineSingleton<GameProfile>.Instance.matchResults.score[2])
			{
				GameEngineSingleton<GameProfile>.Instance.matchResults.matchResultReason = MatchResult.MatchResultReason.Draw;
			}
			else
			{
				GameEngineSingleton<GameProfile>.Instance.matchResults.matchResultReason = MatchResult.MatchResultReason.Lose;
			}
			if (GameEngineSingleton<GameProfile>.Instance.matchResults.matchResultReason == MatchResult.MatchResultReason.Win)
			{
				labelResult.text = "你赢的了比赛";
				if (GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition.gameMode == GameMode.Online && GameEngineSingleton<GameProfile>.Instance.matchResults.didGiveUpRemote)
				{
					labelResult.text += "\n对手放弃了";
				}
				else
				{
					// Built by string concatenation, so scores 3 and 1 show as "3:1".
					labelScore.text = string.Empty + GameEngineSingleton<GameProfile>.Instance.matchResults.score[1] + ":" + GameEngineSingleton<GameProfile>.Instance.matchResults.score[2];
				}
				particleSystemWon.gameObject.SetActive(true);
				particleSystemStars.gameObject.SetActive(true);
				particleSystemWon.Play();
				particleSystemStars.Play();
				priceMoney = panelPriceInfo.price;
				if (shouldAccount)
				{
					if (GameEngineSingleton<PlayerAccount>.Instance.IsReLoginRequired())
					{
						panelPriceInfo.labelPrice.text = "离线";
					}
					else if (!GameEngineSingleton<GameProfile>.Instance.matchResults.didAccount)
					{
						panelPriceInfo.PayOut(menuHeader, OnPayoutFinished);
					}
				}
				if (!GameEngineSingleton<GameProfile>.Instance.matchResults.didAccount && GameEngineSingleton<GameProfile>.Instance.selectedNumberOfPlayers == 1)
				{
					GameEngineSingleton<GameProfile>.Instance.SendGameAnalytics("Win");
				}
			}
			else if (GameEngineSingleton<GameProfile>.Instance.matchResults.matchResultReason == MatchResult.MatchResultReason.Draw)
			{
				// A draw or a loss zeroes the displayed price, and priceMoney stays at the 0 set
				// in OnMenuOpen.
				panelPriceInfo.SetPrice(0);
				labelResult.text = "这是一个平局";
				labelScore.text = string.Empty + GameEngineSingleton<GameProfile>.Instance.matchResults.score[1] + ":" + GameEngineSingleton<GameProfile>.Instance.matchResults.score[2];
				particleSystemWon.gameObject.SetActive(false);
				particleSystemStars.gameObject.SetActive(false);
				if (!GameEngineSingleton<GameProfile>.Instance.matchResults.didAccount && GameEngineSingleton<GameProfile>.Instance.selectedNumberOfPlayers == 1)
				{
					GameEngineSingleton<GameProfile>.Instance.SendGameAnalytics("Draw");
				}
			}
			else if (GameEngineSingleton<GameProfile>.Instance.matchResults.matchResultReason == MatchResult.MatchResultReason.Lose)
			{
				panelPriceInfo.SetPrice(0);
				labelResult.text = "你输了比赛";
				if (GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition.gameMode == GameMode.Online && GameEngineSingleton<GameProfile>.Instance.matchResults.didGiveUp)
				{
					labelResult.text += "\n(你放弃了)";
				}
				else
				{
					labelScore.text = string.Empty + GameEngineSingleton<GameProfile>.Instance.matchResults.score[1] + ":" + GameEngineSingleton<GameProfile>.Instance.matchResults.score[2];
				}
				particleSystemWon.gameObject.SetActive(false);
				particleSystemStars.gameObject.SetActive(false);
				if (!GameEngineSingleton<GameProfile>.Instance.matchResults.didAccount && GameEngineSingleton<GameProfile>.Instance.selectedNumberOfPlayers == 1)
				{
					GameEngineSingleton<GameProfile>.Instance.SendGameAnalytics("Lose");
				}
			}
			// In local multiplayer this overwrites whatever outcome text was set above, though the
			// particles and the score stay.
			if (GameEngineSingleton<GameProfile>.Instance.selectedNumberOfPlayers > 1)
			{
				labelResult.text = "玩的不错!";
			}
		}
		GameEngineSingleton<GameProfile>.Instance.selectedTeam1.SetTeamLogo(imageTeamLogoLeft.GetComponent<GameEngineSpriteResource>());
		GameEngineSingleton<GameProfile>.Instance.selectedTeam2.SetTeamLogo(imageTeamLogoRight.GetComponent<GameEngineSpriteResource>());
		labelTeamNameLeft.text = GameEngineSingleton<GameProfile>.Instance.selectedTeam1.nameTeam;
		labelTeamNameRight.text = GameEngineSingleton<GameProfile>.Instance.selectedTeam2.nameTeam;
		resultStatGoals.labelLeft.text = string.Empty + GameEngineSingleton<GameProfile>.Instance.matchResults.score[1];
		resultStatGoals.labelRight.text = string.Empty + GameEngineSingleton<GameProfile>.Instance.matchResults.score[2];
		SetPosessionStatsInPercent();
		resultStatShots.labelLeft.text = string.Empty + GameEngineSingleton<GameProfile>.Instance.matchResults.shotsOnGoal[1];
		resultStatShots.labelRight.text = string.Empty + GameEngineSingleton<GameProfile>.Instance.matchResults.shotsOnGoal[2];
		resultStatPasses.labelLeft.text = string.Empty + GameEngineSingleton<GameProfile>.Instance.matchResults.passes[1];
		resultStatPasses.labelRight.text = string.Empty + GameEngineSingleton<GameProfile>.Instance.matchResults.passes[2];
		resultStatPassesCompleted.labelLeft.text = string.Empty + GameEngineSingleton<GameProfile>.Instance.matchResults.passesCompleted[1];
		resultStatPassesCompleted.labelRight.text = string.Empty + GameEngineSingleton<GameProfile>.Instance.matchResults.passesCompleted[2];
		resultStatCorners.labelLeft.text = string.Empty + GameEngineSingleton<GameProfile>.Instance.matchResults.corners[1];
		resultStatCorners.labelRight.text = string.Empty + GameEngineSingleton<GameProfile>.Instance.matchResults.corners[2];
		resultStatPenalties.labelLeft.text = string.Empty + GameEngineSingleton<GameProfile>.Instance.matchResults.penalties[1];
		resultStatPenalties.labelRight.text = string.Empty + GameEngineSingleton<GameProfile>.Instance.matchResults.penalties[2];
		if (!GameEngineSingleton<GameProfile>.Instance.matchResults.didAccount)
		{
			// Division analytics are sent only when a division is selected and
			// IsDivisionEnd(false) holds: "Win" if IsDivisionEnd(true) also holds, else "Lose",
			// and then "Finished".
			if (GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition != null && GameEngineSingleton<GameProfile>.Instance.IsDivisionEnd(false))
			{
				if (GameEngineSingleton<GameProfile>.Instance.IsDivisionEnd(true))
				{
					GameEngineSingleton<GameProfile>.Instance.SendDivisionAnalytics(GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition, "Win");
				}
				else
				{
					GameEngineSingleton<GameProfile>.Instance.SendDivisionAnalytics(GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition, "Lose");
				}
				GameEngineSingleton<GameProfile>.Instance.SendDivisionAnalytics(GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition, "Finished");
			}
			// SubmitResult runs before didAccount is set, so the result is submitted once per
			// match even if the menu reopens.
			SubmitResult();
		}
		GameEngineSingleton<GameProfile>.Instance.matchResults.didAccount = true;
		// A refund screen shows no top-player cards and never starts the auto-scroll from
		// BuildTopPlayers.
		if (!doRefund)
		{
			BuildTopPlayers();
		}
	}

	/// <summary>
	/// Scans playerResult[range] up to but not including range+length and returns the highest
	/// score; a player replaces the current pick only with a strictly greater score, so on a tie
	/// the earlier index wins, and a length of 0 returns null.
	/// </summary>
	public PlayerResult FindTopPlayer(int range, int length)
	{
		PlayerResult playerResult = null;
		for (int i = range; i < range + length; i++)
		{
			if (playerResult == null)
			{
				playerResult = GameEngineSingleton<GameProfile>.Instance.matchResults.playerResult[i];
			}
			else if (GameEngineSingleton<GameProfile>.Instance.matchResults.playerResult[i].score > playerResult.score)
			{
				playerResult = GameEngineSingleton<GameProfile>.Instance.matchResults.playerResult[i];
			}
		}
		return playerResult;
	}

	public void BuildTopPlayers()
	{
		// Indices 0 to 10 are the left team and 11 to 21 the right team; the results read .score
		// directly, so every entry must be non-null.
		PlayerResult topPlayerTeam1 = FindTopPlayer(0, 11);
		PlayerResult topPlayerTeam2 = FindTopPlayer(11, 11);
		PanelResultsTopPlayer panelTopPlayerTeam1 = null;
		PanelResultsTopPlayer panelTopPlayerTeam2 = null;
		// A card is built only for a player with a score above zero, so one or both teams may have
		// none.
		if (topPlayerTeam1.score > 0)
		{
			panelTopPlayerTeam1 = UnityEngine.Object.Instantiate(prefabTopPlayer.gameObject).GetComponent<PanelResultsTopPlayer>();
			panelTopPlayerTeam1.SetPlayer(GameEngineSingleton<GameProfile>.Instance.selectedTeam1, topPlayerTeam1.playerDefinition, topPlayerTeam1.characterDefinition);
			panelTopPlayerTeam1.gameObject.SetActive(true);
			// Scale is reset to 1 on the instance, and SetParent below passes false so it keys off
			// local values.
			panelTopPlayerTeam1.transform.localScale = new Vector3(1f, 1f, 1f);
			// The left team's card shows the upgrade button and the right team's card shows the
			// new button; both open the team manager.
			panelTopPlayerTeam1.buttonUpgrade.gameObject.SetActive(true);
			panelTopPlayerTeam1.buttonNew.gameObject.SetActive(false);
			panelTopPlayerTeam1.buttonPlayers.onClick.AddListener(OnTeamManagerClicked);
			// The suffix depends on the score: exactly 1 takes the second text and any other value
			// the first.
			panelTopPlayerTeam1.labelTitle.text = string.Empty + topPlayerTeam1.score + ((topPlayerTeam1.score != 1) ? " 总分数" : " 分数");
		}
		if (topPlayerTeam2.score > 0)
		{
			panelTopPlayerTeam2 = UnityEngine.Object.Instantiate(prefabTopPlayer.gameObject).GetComponent<PanelResultsTopPlayer>();
			panelTopPlayerTeam2.SetPlayer(GameEngineSingleton<GameProfile>.Instance.selectedTeam2, topPlayerTeam2.playerDefinition, topPlayerTeam2.characterDefinition);
			panelTopPlayerTeam2.gameObject.SetActive(true);
			panelTopPlayerTeam2.transform.localScale = new Vector3(1f, 1f, 1f);
			panelTopPlayerTeam2.buttonNew.gameObject.SetActive(true);
			panelTopPlayerTeam2.buttonUpgrade.gameObject.SetActive(false);
			panelTopPlayerTeam2.buttonPlayers.onClick.AddListener(OnTeamManagerClicked);
			panelTopPlayerTeam2.labelTitle.text = string.Empty + topPlayerTeam2.score + ((topPlayerTeam2.score != 1) ? " 总分数" : " 分数");
		}
		// Cards are added in order, so the left team's card comes first only when the left team
		// scored more; after a draw or a loss the right team's card leads.
		if (GameEngineSingleton<GameProfile>.Instance.matchResults.score[1] > GameEngineSingleton<GameProfile>.Instance.matchResults.score[2])
		{
			if (panelTopPlayerTeam1 != null)
			{
				panelTopPlayerTeam1.transform.SetParent(panelContent, false);
			}
			if (panelTopPlayerTeam2 != null)
			{
				panelTopPlayerTeam2.transform.SetParent(panelContent, false);
			}
		}
		else
		{
			if (panelTopPlayerTeam2 != null)
			{
				panelTopPlayerTeam2.transform.SetParent(panelContent, false);
			}
			if (panelTopPlayerTeam1 != null)
			{
				panelTopPlayerTeam1.transform.SetParent(panelContent, false);
			}
		}
		// Starts the 2-second auto-scroll timer, even when no card was added.
		OnPageChange(0, null);
	}

	/// <summary>
	/// Callback from PayOut: the spinner was skipped while the payout ran, so it is shown now if
	/// the submission is still pending, and the prize is shown again.
	/// </summary>
	public void OnPayoutFinished()
	{
		if (submitResultInProgress)
		{
			ShowSpinner();
		}
		UpdateInteractability();
		panelPriceInfo.SetPrice(priceMoney);
	}

	public void SubmitResult()
	{
		submitResultInProgress = true;
		// Skips the spinner while the price panel is busy with a payout; OnPayoutFinished shows it
		// later if needed.
		if (!panelPriceInfo.IsBusy())
		{
			ShowSpinner();
		}
		// Without accounting, or when a re-login is required, the in-progress state is cleared at
		// once and nothing is sent.
		if (!shouldAccount || GameEngineSingleton<PlayerAccount>.Instance.IsReLoginRequired())
		{
			HideSpinner();
			submitResultInProgress = false;
			UpdateInteractability();
		}
		else
		{
			// The success and failure callbacks do the same thing, so the screen unlocks whatever
			// the outcome.
			GameEngineSingleton<PlayerAccount>.Instance.FinishMatch(priceMoney, delegate
			{
				HideSpinner();
				submitResultInProgress = false;
				UpdateInteractability();
			}, delegate
			{
				HideSpinner();
				submitResultInProgress = false;
				UpdateInteractability();
			});
		}
	}

	public void UpdateInteractability()
	{
		// Buttons unlock only when the submission has finished and the price panel is idle, so
		// whichever finishes last unlocks the screen.
		if (!submitResultInProgress && !panelPriceInfo.IsBusy())
		{
			if (!menuHeaderEnabled)
			{
				menuHeader.FadeInPanel();
				menuHeaderEnabled = true;
			}
			buttonNext.interactable = true;
			buttonTeamManager.interactable = true;
			// Notifications are enabled only once both tasks are done; this method never disables
			// them.
			notificationsEnabled = true;
			return;
		}
		buttonNext.interactable = false;
		buttonTeamManager.interactable = false;
	}

	public void OnNextClicked()
	{
		OnBackClicked();
	}

	/// <summary>
	/// Destination order: division to the season menu, then event to online challenges, then online
	/// mode to team select, else quick game.
	/// </summary>
	public void OnBackClicked()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click();
		if (GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition != null)
		{
			menuManager.ShowMenu(menuSeason);
		}
		else if (GameEngineSingleton<GameProfile>.Instance.selectedEventConfiguration != null)
		{
			menuManager.ShowMenu(menuOnlineChallenges);
		}
		else if (GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition.gameMode == GameMode.Online)
		{
			menuManager.ShowMenu(menuOnlineTeamSelect);
		}
		else
		{
			menuManager.ShowMenu(menuQuickGame);
		}
	}

	public void OnHomeClicked()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click();
		menuManager.ShowMenu(menuManager.menuGameMode);
	}

	private void SetPosessionStatsInPercent()
	{
		int leftPossession = GameEngineSingleton<GameProfile>.Instance.matchResults.ballPossession[1];
		int rightPossession = GameEngineSingleton<GameProfile>.Instance.matchResults.ballPossession[2];
		// Each side is its share of the total, truncated. For example, 1 and 2 give 33 and 66, the
		// remainder is 1, and because 33 is not above 66 the right side becomes 67. If both are 0,
		// both percentages start at 0 and the right side gets all 100.
		int leftPercent = (leftPossession == 0) ? 0 : ((int)(100f / (float)(leftPossession + rightPossession) * (float)leftPossession));
		int rightPercent = (rightPossession == 0) ? 0 : ((int)(100f / (float)(leftPossession + rightPossession) * (float)rightPossession));
		// Truncation can leave up to 2 points unassigned; they go to the larger side, or to the
		// right side on a tie.
		int remainder = 100 - (leftPercent + rightPercent);
		if (remainder > 0)
		{
			if (leftPercent > rightPercent)
			{
				leftPercent += remainder;
			}
			else
			{
				rightPercent += remainder;
			}
		}
		resultStatPossession.labelLeft.text = string.Empty + leftPercent + " %";
		resultStatPossession.labelRight.text = string.Empty + rightPercent + " %";
	}

	public void OnTeamManagerClicked()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click();
		// The team must be selected before the editor is shown, and the tab is chosen after it is
		// shown.
		menuManager.menuTeamEditor.Select(GameEngineSingleton<GameProfile>.Instance.selectedTeam1);
		menuManager.ShowMenu(menuManager.menuTeamEditor);
		menuManager.menuTeamEditor.ShowTab(MenuTeamEditor.Tab.ChangePlayers);
	}

	/// <summary>
	/// Called every 2 seconds through InvokeRepeating by its string name; it acts only while the
	/// menu is open and wraps from the last page back to the start.
	/// </summary>
	public void Scroll()
	{
		if (IsOpen)
		{
			if (scrollView.selectedPage == scrollView.pages - 1)
			{
				scrollView.ScrollTo(GameEngineScrollView.ScrollTo.Beginning, false);
			}
			else
			{
				scrollView.ScrollNext(false);
			}
		}
	}

	public void OnPageChange(int page, Transform node)
	{
		// Any page change, including a manual swipe, restarts the 2-second delay before the next
		// automatic step.
		CancelInvoke("Scroll");
		InvokeRepeating("Scroll", 2f, 2f);
	}

	public void OnSubmitClicked()
	{
		// If the visible page is a top-player card, it opens the team manager; otherwise it moves
		// input focus to the Next button.
		if (scrollView.selectedTransform != null && scrollView.selectedTransform.GetComponent<PanelResultsTopPlayer>())
		{
			OnTeamManagerClicked();
		}
		else
		{
			GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = buttonNext.gameObject;
		}
	}

	public override void OnMenuClose()
	{
		base.OnMenuClose();
		// Stops the repeating scroll so it does not keep firing after the menu closes.
		CancelInvoke("Scroll");
		scrollView.onPageChange = (GameEngineSnapScrollView.PageSnapChange)Delegate.Remove(scrollView.onPageChange, new GameEngineSnapScrollView.PageSnapChange(OnPageChange));
	}
}
