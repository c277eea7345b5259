/*
 * Runs the season, league and cup overview screen as a set of snap-scrolled info pages: next game,
 * round-robin table, knockout bracket, completion, and reset. On opening it caches the division
 * and team that GameProfile has selected, sets the header, and calls BuildSeasonInfo.
 * BuildSeasonInfo asks SeasonManager for the next opponent and writes it back into
 * GameProfile.selectedTeam2 and homeMatch. The next-game page, the XP label and the price panels
 * then read those values, so that write must come first. The button handlers move to other menus,
 * confirm a season reset through a dialog, or simulate a round and rebuild the pages in place.
 * Closing the menu saves the cached division.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Rewired;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Facebook.Unity;
using UnityEngine.Purchasing;

/// <summary>
/// Menu screen that shows the state of one division for the player's team and routes to settings,
/// the team editor or the season list.
/// </summary>
public class MenuSeason : Menu
{
    public Menu menuGameModeSelect;
	public Menu menuGameSettings;
	
	public Menu menuSeasonTeamSelect;
	public Menu menuSeasonSelect;
	public Dialog prefabDialog;

    public GameEngineSnapScrollView scrollViewPanelSeasonInfos;
    public RectTransform[] panelSeasonInfos;
    public RectTransform panelSeasonInfoReset;
    public Text labelButtonReset;
    public Color resetButtonLabelController;
    public PanelSeasonInfoNextGame panelSeasonInfoNextGame;
    public RectTransform panelSeasonInfoRoundTable;
    public RectTransform panelSeasonInfoKnockout;
    public PanelSeasonInfoComplete panelSeasonInfoComplete;
    public Text labelHeader;
    public Text labelHeaderSub;
    public Button buttonNext;
    public Button buttonPrev;
    public PanelSeasonInfo panelDivisionInfo;
    public Text labelXP;

    [Header("Round Table")]
    public GameEngineScrollView scrollViewRoundTable;
    public RectTransform panelRoundTableContent;
    public PanelRoundTableEntry prefabRoundTableEntry;

    public Sprite spriteRankUp;
    public Sprite spriteRankDown;

    /// <summary>
    /// Cached from GameProfile in OnMenuOpening and used by every builder; this is also the
    /// division that OnMenuClosed saves.
    /// </summary>
    private DivisionDefinition selectedDivision;
    private TeamDefinition selectedTeam;

	public PanelPriceInfo panelPriceInfoSeason;
	
	public PanelPriceInfo panelPriceInfoGame;
	/// <summary>
	/// Hidden in OnMenuOpening unless GameProfile reports a debug build.
	/// </summary>
	public Button[] buttonsDebug;
	
	public override void OnMenuOpening()
    {
        base.OnMenuOpening();
		
		// Clears the previous match results each time the screen opens.
		GameEngineSingleton<GameProfile>.Instance.matchResults.Reset();
		
		selectedDivision = GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition;
		selectedTeam = GameEngineSingleton<GameProfile>.Instance.selectedTeam1;

        // The first flag that matches picks the header. If a division has none of the three flags,
        // labelHeader keeps whatever text it had before.
        if(GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition.isWorldcup)
        {
            labelHeader.text = GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition.seasonName.ToUpper();
        }
		else if(GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition.isLeague)
        {
            labelHeader.text = "联盟";
        }
		else if(GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition.isSeason)
        {
            labelHeader.text = "季度";
        }

		panelDivisionInfo.SetDivision(selectedDivision);


        // Every page change in the scroll view updates labelHeaderSub through
        // OnScrollViewPanelSeasonInfosChanged.
        scrollViewPanelSeasonInfos.onPageChange += OnScrollViewPanelSeasonInfosChanged;

        if (!GameEngineSingleton<GameProfile>.Instance.isDebugBuild)
        {
            for (int i = 0; i < buttonsDebug.Length; i++)
            {
                buttonsDebug[i].gameObject.SetActive(false);
            }
        }


        // Builds the pages before VerifySelection so that the Next button is enabled after its
        // visibility has been set.
        BuildSeasonInfo();
		
		VerifySelection();
		
		// The controller check happens only at opening, so the reset label colour does not follow
		// a controller connected later.
		if (GameEngineSingleton<GameEngineInput>.Instance.IsControllerConnected())
		{
			labelButtonReset.color = resetButtonLabelController;
		}
		else
		{
			labelButtonReset.color = Color.white;
		}
    }

    public override void OnMenuClosed()
	{
		base.OnMenuClosed();
		
		// Saves the cached division, not the one GameProfile holds now.
		GameEngineSingleton<SeasonManager>.Instance.SaveDivision(selectedDivision);
	}

    /// <summary>
    /// Compares the newly shown node with each page transform in turn and picks a fixed subtitle.
    /// Any other node clears the subtitle.
    /// </summary>
    void OnScrollViewPanelSeasonInfosChanged(int page, Transform node)
    {
        if (node == panelSeasonInfoNextGame.transform)
            labelHeaderSub.text = "即将到来的比赛";
        else if (node == panelSeasonInfoRoundTable.transform)
            labelHeaderSub.text = "圆桌";
        else if (node == panelSeasonInfoKnockout.transform)
            labelHeaderSub.text = "淘汰赛";
        else if (node == panelSeasonInfoComplete.transform)
            labelHeaderSub.text = "完成";
        else if (node == panelSeasonInfoReset.transform)
            labelHeaderSub.text = "重置";
        else
            labelHeaderSub.text = string.Empty;
    }
	
	
	
	private void BuildNextGame()
	{
		Debug.Log("sasa-BuildNextGame-下一关：");
        // For an unfinished season this shows the XP for winning against selectedTeam2, e.g.
        // "+50XP". A finished season clears the label.
        if (!GameEngineSingleton<SeasonManager>.Instance.isSeasonFinished(selectedDivision)) {
            panelSeasonInfoNextGame.SetDivision(selectedDivision, GameEngineSingleton<GameProfile>.Instance.selectedTeam1, GameEngineSingleton<GameProfile>.Instance.selectedTeam2);
            labelXP.text = "+" + GameEngineSingleton<GameProfile>.Instance.GetXP(GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition, null, GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition, GameEngineSingleton<GameProfile>.Instance.selectedTeam1, GameEngineSingleton<GameProfile>.Instance.selectedTeam2, -1) + "XP";
        }
        else {
            labelXP.text = string.Empty;
        }
	}
	
	public void BuildKnockout()
	{
        // When not in the knockout phase, both teams stay null for every node, so the whole
        // bracket draws as empty grey nodes.
        bool isKOPhase=GameEngineSingleton<SeasonManager>.Instance.isKOPhase(selectedDivision, selectedTeam);

        TeamDefinition teamLeft = null;
        TeamDefinition teamRight = null;
        int playedLeft = 0;
        int playedRight = 0;
        string score = string.Empty;

        SeasonManager s = GameEngineSingleton<SeasonManager>.Instance;

        // There are seven columns of nodes, 4+2+1+1+1+2+4 = 15 in all. Nodes are looked up by
        // name, so round 5 index 1 is "PanelKnockoutNode_5.1". GameObject.Find only returns active
        // objects, and any node it cannot find is skipped.
        int[] countPerRound = { 4, 2, 1, 1, 1, 2, 4 };
        for (int r = 0; r < countPerRound.Length; r++)
        {
            for (int i = 0; i < countPerRound[r]; i++)
            {
                GameObject nodeObject = GameObject.Find("PanelKnockoutNode_" + r.ToString() + "." + i.ToString());
                if (nodeObject != null)
                {
                    PanelKnockoutNode n = nodeObject.GetComponent<PanelKnockoutNode>();

                    // The teams are cleared for each node so that a node never shows the previous
                    // node's teams.
                    teamLeft = null;
                    teamRight = null;

                    if (isKOPhase)
                    {
                        // Fills both teams and their played counts through ref parameters. The
                        // score string comes from a separate call for the same round and slot.
                        s.loadSeasonKO(selectedDivision,
                            r, i, 
                            ref teamLeft, ref teamRight, 
                            ref playedLeft, ref playedRight);

                        score = s.loadSeasonKOscores(selectedDivision,
                            r, i);
                    }

                    // Hides all four team widgets first and then turns back on only the sides that
                    // have a team.
                    n.logoTeamLeft.enabled = false;
                    n.labelTeamLeft.enabled = false;
                    n.logoTeamRight.enabled = false;
                    n.labelTeamRight.enabled = false;

                    if (teamLeft != null)
                    {
                        n.logoTeamLeft.enabled = true;
                        n.labelTeamLeft.enabled = true;
                        teamLeft.SetTeamLogo(n.logoTeamLeft.GetComponent<GameEngineSpriteResource>());
                        n.labelTeamLeft.text = teamLeft.nameShort;
                        Debug.Log("haha--MenuSeasonTeam:" + n.labelTeamLeft.text);
                    }
                    if (teamRight != null)
                    {

                        n.logoTeamRight.enabled = true;
                        n.labelTeamRight.enabled = true;
                        teamRight.SetTeamLogo(n.logoTeamRight.GetComponent<GameEngineSpriteResource>());
                        n.labelTeamRight.text = teamRight.nameShort;
                        Debug.Log("haha--2MenuSeasonTeam:" + n.labelTeamLeft.text);
                    }

                    // There are three score states. With no teams the score is blank and the node
                    // is marked empty. With teams but both played counts at zero it shows a fixed
                    // "upcoming" text. Otherwise it shows the score string.
                    bool isEmpty = false;

                    if (teamLeft == null && teamRight == null)
                    {
                        n.labelScore.text = string.Empty;
                        isEmpty = true;
                    }
                    else if (playedLeft == 0 && playedRight == 0)
                    {
                        n.labelScore.text = "即将来临的...";
                    }
                    else
                    {
                        if (selectedDivision.KoBestof == 1)
                        {
                            n.labelScore.text =string.Empty+ score;
                        }
                        else
                        {
                            n.labelScore.text = score;
                        }
                    }

                    // The tint is checked in order: a node holding the player's team, then an
                    // empty node, then the default white.
                    if(teamLeft==selectedTeam || teamRight==selectedTeam)
                    {
						n.GetComponent<Image>().color = new Color(1.0f, 1.0f, 0.627451f, 1.0f);
                    }
                    else if (isEmpty)
                    {
                        n.GetComponent<Image>().color = new Color(0.627451f, 0.627451f, 0.627451f, 0.78431374f);
                    }
                    else
                    {
                        n.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                    }
                }
            }
        }
	}
	
	public void BuildRoundTable()
	{
        // Removes the rows from any earlier build first, so rebuilding after a simulation does not
        // duplicate them.
        GameEngineMisc.DestroyChildGameObjects(panelRoundTableContent,true,true,true);

		int idx = -1;
		// Cup divisions use the group-aware sort. The rows below assume the ranking lists groups
		// of four teams in a row.
		bool isCup = (selectedDivision.isWorldcup||selectedDivision.isEuro);
        List<TeamDefinition> ranking = null;
        if (isCup)
        {
            ranking = GameEngineSingleton<SeasonManager>.Instance.sortSeason_WMEM(selectedDivision, selectedTeam, ref idx);
        }
        else
        {
            ranking = GameEngineSingleton<SeasonManager>.Instance.sortSeason(selectedDivision, selectedTeam);
        }
        // Up and down arrows appear only once the division's stored round is above 2. Before that
        // every arrow is hidden.
        bool hasRank = GameEngineSingleton<SeasonManager>.Instance.storage.Division(selectedDivision).Round>2;

		int index = 1;
		
		int count = 0;
		int group = 1;
		
        foreach (TeamDefinition t in ranking)
        {
            if (isCup)
            {
                // In cups a header row is added before every fourth team (count 0, 4, 8, and so
                // on), and the numbering restarts. With 8 teams there are headers before teams 1
                // and 5, and each group is numbered 1 to 4.
                if (count++ % 4 == 0)
                {
                    // The header row reuses the entry prefab at a height of 30, with the logo,
                    // stats and rank arrow blanked.
                    PanelRoundTableEntry headerEntry = (Instantiate(prefabRoundTableEntry.gameObject) as GameObject).GetComponent<PanelRoundTableEntry>();
                    headerEntry.GetComponent<LayoutElement>().minHeight = 30.0f;
                    headerEntry.GetComponent<LayoutElement>().preferredHeight = 30.0f;
                    headerEntry.imageLogo.enabled = false;
                    headerEntry.labelTeam.text = "组 " + (group++);
                    headerEntry.labelGames.text = string.Empty;
                    headerEntry.labelWin.text = string.Empty;
                    headerEntry.labelLoss.text = string.Empty;
                    headerEntry.labelDraw.text = string.Empty;
                    headerEntry.labelPoints.text = string.Empty;
                    headerEntry.transform.SetParent(panelRoundTableContent, false);

                    headerEntry.imageRank.enabled = false;

                    index = 1;
                }
            }

            PanelRoundTableEntry entry = (Instantiate(prefabRoundTableEntry.gameObject) as GameObject).GetComponent<PanelRoundTableEntry>();
            entry.GetComponent<Image>().enabled = false;
            t.SetTeamLogo(entry.imageLogo.GetComponent<GameEngineSpriteResource>());
            // Indices up to 9 get two leading spaces so that "  9. " lines up with "10. ".
            entry.labelTeam.text = (index > 9 ? string.Empty : "  ") + index.ToString() + ". " + t.nameTeam;
            index++;
            
            entry.labelGames.text = t.games.ToString();
            entry.labelWin.text = t.won.ToString();
            entry.labelLoss.text = t.lost.ToString();
            entry.labelDraw.text = t.draws.ToString();
            entry.labelPoints.text = t.points.ToString();

            // The sign of rankRelative picks the arrow: positive shows a green up sprite, negative
            // a red down sprite, and zero shows none.
            if (hasRank)
            {
                if (t.rankRelative > 0)
                {
                    entry.imageRank.enabled = true;
                    entry.imageRank.sprite = spriteRankUp;
                    entry.imageRank.color = new Color(0.0f, 1.0f, 0.0f, 1.0f);
                }
                else if (t.rankRelative < 0)
                {
                    entry.imageRank.enabled = true;
                    entry.imageRank.sprite = spriteRankDown;
                    entry.imageRank.color = new Color(1.0f, 0.0f, 0.0f, 1.0f);
                }
                else
                {
                    entry.imageRank.enabled = false;
                    entry.imageRank.sprite = null;
                }
            }
			else
			{
                entry.imageRank.enabled = false;
                entry.imageRank.sprite = null;
			}


			entry.transform.SetParent(panelRoundTableContent, false);
			
			// Teams are matched by nameTeam rather than by reference.
			if (t.nameTeam == GameEngineSingleton<GameProfile>.Instance.selectedTeam1.nameTeam)
			{
				entry.panelHighlight.gameObject.SetActive(true);
				entry.panelHighlight.GetComponent<Image>().color = new Color(0.78431374f, 0.78431374f, 0.34509805f, 0.39215687f);
			}
			// The opponent is highlighted only outside the knockout phase and only when
			// selectedTeam2 is set. If both checks match the same row, this second colour is the
			// one that stays.
			if (GameEngineSingleton<GameProfile>.Instance.selectedTeam2 != null && t.nameTeam == GameEngineSingleton<GameProfile>.Instance.selectedTeam2.nameTeam && !GameEngineSingleton<SeasonManager>.Instance.isKOPhase(selectedDivision, selectedTeam))
			{
				entry.panelHighlight.gameObject.SetActive(true);
				entry.panelHighlight.GetComponent<Image>().color = new Color(0.80784315f, 0.34509805f, 0.3529412f, 0.39215687f);
			}

        }
	}
    private void BuildSeasonCompleteInfo()
    {
        panelSeasonInfoComplete.SetDivision(selectedDivision, GameEngineSingleton<GameProfile>.Instance.selectedTeam1);
    }

    /// <summary>
    /// selectFirst is false when rebuilding after a simulation, so the scroll view stays on the
    /// current page.
    /// </summary>
    private void BuildSeasonInfo(bool selectFirst = true)
    {
        bool homeMatch = true;
        bool isFinal = false;

        // Hides every page first. Each branch below then activates only the pages that apply.
        foreach (RectTransform r in panelSeasonInfos)
        {
            r.gameObject.SetActive(false);
        }
        // getOpponent returns the next opponent and reports home or away through the ref flags.
        // The result is stored in GameProfile before any page reads selectedTeam2.
        GameEngineSingleton<GameProfile>.Instance.selectedTeam2 = GameEngineSingleton<SeasonManager>.Instance.getOpponent(selectedDivision,
            GameEngineSingleton<GameProfile>.Instance.selectedTeam1, 
            ref homeMatch, ref isFinal);
        GameEngineSingleton<GameProfile>.Instance.homeMatch = homeMatch;

        // In a finished season the season price panel shows only when the season was won. The game
        // price panel and the Next button are hidden.
        if (GameEngineSingleton<SeasonManager>.Instance.isSeasonFinished(selectedDivision))
        {
            if (GameEngineSingleton<SeasonManager>.Instance.DidWinSeason(selectedDivision))
            {
                panelPriceInfoSeason.gameObject.SetActive(true);
                panelPriceInfoSeason.labelText.text = "恭喜!";
            }
            else
            {
                panelPriceInfoSeason.gameObject.SetActive(false);
            }
            panelPriceInfoGame.gameObject.SetActive(false);

            panelSeasonInfoComplete.gameObject.SetActive(true);
            BuildSeasonCompleteInfo();

            if (GameEngineSingleton<SeasonManager>.Instance.hasSeasonGotRoundRobin(selectedDivision))
            {
                panelSeasonInfoRoundTable.gameObject.SetActive(true);
                BuildRoundTable();
            }

            if (GameEngineSingleton<SeasonManager>.Instance.hasSeasonGotKOphase(selectedDivision))
            {
                panelSeasonInfoKnockout.gameObject.SetActive(true);
                BuildKnockout();
            }

            panelSeasonInfoReset.gameObject.SetActive(true);

            // Rebuilds the scroll content after the pages have been switched on, so only the
            // active pages take part in paging.
            scrollViewPanelSeasonInfos.RebuildContent();

            buttonNext.gameObject.SetActive(false);

            if (selectFirst)
                scrollViewPanelSeasonInfos.ScrollToNode(panelSeasonInfoComplete.transform, true);
        }
        else
        {
            buttonNext.gameObject.SetActive(true);
            panelPriceInfoSeason.gameObject.SetActive(true);
            panelPriceInfoGame.gameObject.SetActive(true);
            // Sets the season prize prompt by game mode. Any other mode leaves the text unchanged.
            switch (GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition.gameMode)
            {
                case (GameMode.Season):
                    panelPriceInfoSeason.labelText.text = "赢得这个赛季的金币";
                    break;
                case (GameMode.League):
                    panelPriceInfoSeason.labelText.text = "赢得联盟来获得金币";
                    break;
                case (GameMode.Worldcup):
                    panelPriceInfoSeason.labelText.text = "赢得世界杯来获得金币";
                    break;
            }
            panelPriceInfoGame.labelText.text = "赢得下一场比赛来获得金币";

            panelSeasonInfoNextGame.gameObject.SetActive(true);

            if (GameEngineSingleton<SeasonManager>.Instance.hasSeasonGotRoundRobin(selectedDivision))
            {
                panelSeasonInfoRoundTable.gameObject.SetActive(true);
                BuildRoundTable();
            }

            if (GameEngineSingleton<SeasonManager>.Instance.hasSeasonGotKOphase(selectedDivision))
            {
                panelSeasonInfoKnockout.gameObject.SetActive(true);
                BuildKnockout();
            }

            panelSeasonInfoReset.gameObject.SetActive(true);

            scrollViewPanelSeasonInfos.RebuildContent();
			
			BuildRoundTable();
            BuildKnockout();
            BuildNextGame();
            
            if (selectFirst)
                scrollViewPanelSeasonInfos.ScrollToNode(panelSeasonInfoNextGame.transform, true);
        }

        // Both price panels are set up in either branch. The season panel gets a null opponent,
        // while the game panel uses the opponent that getOpponent just stored.
        panelPriceInfoSeason.SetPrice(GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition,
                                   null,
                                   GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition,
                                   GameEngineSingleton<GameProfile>.Instance.selectedTeam1,
                                   null,
                                   GameEngineSingleton<SeasonManager>.Instance.getSeasonDifficulty(GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition),
                                   false);
        panelPriceInfoGame.SetPrice(GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition,
                                   null,
                                   GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition,
                                   GameEngineSingleton<GameProfile>.Instance.selectedTeam1,
                                   GameEngineSingleton<GameProfile>.Instance.selectedTeam2,
                                   GameEngineSingleton<SeasonManager>.Instance.getSeasonDifficulty(GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition),
                                   false);
    }






    /// <summary>
    /// Always re-enables Next. No selection state is checked here.
    /// </summary>
    private void VerifySelection()
	{
		buttonNext.interactable = true;
	}


	/// <summary>
	/// Returns early while Next is not interactable. An unfinished season goes to game settings
	/// with one player. A finished World Cup goes to game mode select, and any other finished
	/// division goes to season select.
	/// </summary>
	public void OnNextClicked()
	{
		if (!buttonNext.interactable)
		{
			return;
		}
		
		GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
		
		if (!GameEngineSingleton<SeasonManager>.Instance.isSeasonFinished(selectedDivision))
		{
			GameEngineSingleton<GameProfile>.Instance.selectedNumberOfPlayers = 1;
			
			menuManager.ShowMenu(menuGameSettings);
		}
		else
		{
			if (selectedDivision.isWorldcup)
			{
				menuManager.ShowMenu(menuGameModeSelect);
			}
			else
			{
				menuManager.ShowMenu(menuSeasonSelect);
			}
		}
	}
	
	
	public void OnBackClicked()
	{		
		GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
		
		menuManager.ShowMenu(menuSeasonSelect);
	}
	
	
	public void OnHomeClicked()
	{		
		GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
		
		menuManager.ShowMenu(menuManager.menuGameMode);
	}
	
	
	/// <summary>
	/// Builds a confirmation dialog from the prefab. The right button confirms the reset and is
	/// selected first, while closing the dialog counts as the left (cancel) button.
	/// </summary>
	public void OnRestartSeasonClicked()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
		
		Dialog dialogToShow = (Instantiate(prefabDialog.gameObject) as GameObject).GetComponent<Dialog>();
		dialogToShow.labelHeader.text = "重置季度";
		dialogToShow.labelButtonLeft.text = "取消";
		dialogToShow.labelButtonRight.text = "重置";
		dialogToShow.labelTitle.text = "请确认你想重置这个季度!";
		dialogToShow.labelText.text = string.Empty;
		dialogToShow.onRightButton = OnResetSeasonConfirm;
		dialogToShow.onLeftButton = OnResetSeasonCancel;
		dialogToShow.initialSelectedGameObject = dialogToShow.panelButtonRight;
		dialogToShow.onCloseIsLeft = true;
		menuManager.PushMenu(dialogToShow);
	}
	
	
	public void OnResetSeasonCancel(Dialog dialog)
	{
		
	}
	
	
	/// <summary>
	/// Resets before saving, so the stored division is the reset one. A "Reset" analytics event is
	/// then sent and the screen returns to season select.
	/// </summary>
	public void OnResetSeasonConfirm(Dialog dialog)
	{
		GameEngineSingleton<SeasonManager>.Instance.ResetSeason(GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition);
		GameEngineSingleton<SeasonManager>.Instance.SaveDivision(GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition);
		
		GameEngineSingleton<GameProfile>.Instance.SendDivisionAnalytics(GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition, "Reset");
		
		menuManager.ShowMenu(menuSeasonSelect);
	}
	
	/// <summary>
	/// The index is cast to Game.Team and also sets the score. Index 1 simulates a 3:0 result,
	/// index 2 a 0:3 result, and any other value 0:0. The pages are then rebuilt without scrolling.
	/// </summary>
	public void OnSimulate(int index)
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);

        GameEngineSingleton<SeasonManager>.Instance.simuRound(selectedDivision,
            GameEngineSingleton<GameProfile>.Instance.selectedTeam1, GameEngineSingleton<GameProfile>.Instance.selectedTeam2, 
            (Game.Team)index, 
            index == 1 ? 3 : 0, 
            index == 2 ? 3 : 0);
        BuildSeasonInfo(false);
    }



	/// <summary>
	/// On the reset page, submit opens the reset dialog. On any other page it only moves input
	/// focus to the Next button and does not press it.
	/// </summary>
	public void OnSubmitClicked()
	{
		if (scrollViewPanelSeasonInfos.selectedTransform == panelSeasonInfoReset.transform)
		{
			OnRestartSeasonClicked();
		}
		else
		{
			GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = buttonNext.gameObject;
		}
	}
	
	
	/// <summary>
	/// The team is selected before the editor is shown, and the players tab is opened after
	/// ShowMenu.
	/// </summary>
	public void OnTeamManagerClicked()
	{	
		GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
		
		menuManager.menuTeamEditor.Select(selectedTeam);
		menuManager.ShowMenu(
			menuManager.menuTeamEditor,
			null, null, null, null);
		
		menuManager.menuTeamEditor.ShowTab(MenuTeamEditor.Tab.ChangePlayers);
	}

}
