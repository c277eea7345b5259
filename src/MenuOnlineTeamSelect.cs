/*
 * Lets the player pick a league and home team for online play, preview the team's kit, and go on
 * to the online match menu. The league and team choices are saved in plist storage, keyed by the
 * division's seasonID, and restored when the menu opens. SelectLeague and SelectTeam update the
 * selection fields; after every change, VerifySelection enables Next and BuildNavigationHome
 * rebuilds gamepad navigation. While the menu is open it listens for relogin requests and returns
 * to the main menu if the account check fails.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;


public class MenuOnlineTeamSelect : Menu, IGameEngineSnapScrollViewSelection
{
	public Dialog prefabDialog;
	public Menu menuGameModeSelect;
    public Menu menuGameSettings;
    public PanelTeamLeagueSelect panelTeamLeagueSelectLeagueHome;
	public PanelTeamLeagueSelectLeagueNode selectedLeagueHome;
	public PanelTeamLeagueSelectTeamNode selectedTeamHome;
    public Button buttonNext;
    public Button buttonPrev;
    public Button buttonTeamManager;
    public PanelPriceInfo panelPriceInfo;
	public Text labelXP;
	public new Text labelSmallHeader;
    public GameObject teamDressPreview;
    public GameEngineAnimatedCharacter animatedCharacter;
    public ChangeDress changeDress;
    public MenuOnlineMatch menuOnlineMatch;
	public GameModeDefinition gameModeDefinitionOnline;

    #region SANITY_CHECK
    /// <summary>
    /// Fails when the player account reports that a relogin is required.
    /// </summary>
    bool SanityCheck()
    {
        if (GameEngineSingleton<PlayerAccount>.Instance.IsReLoginRequired(false, false))
        { 
            return false;
        }

        return true;
    }
    #endregion

	/// <summary>
	/// The scroll view's selection interface is set before building, so it can call
	/// GameEngineSnapScrollViewGetSelectedIndex. Building picks the league and team that
	/// VerifySelection and the navigation setup depend on.
	/// </summary>
	public override void OnMenuOpening()
	{
		base.OnMenuOpening();

		panelTeamLeagueSelectLeagueHome.panelLeagueSelect.scrollView.selectionInterface = this;

        BuildLeagueNodes();

		VerifySelection();

		BuildNavigationHome();

		UpdateHeaderText();

        // The team manager button appears only for a logged-in user.
        if (GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn() == false)
        {
            buttonTeamManager.gameObject.SetActive(false);
        }
        else
        {
            buttonTeamManager.gameObject.SetActive(true);
        }

        teamDressPreview.gameObject.SetActive(true);
	}

	public void UpdateHeaderText()
	{

	}

	public override void OnMenuClosed()
	{
		base.OnMenuClosed();

        teamDressPreview.gameObject.SetActive(false);
	}

	public override void OnMenuOpened()
	{
		base.OnMenuOpened();

        // A failed check starts a relogin that returns to the main menu; the handler below is
        // subscribed either way.
        if (SanityCheck() == false)
        {
            GameEngineSingleton<PlayerAccount>.Instance.Relogin(menuManager, menuManager.menuMain);
        }
        
        // Subscribed here and removed in OnMenuClose, so it stays attached only while the menu is
        // open.
        GameEnginePlayerAccount<PlayerAccount>.onReLoginRequired += OnReLoginRequired;
    }

	public override void OnMenuClose()
	{
		base.OnMenuClose();

        GameEnginePlayerAccount<PlayerAccount>.onReLoginRequired -= OnReLoginRequired;
	}

	void BuildLeagueNodes()
	{
		// Restores the saved division. If the key is missing or the ID does not match any league
		// node, the first league is used.
		List<DivisionDefinition> playDivisions = GameEngineSingleton<GameProfile>.Instance.GetQuickGameDefinitions();

		panelTeamLeagueSelectLeagueHome.panelLeagueSelect.SetLeagues(playDivisions);
		panelTeamLeagueSelectLeagueHome.panelLeagueSelect.onLeagueSelected = OnLeagueSelectedHome;
		panelTeamLeagueSelectLeagueHome.panelTeamSelect.onTeamSelected = OnTeamSelectedHome;
		panelTeamLeagueSelectLeagueHome.panelTeamSelect.onTeamUnlocked = OnTeamUnlockedHome;

		DivisionDefinition divisionDefinitionHome = GameEngineSingleton<GameProfile>.Instance.GetDivisionByID(GameEngineSingleton<GameEngineStorage>.Instance.plist.getString("Online_HomeDivision", null));
		selectedLeagueHome = panelTeamLeagueSelectLeagueHome.panelLeagueSelect.GetLeagueNode(divisionDefinitionHome);
		if (selectedLeagueHome == null)
		{
			selectedLeagueHome = panelTeamLeagueSelectLeagueHome.panelLeagueSelect.GetFirstLeagueNode();
		}
		SelectLeague(panelTeamLeagueSelectLeagueHome, selectedLeagueHome);
		// Scrolls the league list so the chosen league is visible.
		panelTeamLeagueSelectLeagueHome.panelLeagueSelect.scrollView.EnsureFirstVisible(selectedLeagueHome.transform, false);
	}

	public void OnLeagueSelectedHome(PanelTeamLeagueSelectLeagueNode leagueNode)
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click(false);

		// Saves the division choice right away, so it is restored the next time the menu opens.
		GameEngineSingleton<GameEngineStorage>.Instance.plist.setString("Online_HomeDivision", leagueNode.divisionDefinition.seasonID);
		GameEngineSingleton<GameEngineStorage>.Instance.Save();

		SelectLeague(panelTeamLeagueSelectLeagueHome, leagueNode);
		BuildNavigationHome();
	}

	/// <summary>
	/// For the home panel, the saved team key is "Online_HomeDivision" plus seasonID plus "_Team";
	/// seasonID "S1" gives "Online_HomeDivisionS1_Team". If no saved team matches, the first team
	/// node is used. On the other branch, the second node is used when the first one is the home
	/// team.
	/// </summary>
	public void SelectLeague(PanelTeamLeagueSelect league, PanelTeamLeagueSelectLeagueNode leagueNode)
	{
		string teamKey = null;	

		if (league == panelTeamLeagueSelectLeagueHome)
		{
			selectedLeagueHome = leagueNode;
			teamKey = "Online_HomeDivision" + selectedLeagueHome.divisionDefinition.seasonID + "_Team";
		}

		league.panelLeagueSelect.SelectLeague(leagueNode);

		TeamDefinition selectTeam = GameEngineSingleton<TeamManager>.Instance.GetTeamByUniqueId(GameEngineSingleton<GameEngineStorage>.Instance.plist.getString(teamKey, null));

		// Team nodes are rebuilt for the league, sorted by name, before a node is looked up.
		league.panelTeamSelect.SetTeams( leagueNode.divisionDefinition.TeamsSortedName, this );

		PanelTeamLeagueSelectTeamNode teamNode = league.panelTeamSelect.GetTeamNode(selectTeam);

		if (teamNode == null)
		{
			if (leagueNode == selectedLeagueHome)
			{
				teamNode = league.panelTeamSelect.GetFirstTeamNode();
			}
			else
			{
				teamNode = league.panelTeamSelect.GetFirstTeamNode();

				if (teamNode.teamDefinition == selectedTeamHome.teamDefinition)
				{
					teamNode = league.panelTeamSelect.GetTeamNode(1);
				}
			}
		}

		// Updates the selection state and preview first, then highlights the node in the panel.
		SelectTeam(league, teamNode);
		league.panelTeamSelect.SelectTeam(teamNode);
	}

	public void OnTeamSelectedHome(PanelTeamLeagueSelectTeamNode teamNode)
	{
		// Tapping the team that is already selected does nothing and saves nothing.
		if (teamNode == selectedTeamHome)
		{
			return;
		}

		// Saved under the same key that SelectLeague reads for this division.
		GameEngineSingleton<GameEngineStorage>.Instance.plist.setString("Online_HomeDivision" + selectedLeagueHome.divisionDefinition.seasonID + "_Team", teamNode.teamDefinition.uniqueID);
		GameEngineSingleton<GameEngineStorage>.Instance.Save();

		SelectTeam(panelTeamLeagueSelectLeagueHome, teamNode);
		BuildNavigationHome();
	}

	/// <summary>
	/// When the selected team's unlock panel is visible, its video and pass buttons are placed in
	/// gamepad navigation between the league and team scroll views. Otherwise the two scroll views
	/// link directly. This is rebuilt after each league or team change.
	/// </summary>
	void BuildNavigationHome()
	{
		if (selectedTeamHome.panelUnlock.activeSelf == true)
		{
			panelTeamLeagueSelectLeagueHome.panelLeagueSelect.scrollView.GetComponent<GameEngineFocusable>().SetNavigationDown(selectedTeamHome.buttonVideo.GetComponent<Selectable>());
			panelTeamLeagueSelectLeagueHome.panelTeamSelect.scrollView.GetComponent<GameEngineFocusable>().SetNavigationUp(selectedTeamHome.buttonVideo.GetComponent<Selectable>());

			selectedTeamHome.buttonVideo.GetComponent<GameEngineFocusable>().SetNavigationUp(panelTeamLeagueSelectLeagueHome.panelLeagueSelect.GetComponent<Selectable>());
			selectedTeamHome.buttonVideo.GetComponent<GameEngineFocusable>().SetNavigationDown(panelTeamLeagueSelectLeagueHome.panelTeamSelect.GetComponent<Selectable>());
			selectedTeamHome.buttonVideo.GetComponent<GameEngineFocusable>().SetNavigationLeft(panelTeamLeagueSelectLeagueHome.panelTeamSelect.GetComponent<Selectable>());
			selectedTeamHome.buttonVideo.GetComponent<GameEngineFocusable>().SetNavigationRight(selectedTeamHome.buttonPass.GetComponent<Selectable>());

			selectedTeamHome.buttonPass.GetComponent<GameEngineFocusable>().SetNavigationUp(panelTeamLeagueSelectLeagueHome.panelLeagueSelect.GetComponent<Selectable>());
			selectedTeamHome.buttonPass.GetComponent<GameEngineFocusable>().SetNavigationDown(panelTeamLeagueSelectLeagueHome.panelTeamSelect.GetComponent<Selectable>());
			selectedTeamHome.buttonPass.GetComponent<GameEngineFocusable>().SetNavigationLeft(selectedTeamHome.buttonVideo.GetComponent<Selectable>());
			selectedTeamHome.buttonPass.GetComponent<GameEngineFocusable>().SetNavigationRight(panelTeamLeagueSelectLeagueHome.panelTeamSelect.GetComponent<Selectable>());
		}
		else
		{
			panelTeamLeagueSelectLeagueHome.panelLeagueSelect.scrollView.GetComponent<GameEngineFocusable>().SetNavigationDown(panelTeamLeagueSelectLeagueHome.panelTeamSelect.GetComponent<Selectable>());
			panelTeamLeagueSelectLeagueHome.panelTeamSelect.scrollView.GetComponent<GameEngineFocusable>().SetNavigationUp(panelTeamLeagueSelectLeagueHome.panelLeagueSelect.GetComponent<Selectable>());
		}
	}

	public void SelectTeam(PanelTeamLeagueSelect league, PanelTeamLeagueSelectTeamNode teamNode)
	{
		if (league == panelTeamLeagueSelectLeagueHome)
		{
			selectedTeamHome = teamNode;
		}

        // Unity object truthiness, so a null or destroyed node skips the preview.
        if (selectedTeamHome)
        {
            selectedTeamHome.teamDefinition.LoadDressTextures();

            changeDress.teamDefinition = selectedTeamHome.teamDefinition;

            // Each new team selection resets the preview to the team's first dress.
            changeDress.SetSelectedDress(changeDress.teamDefinition.materialDresses[0]);
        }

        VerifySelection();
	}

	/// <summary>
	/// Re-checks the selection so Next becomes usable as soon as a team is unlocked.
	/// </summary>
	public void OnTeamUnlockedHome(TeamDefinition teamDefinition)
	{
		VerifySelection();
	}

    /// <summary>
    /// Next is enabled only when both a league and a team are selected and TeamManager does not
    /// report the team as locked.
    /// </summary>
    void VerifySelection()
    {
        if ((selectedLeagueHome == null) || (selectedTeamHome == null))
        {
            buttonNext.interactable = false;
        }
        else if (GameEngineSingleton<TeamManager>.Instance.IsTeamLocked(selectedTeamHome.teamDefinition) == true)
        {
            buttonNext.interactable = false;
        }
        else
        {
            buttonNext.interactable = true;
        }
    }

    public void OnNextClicked()
    {
		GameEngineSingleton<GameEngineAudio>.Instance.Click(false);

        // Writes the online setup to the shared profile: this team as team 1 in a home match, no
        // team 2, and no division or event. The kit chosen in the preview becomes team 1's
        // material.
        GameEngineSingleton<GameProfile>.Instance.selectedTeam1 = selectedTeamHome.teamDefinition;
        GameEngineSingleton<GameProfile>.Instance.selectedTeam2 = null;
        GameEngineSingleton<GameProfile>.Instance.homeMatch = true;

        GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition = gameModeDefinitionOnline;
        GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition = null;
        GameEngineSingleton<GameProfile>.Instance.selectedEventConfiguration = null;

        GameEngineSingleton<GameProfile>.Instance.selectedTeam1.selectedMaterialTeam1 = changeDress.selectedDress;

        menuManager.ShowMenu(menuOnlineMatch);
    }

    public void OnPrevClicked()
    {
		GameEngineSingleton<GameEngineAudio>.Instance.Click(false);

        menuManager.ShowMenu(menuGameModeSelect);
    }

    public void OnHomeClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);

        menuManager.ShowMenu(menuManager.menuGameMode);
    }

	/// <summary>
	/// Returns the child index of the league whose definition matches the selected one; if it is
	/// the third child, the result is 2. Returns -1 for any other scroll view or when nothing
	/// matches.
	/// </summary>
	public int GameEngineSnapScrollViewGetSelectedIndex(GameEngineSnapScrollView snapScrollView)
	{
		if (snapScrollView == panelTeamLeagueSelectLeagueHome.panelLeagueSelect.scrollView)
		{
			int index = 0;

			foreach (Transform child in panelTeamLeagueSelectLeagueHome.panelLeagueSelect.scrollView.content)
			{
				if (child.GetComponent<PanelTeamLeagueSelectLeagueNode>().divisionDefinition == selectedLeagueHome.divisionDefinition)
				{
					return index;
				}

				index++;
			}
		}

		return -1;
	}

    #region TEAM_MANAGER
    /// <summary>
    /// Opens the team editor on the current division and team, on the change-players tab.
    /// </summary>
    public void OnTeamManagerClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);

        menuManager.menuTeamEditor.SelectDivisionAndTeam(selectedLeagueHome.divisionDefinition, selectedTeamHome.teamDefinition);
        menuManager.ShowMenu(menuManager.menuTeamEditor);
        menuManager.menuTeamEditor.ShowTab( MenuTeamEditor.Tab.ChangePlayers);
    }
    #endregion

    #region Player_Login_Required
    /// <summary>
    /// Acts only while this menu is open and current, and returns to the main menu when the account
    /// check fails.
    /// </summary>
    public void OnReLoginRequired()
    {
        if ((IsOpen == true) && (menuManager.CurrentMenu == this))
        {
            if (SanityCheck() == false)
            {
                menuManager.ShowMenu(menuManager.menuMain, true);
            }
        }
    }
    #endregion
}
