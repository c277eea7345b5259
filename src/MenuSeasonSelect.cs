/*
 * Drives the division picker for the game mode held in GameProfile, which is a season, a league or
 * a world cup. On opening it hides the info panels, fills the division list for that mode,
 * restores the division last chosen for that mode from plist storage, and selects it. Selecting a
 * division shows one panel, chosen by SeasonManager state: a start panel when the division is not
 * running, a completion panel when it is finished, or a next-round panel otherwise. The Next
 * button is then refreshed. Next opens team selection for a division that is not running, and the
 * season menu for one that is.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MenuSeasonSelect : Menu
{
    public Menu menuGameModeSelect;
    public Menu menuGameSettings;
    public Menu menuSeasonTeamSelect;
    public Menu menuSeason;

    public Text labelHeader;

    /// <summary>
    /// These info panels are switched off as a group. OnMenuOpening and SelectDivision both clear
    /// them, so only the panel SelectDivision picks for the current division stays active.
    /// </summary>
    public RectTransform[] panelSeasonInfos;

    public PanelSeasonStart panelSeasonStart;
    public PanelSeasonInfoNextGame panelSeasonNextRound;
    public PanelSeasonInfoComplete panelSeasonComplete;

    public PanelSeasonSelectSeason panelSeasonSelectSeason;
    /// <summary>
    /// This is the node currently highlighted. While it is null, VerifySelection disables Next.
    /// </summary>
    public PanelSeasonSelectSeasonNode selectedDivision;

    public Button buttonNext;
    public Button buttonPrev;

    public PanelPriceInfo panelPriceInfo;
    public Text labelXPNextRound;

    /// <summary>
    /// Holds the division captured when a rewarded video is requested, so OnVideoWatched credits
    /// that division rather than whatever is selected when the reward arrives.
    /// </summary>
    public DivisionDefinition videoWatchDivisionDefinition;

    override public void OnMenuOpening()
    {
        base.OnMenuOpening();

        for (int i = 0; i < panelSeasonInfos.Length; i++)
        {
            panelSeasonInfos[i].gameObject.SetActive(false);
        }

        BuildDivisions();
        VerifySelection();
    }

    /// <summary>
    /// Sets the prize caption by game mode. A mode outside the three cases leaves the previous
    /// caption unchanged.
    /// </summary>
    private void SetPrizeInfoText()
    {
        switch (GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition.gameMode)
        {
            case GameMode.Season:
                panelPriceInfo.labelText.text = "赢得赛季获得金币";
                break;
            case GameMode.League:
                panelPriceInfo.labelText.text = "赢得联盟获得金币";
                break;
            case GameMode.Worldcup:
                panelPriceInfo.labelText.text = "赢得世界杯获得金币";
                break;
        }
    }

    private void BuildDivisions()
    {
        // Stays null for any mode the switch does not handle, and is passed on that way to
        // SetDivisions.
        List<DivisionDefinition> divisionDefinitions = null;
        
        SetPrizeInfoText();

        switch (GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition.gameMode)
        {
            case GameMode.Season:
                labelHeader.text = "选择赛季";
                divisionDefinitions = GameEngineSingleton<GameProfile>.Instance.GetSeasonDefinitions();
                break;
            case GameMode.League:
                labelHeader.text = "选择联盟";
                divisionDefinitions = GameEngineSingleton<GameProfile>.Instance.GetLeagueDefinitions();
                break;
            case GameMode.Worldcup:
                labelHeader.text = "足球萌将";
                divisionDefinitions = GameEngineSingleton<GameProfile>.Instance.GetWorldCupDefinitions();
                break;
        }
        
        panelSeasonSelectSeason.SetDivisions(divisionDefinitions);
        // The handler is registered after SetDivisions, so taps on nodes go through
        // OnDivisionSelected, which stores the choice before selecting it.
        panelSeasonSelectSeason.onDivisionSelected = OnDivisionSelected;

        // Restores the saved choice. The key is the mode name plus "_Division", for example
        // "Season_Division" for GameMode.Season, and null is the fallback when nothing has been
        // stored.
        DivisionDefinition divisionDefinitionToSelect = GameEngineSingleton<GameProfile>.Instance.GetDivisionByID(GameEngineSingleton<GameEngineStorage>.Instance.plist.getString(string.Empty + GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition.gameMode.ToString() + "_Division", null));

        selectedDivision = panelSeasonSelectSeason.GetDivisionNode(divisionDefinitionToSelect);

        // If the stored ID is missing or names a division not in this list, the first node is
        // selected instead.
        if (selectedDivision == null)
        {
            selectedDivision = panelSeasonSelectSeason.GetFirstDivisionNode();
        }

        SelectDivision(selectedDivision);

        // Scrolls the list so the restored node is visible when the menu opens.
        panelSeasonSelectSeason.scrollView.EnsureFirstVisible(selectedDivision.transform, false);
    }

    /// <summary>
    /// Callback from the division list. Tapping the node that is already selected returns early, so
    /// there is no click sound, no save and no panel rebuild.
    /// </summary>
    public void OnDivisionSelected(PanelSeasonSelectSeasonNode divisionNode)
    {
        if (selectedDivision == divisionNode)
            return;

        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
        // Stores the seasonID under the same per-mode key that BuildDivisions reads, and saves at
        // once so the choice holds the next time the menu opens.
        GameEngineSingleton<GameEngineStorage>.Instance.plist.setString(string.Empty + GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition.gameMode.ToString() + "_Division", divisionNode.divisionDefinition.seasonID);
        GameEngineSingleton<GameEngineStorage>.Instance.Save();

        SelectDivision(divisionNode);
    }

    /// <summary>
    /// Refreshes all the UI that depends on the division. BuildDivisions also calls this directly,
    /// which skips the saving done in OnDivisionSelected.
    /// </summary>
    public void SelectDivision(PanelSeasonSelectSeasonNode division)
    {
        Debug.Log("dbg--MenuSeason--SelectDivision");
        selectedDivision = division;

        // The caption is reset first because the won branch below overwrites it. Without this, a
        // division selected later would keep that text.
        SetPrizeInfoText();

        for (int i = 0; i < panelSeasonInfos.Length; i++)
        {
            panelSeasonInfos[i].gameObject.SetActive(false);
        }
        
        // Not running: selectedTeam1 is cleared because no team is bound yet. The start panel is
        // shown and priced with no team and a difficulty of -1.
        if (!GameEngineSingleton<SeasonManager>.Instance.isSeasonRunning(selectedDivision.divisionDefinition))
        {
            panelPriceInfo.gameObject.SetActive(true);
            GameEngineSingleton<GameProfile>.Instance.selectedTeam1 = null;
            panelSeasonStart.gameObject.SetActive(true);
            panelSeasonStart.SetDivisionDefinition(division.divisionDefinition);
            panelPriceInfo.SetPrice(GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition, null, selectedDivision.divisionDefinition, null, null, -1, false);
        }
        else
        {
            // Running: the team SeasonManager stored for this division and mode becomes
            // selectedTeam1, which the panels and the price below read.
            GameEngineSingleton<GameProfile>.Instance.selectedTeam1 = GameEngineSingleton<TeamManager>.Instance.GetTeamByUniqueId(GameEngineSingleton<SeasonManager>.Instance.GetSeasonTeam(selectedDivision.divisionDefinition, GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition));

            if (GameEngineSingleton<SeasonManager>.Instance.isSeasonFinished(selectedDivision.divisionDefinition))
            {
                panelSeasonComplete.gameObject.SetActive(true);
                panelSeasonComplete.SetDivision(selectedDivision.divisionDefinition, GameEngineSingleton<GameProfile>.Instance.selectedTeam1);

                // Price info stays visible, with a fixed caption, only when the division was won.
                // The XP label is blanked because no round follows.
                if (GameEngineSingleton<SeasonManager>.Instance.DidWinSeason(selectedDivision.divisionDefinition))
                {
                    panelPriceInfo.gameObject.SetActive(true);
                    panelPriceInfo.labelText.text = "恭喜!";
                }
                else
                {
                    panelPriceInfo.gameObject.SetActive(false);
                }

                labelXPNextRound.text = string.Empty;
            }
            else
            {
                // getOpponent writes userHome and needSimu through ref. These are only their
                // starting values.
                bool userHome = true;
                bool needSimu = false;
                panelPriceInfo.gameObject.SetActive(true);
                panelSeasonNextRound.gameObject.SetActive(true);
                TeamDefinition opponentTeam = GameEngineSingleton<SeasonManager>.Instance.getOpponent(selectedDivision.divisionDefinition, GameEngineSingleton<GameProfile>.Instance.selectedTeam1, ref userHome, ref needSimu);

                // With no opponent for the current round, the round is simulated with a null
                // opponent, Game.Team.NotSet and the two zero arguments. getOpponent is then asked
                // again, so the next-round panel receives the following opponent.
                if (opponentTeam == null)
                {
                    GameEngineSingleton<SeasonManager>.Instance.simuRound(selectedDivision.divisionDefinition, GameEngineSingleton<GameProfile>.Instance.selectedTeam1, opponentTeam, Game.Team.NotSet, 0, 0);
                    opponentTeam = GameEngineSingleton<SeasonManager>.Instance.getOpponent(selectedDivision.divisionDefinition, GameEngineSingleton<GameProfile>.Instance.selectedTeam1, ref userHome, ref needSimu);
                }

                panelSeasonNextRound.SetDivision(selectedDivision.divisionDefinition, GameEngineSingleton<GameProfile>.Instance.selectedTeam1, opponentTeam);
                // Shows the GetXP result for this pairing; a result of 25, for example, displays
                // "+25XP".
                labelXPNextRound.text = "+" + GameEngineSingleton<GameProfile>.Instance.GetXP(GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition, null, selectedDivision.divisionDefinition, GameEngineSingleton<GameProfile>.Instance.selectedTeam1, opponentTeam, -1) + "XP";
                Debug.Log("dbg--季赛：" + labelXPNextRound.text);
            }

            // Runs for both running cases. The difficulty stored for the division takes the place
            // of the -1 used when the division is not running.
            panelPriceInfo.SetPrice(GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition, null, selectedDivision.divisionDefinition, GameEngineSingleton<GameProfile>.Instance.selectedTeam1, null, GameEngineSingleton<SeasonManager>.Instance.getSeasonDifficulty(selectedDivision.divisionDefinition), false);
        }

        VerifySelection();
    }

    /// <summary>
    /// Next is disabled when nothing is selected, or when the division is locked and not running. A
    /// running division always enables Next, so the lock check is never reached for it.
    /// </summary>
    private void VerifySelection()
    {
        if (selectedDivision == null)
        {
            buttonNext.interactable = false;
            return;
        }

        if (GameEngineSingleton<SeasonManager>.Instance.isSeasonRunning(selectedDivision.divisionDefinition))
        {
            buttonNext.interactable = true;
            return;
        }

        if (GameEngineSingleton<SeasonManager>.Instance.isSeasonLocked(selectedDivision.divisionDefinition))
        {
            buttonNext.interactable = false;
            return;
        }

        buttonNext.interactable = true;
        return;
    }

    /// <summary>
    /// Taps are ignored while Next is disabled. Both branches give GameProfile the division, no
    /// event configuration and one player; only the target menu differs.
    /// </summary>
    public void OnNextClicked()
    {
        Debug.Log("dbg--MenuSeasonSelect--OnNextClicked");
        if (!buttonNext.interactable)
            return;

        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);

        if (!GameEngineSingleton<SeasonManager>.Instance.isSeasonRunning(selectedDivision.divisionDefinition))
        {
            GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition = selectedDivision.divisionDefinition;
            GameEngineSingleton<GameProfile>.Instance.selectedEventConfiguration = null;
            GameEngineSingleton<GameProfile>.Instance.selectedNumberOfPlayers = 1;
            menuManager.ShowMenu(menuSeasonTeamSelect);
        }
        else
        {
            GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition = selectedDivision.divisionDefinition;
            GameEngineSingleton<GameProfile>.Instance.selectedEventConfiguration = null;
            GameEngineSingleton<GameProfile>.Instance.selectedNumberOfPlayers = 1;
            menuManager.ShowMenu(menuSeason);
        }
    }

    public void OnBackClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
        menuManager.ShowMenu(menuGameModeSelect);
    }

    /// <summary>
    /// Goes to the menu manager's game-mode menu, unlike OnBackClicked, which uses this menu's own
    /// menuGameModeSelect field.
    /// </summary>
    public void OnHomeClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
        menuManager.ShowMenu(menuManager.menuGameMode);
    }

    /// <summary>
    /// Reward callback passed to ShowRewardedVideo. It credits the captured division, then
    /// refreshes the start panel and the Next button so they reflect that credit.
    /// </summary>
    public void OnVideoWatched()
    {
        GameEngineSingleton<SeasonManager>.Instance.WatchedVideo(videoWatchDivisionDefinition);
        panelSeasonStart.UpdatePanel();
        VerifySelection();
    }

    public void OnVideoClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);

        // When no rewarded video is available, the tap only plays the click sound.
        if (GameEngineSingleton<GameEngineAds>.Instance.IsRewardedVideoAvailable())
        {
            videoWatchDivisionDefinition = panelSeasonStart.divisionDefinition;
            GameEngineSingleton<GameEngineAds>.Instance.ShowRewardedVideo(this, "SeasonSelect", OnVideoWatched, null);
        }
    }

    /// <summary>
    /// Opens the items menu, limits it through OnlyShowCategoryFor with "Energy" and "Pass", and
    /// sets doMenuBackAfterCollect so it goes back after a collect.
    /// </summary>
    public void OnGetPassClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
        GameEngineMenuManager.menuManager.ShowMenu(GameEngineMenuManager.menuManager.menuItems);
        GameEngineMenuManager.menuManager.menuItems.OnlyShowCategoryFor("Energy", "Pass");
        GameEngineMenuManager.menuManager.menuItems.doMenuBackAfterCollect = true;
    }
}
