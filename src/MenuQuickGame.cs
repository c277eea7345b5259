/*
 * Drives the quick-game screen, where the player picks a home league and team and an away league
 * and team. Each league or team choice is saved to the storage plist under keys derived from the
 * division's seasonID, so reopening the menu restores the last picks. Each pick flows through
 * SelectLeague and then SelectTeam, which update the price and XP labels once both teams exist.
 * VerifySelection then gates the Next button. BuildNavigationHome and BuildNavigationAway rewire
 * controller focus links around the selected team nodes. OnMenuOpened subscribes to the relogin
 * event and OnMenuClose removes that subscription.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MenuQuickGame : Menu, IGameEngineSnapScrollViewSelection
{
	/// <summary>
	/// Template cloned by On2PlayerButtonClicked to build the notice shown when fewer than two
	/// controllers are connected.
	/// </summary>
	public Dialog prefabDialog;

	public Menu menuGameModeSelect;

	public Menu menuGameSettings;

	public PanelTeamLeagueSelect panelTeamLeagueSelectLeagueHome;

	public PanelTeamLeagueSelect panelTeamLeagueSelectLeagueAway;

	/// <summary>
	/// Current selections for each side, set only through SelectLeague and SelectTeam;
	/// VerifySelection treats any null here as an incomplete choice.
	/// </summary>
	public PanelTeamLeagueSelectLeagueNode selectedLeagueHome;

	public PanelTeamLeagueSelectLeagueNode selectedLeagueAway;

	public PanelTeamLeagueSelectTeamNode selectedTeamHome;

	public PanelTeamLeagueSelectTeamNode selectedTeamAway;

	public Button buttonNext;

	public Button buttonPrev;

	public Button buttonTeamManager;

	public PanelPriceInfo panelPriceInfo;

	public Text labelXP;

	public Text labelSmallHeader;

	public Button button2Players;

	public Image image2Players;

	public Image image1Player;

	/// <summary>
	/// True while the account does not report that a relogin is required.
	/// </summary>
	private bool SanityCheck()
	{
		return !GameEngineSingleton<PlayerAccount>.Instance.IsReLoginRequired(false, false);
	}

	/// <summary>
	/// The order matters: BuildLeagueNodes fills selectedTeamHome and selectedTeamAway, which
	/// VerifySelection and both navigation builders read.
	/// </summary>
	public override void OnMenuOpening()
	{
		base.OnMenuOpening();
		GameEngineSingleton<GameProfile>.Instance.matchResults.Reset();
		// Registers this menu as the selection source for both league scroll views, so they ask
		// GameEngineSnapScrollViewGetSelectedIndex which entry is current.
		this.panelTeamLeagueSelectLeagueHome.panelLeagueSelect.scrollView.selectionInterface = this;
		this.panelTeamLeagueSelectLeagueAway.panelLeagueSelect.scrollView.selectionInterface = this;
		this.Update2Players();
		this.BuildLeagueNodes();
		this.VerifySelection();
		this.BuildNavigationHome();
		this.BuildNavigationAway();
		this.UpdateHeaderText();
        // The team manager button stays visible only for a logged-in user when
        // MyAdvertisementManager.isMyGame is false.
        if (!GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn())
        {
            this.buttonTeamManager.gameObject.SetActive(false);
            return;
        }
        if (MyAdvertisementManager.isMyGame) {            
            this.buttonTeamManager.gameObject.SetActive(false);
            return;
        }
        this.buttonTeamManager.gameObject.SetActive(true);
    }

	/// <summary>
	/// Two-player mode gets its own header; single player shows one of two texts, chosen by whether
	/// the user is logged in.
	/// </summary>
	public void UpdateHeaderText()
	{
		if (GameEngineSingleton<GameProfile>.Instance.selectedNumberOfPlayers == 2)
		{
			this.labelSmallHeader.text = "使用两个控制器进行比赛";
		}
		else
		{
            if (!GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn())
            {
                this.labelSmallHeader.text = "联网赚现金";
            }
            else
            {
			    this.labelSmallHeader.text = "你的对手越厉害，奖金就越多";
            }
		}
	}

	public override void OnMenuOpened()
	{
		base.OnMenuOpened();
		// If a relogin is already required when the menu opens, the relogin flow starts at once,
		// with the main menu passed in.
		if (!this.SanityCheck())
		{
			GameEngineSingleton<PlayerAccount>.Instance.Relogin(this.menuManager, this.menuManager.menuMain);
		}
		// Subscribed here and removed in OnMenuClose; removal works because delegates that share a
		// target and method compare equal.
		GameEnginePlayerAccount<PlayerAccount>.onReLoginRequired += new Action(this.OnReLoginRequired);
    }

	public override void OnMenuClose()
	{
		base.OnMenuClose();
		GameEnginePlayerAccount<PlayerAccount>.onReLoginRequired -= new Action(this.OnReLoginRequired);
	}

	/// <summary>
	/// Both panels receive the same quick-game division list, so home and away can offer the same
	/// leagues.
	/// </summary>
	private void BuildLeagueNodes()
	{
		var divisionDefinitions = GameEngineSingleton<GameProfile>.Instance.GetQuickGameDefinitions();
		this.panelTeamLeagueSelectLeagueHome.panelLeagueSelect.SetLeagues(divisionDefinitions);
		this.panelTeamLeagueSelectLeagueAway.panelLeagueSelect.SetLeagues(divisionDefinitions);
		this.panelTeamLeagueSelectLeagueHome.panelLeagueSelect.onLeagueSelected = new Action<PanelTeamLeagueSelectLeagueNode>(this.OnLeagueSelectedHome);
		this.panelTeamLeagueSelectLeagueAway.panelLeagueSelect.onLeagueSelected = new Action<PanelTeamLeagueSelectLeagueNode>(this.OnLeagueSelectedAway);
		this.panelTeamLeagueSelectLeagueHome.panelTeamSelect.onTeamSelected = new Action<PanelTeamLeagueSelectTeamNode>(this.OnTeamSelectedHome);
		this.panelTeamLeagueSelectLeagueAway.panelTeamSelect.onTeamSelected = new Action<PanelTeamLeagueSelectTeamNode>(this.OnTeamSelectedAway);
		this.panelTeamLeagueSelectLeagueHome.panelTeamSelect.onTeamUnlocked = new Action<TeamDefinition>(this.OnTeamUnlockedHome);
		this.panelTeamLeagueSelectLeagueAway.panelTeamSelect.onTeamUnlocked = new Action<TeamDefinition>(this.OnTeamUnlockedAway);
		// Restores the last chosen divisions from storage; if a stored ID is missing or no longer
		// matches a node, the null checks below fall back to the first league node.
		DivisionDefinition divisionDefinitionHome = GameEngineSingleton<GameProfile>.Instance.GetDivisionByID(GameEngineSingleton<GameEngineStorage>.Instance.plist.getString("QuickGame_HomeDivision", null));
		DivisionDefinition divisionDefinitionAway = GameEngineSingleton<GameProfile>.Instance.GetDivisionByID(GameEngineSingleton<GameEngineStorage>.Instance.plist.getString("QuickGame_AwayDivision", null));
		this.selectedLeagueHome = this.panelTeamLeagueSelectLeagueHome.panelLeagueSelect.GetLeagueNode(divisionDefinitionHome);
		this.selectedLeagueAway = this.panelTeamLeagueSelectLeagueAway.panelLeagueSelect.GetLeagueNode(divisionDefinitionAway);
		if (this.selectedLeagueHome == null)
		{
			this.selectedLeagueHome = this.panelTeamLeagueSelectLeagueHome.panelLeagueSelect.GetFirstLeagueNode();
		}
		if (this.selectedLeagueAway == null)
		{
			this.selectedLeagueAway = this.panelTeamLeagueSelectLeagueAway.panelLeagueSelect.GetFirstLeagueNode();
		}
		// Home must be selected before away, because the away fallback in SelectLeague reads
		// selectedTeamHome.teamDefinition.
		this.SelectLeague(this.panelTeamLeagueSelectLeagueHome, this.selectedLeagueHome);
		this.SelectLeague(this.panelTeamLeagueSelectLeagueAway, this.selectedLeagueAway);
		// Scrolls each league list so that the restored league is visible.
		this.panelTeamLeagueSelectLeagueHome.panelLeagueSelect.scrollView.EnsureFirstVisible(this.selectedLeagueHome.transform, false);
		this.panelTeamLeagueSelectLeagueAway.panelLeagueSelect.scrollView.EnsureFirstVisible(this.selectedLeagueAway.transform, false);
	}

	/// <summary>
	/// The 2-player toggle is always shown. In two-player mode price and XP are hidden, and in
	/// single player the XP label is switched on only for a logged-in user.
	/// </summary>
	public void Update2Players()
	{
		this.button2Players.gameObject.SetActive(true);
		if (GameEngineSingleton<GameProfile>.Instance.selectedNumberOfPlayers == 2)
		{
			this.image2Players.gameObject.SetActive(true);
			this.image1Player.gameObject.SetActive(false);
			this.panelPriceInfo.gameObject.SetActive(false);
			this.labelXP.gameObject.SetActive(false);
			this.UpdateHeaderText();
		}
		else
		{
			this.image2Players.gameObject.SetActive(false);
			this.image1Player.gameObject.SetActive(true);
			this.panelPriceInfo.gameObject.SetActive(true);
            if (GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn())
            {
		        this.labelXP.gameObject.SetActive(true);
            }
			this.UpdateHeaderText();
		}
	}

    /// <summary>
    /// Saves the chosen division, then re-runs SelectLeague so the team list and stored team for
    /// that division load, and finally rebuilds focus links for the new team node.
    /// </summary>
    public void OnLeagueSelectedHome(PanelTeamLeagueSelectLeagueNode leagueNode)
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
		// The seasonID is saved under the fixed home key and read back by BuildLeagueNodes on the
		// next open.
		GameEngineSingleton<GameEngineStorage>.Instance.plist.setString("QuickGame_HomeDivision", leagueNode.divisionDefinition.seasonID);
		GameEngineSingleton<GameEngineStorage>.Instance.Save();
		this.SelectLeague(this.panelTeamLeagueSelectLeagueHome, leagueNode);
		this.BuildNavigationHome();
	}

	public void OnLeagueSelectedAway(PanelTeamLeagueSelectLeagueNode leagueNode)
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
		GameEngineSingleton<GameEngineStorage>.Instance.plist.setString("QuickGame_AwayDivision", leagueNode.divisionDefinition.seasonID);
		GameEngineSingleton<GameEngineStorage>.Instance.Save();
		this.SelectLeague(this.panelTeamLeagueSelectLeagueAway, leagueNode);
		this.BuildNavigationAway();
	}

	/// <summary>
	/// Each division keeps its own remembered team, so switching leagues restores the team last
	/// picked in that league.
	/// </summary>
	public void SelectLeague(PanelTeamLeagueSelect league, PanelTeamLeagueSelectLeagueNode leagueNode)
	{
		string teamStorageKey;
		if (league == this.panelTeamLeagueSelectLeagueHome)
		{
			this.selectedLeagueHome = leagueNode;
			// Example: a seasonID of S1 gives the key QuickGame_HomeDivisionS1_Team.
			teamStorageKey = "QuickGame_HomeDivision" + this.selectedLeagueHome.divisionDefinition.seasonID + "_Team";
		}
		else
		{
			this.selectedLeagueAway = leagueNode;
			teamStorageKey = "QuickGame_AwayDivision" + this.selectedLeagueAway.divisionDefinition.seasonID + "_Team";
		}
		league.panelLeagueSelect.SelectLeague(leagueNode);
		// The stored uniqueID is read before SetTeams rebuilds the team list. GetTeamNode then
		// looks for it among the new nodes.
		var teamDefinition = GameEngineSingleton<TeamManager>.Instance.GetTeamByUniqueId(GameEngineSingleton<GameEngineStorage>.Instance.plist.getString(teamStorageKey, null));
		league.panelTeamSelect.SetTeams(leagueNode.divisionDefinition.TeamsSortedName, this);
		var teamNode = league.panelTeamSelect.GetTeamNode(teamDefinition);
		// No stored or matching team falls back to the first team node in the list.
		if (teamNode == null)
		{
			if (leagueNode == this.selectedLeagueHome)
			{
				teamNode = league.panelTeamSelect.GetFirstTeamNode();
			}
			else
			{
				// On the away side, if the first team equals the home team, the second node (index
				// 1) is taken, so the default pick avoids a mirror match.
				teamNode = league.panelTeamSelect.GetFirstTeamNode();
				if (teamNode.teamDefinition == this.selectedTeamHome.teamDefinition)
				{
					teamNode = league.panelTeamSelect.GetTeamNode(1);
				}
			}
		}
		// This menu's state is updated first, then the panel is told which node to show as
		// selected.
		this.SelectTeam(league, teamNode);
		league.panelTeamSelect.SelectTeam(teamNode);
	}

	/// <summary>
	/// Re-picking the current node returns early, with no storage write. A new pick is saved under
	/// the per-division team key for the current home league.
	/// </summary>
	public void OnTeamSelectedHome(PanelTeamLeagueSelectTeamNode teamNode)
	{
		if (teamNode == this.selectedTeamHome)
		{
			return;
		}
		GameEngineSingleton<GameEngineStorage>.Instance.plist.setString("QuickGame_HomeDivision" + this.selectedLeagueHome.divisionDefinition.seasonID + "_Team", teamNode.teamDefinition.uniqueID);
		GameEngineSingleton<GameEngineStorage>.Instance.Save();
		this.SelectTeam(this.panelTeamLeagueSelectLeagueHome, teamNode);
		this.BuildNavigationHome();
	}

	/// <summary>
	/// Controller focus links for the home side. When the selected team shows its unlock panel with
	/// a video button, focus is routed through the video and pass buttons between the league list
	/// and the team list. Otherwise the two lists simply link to each other.
	/// </summary>
	private void BuildNavigationHome()
	{
		if (this.selectedTeamHome.panelUnlock.activeSelf && this.selectedTeamHome.buttonVideo.gameObject.activeSelf)
		{
			this.panelTeamLeagueSelectLeagueHome.panelLeagueSelect.scrollView.GetComponent<GameEngineFocusable>().SetNavigationDown(this.selectedTeamHome.buttonVideo.GetComponent<Selectable>());
			this.panelTeamLeagueSelectLeagueHome.panelTeamSelect.scrollView.GetComponent<GameEngineFocusable>().SetNavigationUp(this.selectedTeamHome.buttonVideo.GetComponent<Selectable>());
			this.selectedTeamHome.buttonVideo.GetComponent<GameEngineFocusable>().SetNavigationDown(this.panelTeamLeagueSelectLeagueHome.panelTeamSelect.GetComponent<Selectable>());
			this.selectedTeamHome.buttonPass.GetComponent<GameEngineFocusable>().SetNavigationDown(this.panelTeamLeagueSelectLeagueHome.panelTeamSelect.GetComponent<Selectable>());
			this.selectedTeamHome.buttonVideo.GetComponent<GameEngineFocusable>().SetNavigationLeft(this.panelTeamLeagueSelectLeagueHome.panelTeamSelect.GetComponent<Selectable>());
			this.selectedTeamHome.buttonVideo.GetComponent<GameEngineFocusable>().SetNavigationRight(this.selectedTeamHome.buttonPass.GetComponent<Selectable>());
			this.selectedTeamHome.buttonPass.GetComponent<GameEngineFocusable>().SetNavigationLeft(this.selectedTeamHome.buttonVideo.GetComponent<Selectable>());
			// Moving right from the home pass button crosses to the away team panel, which links
			// the two halves of the screen.
			this.selectedTeamHome.buttonPass.GetComponent<GameEngineFocusable>().SetNavigationRight(this.panelTeamLeagueSelectLeagueAway.panelTeamSelect.GetComponent<Selectable>());
		}
		else
		{
			this.panelTeamLeagueSelectLeagueHome.panelLeagueSelect.scrollView.GetComponent<GameEngineFocusable>().SetNavigationDown(this.panelTeamLeagueSelectLeagueHome.panelTeamSelect.GetComponent<Selectable>());
			this.panelTeamLeagueSelectLeagueHome.panelTeamSelect.scrollView.GetComponent<GameEngineFocusable>().SetNavigationUp(this.panelTeamLeagueSelectLeagueHome.panelLeagueSelect.GetComponent<Selectable>());
		}
	}

	/// <summary>
	/// Mirrors OnTeamSelectedHome for the away side, using the away key and selectedLeagueAway.
	/// </summary>
	public void OnTeamSelectedAway(PanelTeamLeagueSelectTeamNode teamNode)
	{
		if (teamNode == this.selectedTeamAway)
		{
			return;
		}
		GameEngineSingleton<GameEngineStorage>.Instance.plist.setString("QuickGame_AwayDivision" + this.selectedLeagueAway.divisionDefinition.seasonID + "_Team", teamNode.teamDefinition.uniqueID);
		GameEngineSingleton<GameEngineStorage>.Instance.Save();
		this.SelectTeam(this.panelTeamLeagueSelectLeagueAway, teamNode);
		this.BuildNavigationAway();
	}

	/// <summary>
	/// Mirrors BuildNavigationHome for the away panels. Here the crossing link is the video
	/// button's left neighbour.
	/// </summary>
	private void BuildNavigationAway()
	{
		if (this.selectedTeamAway.panelUnlock.activeSelf && this.selectedTeamAway.buttonVideo.gameObject.activeSelf)
		{
			this.panelTeamLeagueSelectLeagueAway.panelLeagueSelect.scrollView.GetComponent<GameEngineFocusable>().SetNavigationDown(this.selectedTeamAway.buttonVideo.GetComponent<Selectable>());
			this.panelTeamLeagueSelectLeagueAway.panelTeamSelect.scrollView.GetComponent<GameEngineFocusable>().SetNavigationUp(this.selectedTeamAway.buttonVideo.GetComponent<Selectable>());
			this.selectedTeamAway.buttonVideo.GetComponent<GameEngineFocusable>().SetNavigationDown(this.panelTeamLeagueSelectLeagueAway.panelTeamSelect.GetComponent<Selectable>());
			this.selectedTeamAway.buttonPass.GetComponent<GameEngineFocusable>().SetNavigationDown(this.panelTeamLeagueSelectLeagueAway.panelTeamSelect.GetComponent<Selectable>());
			// Moving left from the away video button crosses to the home team panel.
			this.selectedTeamAway.buttonVideo.GetComponent<GameEngineFocusable>().SetNavigationLeft(this.panelTeamLeagueSelectLeagueHome.panelTeamSelect.GetComponent<Selectable>());
			this.selectedTeamAway.buttonVideo.GetComponent<GameEngineFocusable>().SetNavigationRight(this.selectedTeamAway.buttonPass.GetComponent<Selectable>());
			this.selectedTeamAway.buttonPass.GetComponent<GameEngineFocusable>().SetNavigationLeft(this.selectedTeamAway.buttonVideo.GetComponent<Selectable>());
			this.selectedTeamAway.buttonPass.GetComponent<GameEngineFocusable>().SetNavigationRight(this.panelTeamLeagueSelectLeagueAway.panelTeamSelect.GetComponent<Selectable>());
		}
		else
		{
			this.panelTeamLeagueSelectLeagueAway.panelLeagueSelect.scrollView.GetComponent<GameEngineFocusable>().SetNavigationDown(this.panelTeamLeagueSelectLeagueAway.panelTeamSelect.GetComponent<Selectable>());
			this.panelTeamLeagueSelectLeagueAway.panelTeamSelect.scrollView.GetComponent<GameEngineFocusable>().SetNavigationUp(this.panelTeamLeagueSelectLeagueAway.panelLeagueSelect.GetComponent<Selectable>());
		}
	}

	/// <summary>
	/// An unlock on one side refreshes the same team's node in the other panel so both lists agree.
	/// The Next button is then rechecked, because the unlocked team may be one of the selections.
	/// </summary>
	public void OnTeamUnlockedHome(TeamDefinition teamDefinition)
	{
		this.panelTeamLeagueSelectLeagueAway.panelTeamSelect.UpdateTeam(teamDefinition);
		this.VerifySelection();
	}

	public void OnTeamUnlockedAway(TeamDefinition teamDefinition)
	{
		this.panelTeamLeagueSelectLeagueHome.panelTeamSelect.UpdateTeam(teamDefinition);
		this.VerifySelection();
	}

	/// <summary>
	/// Price and XP are computed only once both sides have a team; during BuildLeagueNodes the home
	/// call skips this while the away team is still null.
	/// </summary>
	public void SelectTeam(PanelTeamLeagueSelect league, PanelTeamLeagueSelectTeamNode teamNode)
	{
		if (league == this.panelTeamLeagueSelectLeagueHome)
		{
			this.selectedTeamHome = teamNode;
		}
		else
		{
			this.selectedTeamAway = teamNode;
		}
		if (this.selectedTeamHome != null && this.selectedTeamAway != null)
		{
			if (GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn())
			{
                this.panelPriceInfo.SetPrice(GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition, null, null, this.selectedTeamHome.teamDefinition, this.selectedTeamAway.teamDefinition, -1, false);
                this.labelXP.text = "+" + GameEngineSingleton<GameProfile>.Instance.GetXP(GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition, null, null, this.selectedTeamHome.teamDefinition, this.selectedTeamAway.teamDefinition, -1) + "XP";
            }
            else
            {
                // A logged-out user sees +0 XP and a price of 0 instead of computed values.
                this.labelXP.text = "+0 XP";
                this.panelPriceInfo.SetPrice(0);
            }
		}
		this.VerifySelection();
	}

	/// <summary>
	/// Next is enabled only when all four selections are set and neither chosen team is locked; any
	/// failed check disables it.
	/// </summary>
	private void VerifySelection()
	{
		if (this.selectedLeagueHome == null || this.selectedLeagueAway == null || this.selectedTeamHome == null || this.selectedTeamAway == null)
		{
			this.buttonNext.interactable = false;
			return;
		}
		if (GameEngineSingleton<TeamManager>.Instance.IsTeamLocked(this.selectedTeamHome.teamDefinition))
		{
			this.buttonNext.interactable = false;
			return;
		}
		if (GameEngineSingleton<TeamManager>.Instance.IsTeamLocked(this.selectedTeamAway.teamDefinition))
		{
			this.buttonNext.interactable = false;
			return;
		}
		this.buttonNext.interactable = true;
	}

	/// <summary>
	/// Copies both teams into the game profile as a home match. It clears any division and event
	/// configuration so the quick-game settings apply, and passes the home division and team to the
	/// team editor before opening the game settings menu.
	/// </summary>
	public void OnNextClicked()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
		GameEngineSingleton<GameProfile>.Instance.selectedTeam1 = this.selectedTeamHome.teamDefinition;
		GameEngineSingleton<GameProfile>.Instance.selectedTeam2 = this.selectedTeamAway.teamDefinition;
		GameEngineSingleton<GameProfile>.Instance.homeMatch = true;
		GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition = null;
		GameEngineSingleton<GameProfile>.Instance.selectedEventConfiguration = null;
		this.menuManager.menuTeamEditor.SelectDivisionAndTeam(this.selectedLeagueHome.divisionDefinition, this.selectedTeamHome.teamDefinition);
        this.menuManager.ShowMenu(this.menuGameSettings, null, null, null, null);
	}

	/// <summary>
	/// Returns to the game mode select menu assigned in the inspector.
	/// </summary>
	public void OnPrevClicked()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
		this.menuManager.ShowMenu(this.menuGameModeSelect, null, null, null, null);
	}

	/// <summary>
	/// Goes to the manager's game mode menu, which is not the same field as menuGameModeSelect.
	/// </summary>
	public void OnHomeClicked()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
		this.menuManager.ShowMenu(this.menuManager.menuGameMode, null, null, null, null);
	}

	/// <summary>
	/// Returns the child index of the selected league inside the given league scroll view, counted
	/// in child order. Example: if the third child holds the selected division, the result is 2.
	/// </summary>
	public int GameEngineSnapScrollViewGetSelectedIndex(GameEngineSnapScrollView snapScrollView)
	{
		if (snapScrollView == this.panelTeamLeagueSelectLeagueHome.panelLeagueSelect.scrollView)
		{
			int index = 0;
			// Nodes are matched by their divisionDefinition rather than by node reference.
			foreach (Transform child in this.panelTeamLeagueSelectLeagueHome.panelLeagueSelect.scrollView.content)
			{
				if (child.GetComponent<PanelTeamLeagueSelectLeagueNode>().divisionDefinition == this.selectedLeagueHome.divisionDefinition)
				{
					return index;
				}
				index++;
			}
			return -1;
		}
		if (snapScrollView == this.panelTeamLeagueSelectLeagueAway.panelLeagueSelect.scrollView)
		{
			int index = 0;
			foreach (Transform child in this.panelTeamLeagueSelectLeagueAway.panelLeagueSelect.scrollView.content)
			{
				if (child.GetComponent<PanelTeamLeagueSelectLeagueNode>().divisionDefinition == this.selectedLeagueAway.divisionDefinition)
				{
					return index;
				}
				index++;
			}
			return -1;
		}
		// Any scroll view other than the two league views, or a selected division not found among
		// the children, yields -1.
		return -1;
	}

	/// <summary>
	/// Toggles between one and two players. Two players are allowed only with at least two
	/// connected controllers; otherwise a one-button notice dialog is pushed and the count stays
	/// unchanged.
	/// </summary>
	public void On2PlayerButtonClicked()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
		// Any count of two or more drops back to one player.
		if (GameEngineSingleton<GameProfile>.Instance.selectedNumberOfPlayers >= 2)
		{
			GameEngineSingleton<GameProfile>.Instance.selectedNumberOfPlayers = 1;
		}
		else if (GameEngineSingleton<GameEngineInput>.Instance.ConnectedControllersCount() >= 2)
		{
			GameEngineSingleton<GameProfile>.Instance.selectedNumberOfPlayers = 2;
		}
		else
		{
			// The right button is hidden and its callback cleared, so the left button both
			// confirms and acts as close.
			Dialog dialog = UnityEngine.Object.Instantiate<GameObject>(this.prefabDialog.gameObject).GetComponent<Dialog>();
			dialog.labelHeader.text = "2 球员模式";
			dialog.labelButtonLeft.text = "确定";
			dialog.labelTitle.text = "连接2个控制器或MFI控制器，让它们相互竞争";
			dialog.panelButtonRight.gameObject.SetActive(false);
			dialog.onRightButton = null;
			dialog.initialSelectedGameObject = dialog.panelButtonLeft;
			dialog.onCloseIsLeft = true;
			this.menuManager.PushMenu(dialog, null, null, null, null);
		}
		// Runs on every path so the visible state matches the player count, including after the
		// dialog case.
		this.Update2Players();
	}

	/// <summary>
	/// Opens the team editor on the home division and team, with the change-players tab shown.
	/// </summary>
	public void OnTeamManagerClicked()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
		this.menuManager.menuTeamEditor.SelectDivisionAndTeam(this.selectedLeagueHome.divisionDefinition, this.selectedTeamHome.teamDefinition);
		this.menuManager.ShowMenu(this.menuManager.menuTeamEditor, null, null, null, null);
		this.menuManager.menuTeamEditor.ShowTab(MenuTeamEditor.Tab.ChangePlayers);
	}

	/// <summary>
	/// Returns to the main menu only when this menu is open, is the current menu, and a relogin is
	/// actually required.
	/// </summary>
	public void OnReLoginRequired()
	{
		if (base.IsOpen && this.menuManager.CurrentMenu == this && !this.SanityCheck())
		{
			this.menuManager.ShowMenu(this.menuManager.menuMain, true, -1f);
		}
	}
}
