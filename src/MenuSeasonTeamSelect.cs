/*
 * Lets the player pick a team for the division already stored in
 * GameProfile.selectedDivisionDefinition, then starts that division. Opening the menu resets the
 * difficulty, hides the energy and match-time options, and lists the division's teams sorted by
 * name. It also restores the team last picked for this mode and division. SelectTeam and
 * UpdateOptions both recompute the price and XP labels from the team and the current difficulty.
 * Next records the choice in SeasonManager, after which MenuSeasonSelect treats the division as
 * running.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuSeasonTeamSelect : Menu
{
    public Menu menuGameModeSelect;
    public Menu menuGameSettings;
    public Menu menuSeason;

    public Text labelHeader;

    public PanelSeasonInfo panelDivisionInfo;
    public PanelSeasonPrizeInfo panelSeasonPrizeInfo;

    public PanelSeasonSelectTeam panelSeasonSelectTeam;
    public PanelSeasonSelectTeamNode selectedTeam;

    public Button buttonNext;

    public PanelPriceInfo panelPriceInfo;
    public PanelOptions panelOptions;
    public Text labelXP;

    override public void OnMenuOpening()
    {
        base.OnMenuOpening();

        // Any option change runs UpdateOptions, which reprices using the new difficulty.
        panelOptions.onOptionsChanged = UpdateOptions;
        panelOptions.panelEnergy.gameObject.SetActive(false);
        panelOptions.panelMatchTime.gameObject.SetActive(false);

        panelDivisionInfo.SetDivision(GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition);

        // Difficulty is set to 1 before BuildTeams, so the first SelectTeam prices at that level.
        GameEngineSingleton<GameProfile>.Instance.gameSettingDifficultyLevel = 1;

        BuildTeams();
        VerifySelection();
        panelOptions.UpdateOptions();
    }

    private void BuildTeams()
    {
        // The team list comes from the division chosen earlier in MenuSeasonSelect.OnNextClicked.
        List<TeamDefinition> teamDefinitions = GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition.TeamsSortedName;

        panelSeasonSelectTeam.SetTeams(teamDefinitions);
        panelSeasonSelectTeam.onTeamSelected = OnTeamSelected;

        // The key is the mode name, "_Division", the division's seasonID and "_Team". For example,
        // seasonID "X" in league mode gives "League_DivisionX_Team", so each division of each mode
        // keeps its own team.
        TeamDefinition teamDefinitionToSelect = GameEngineSingleton<TeamManager>.Instance.GetTeamByUniqueId(GameEngineSingleton<GameEngineStorage>.Instance.plist.getString(string.Empty + GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition.gameMode.ToString() + "_Division" + GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition.seasonID + "_Team", null));

        selectedTeam = panelSeasonSelectTeam.GetTeamNode(teamDefinitionToSelect);

        // A missing or unknown stored ID falls back to the first team node.
        if (selectedTeam == null)
        {
            selectedTeam = panelSeasonSelectTeam.GetFirstTeamNode();
        }

        SelectTeam(selectedTeam);

        panelSeasonSelectTeam.scrollView.EnsureFirstVisible(selectedTeam.transform, false);
    }

    /// <summary>
    /// Tapping the node already selected does nothing. Otherwise the team's uniqueID is saved under
    /// the same key BuildTeams reads, and the storage is written immediately.
    /// </summary>
    public void OnTeamSelected(PanelSeasonSelectTeamNode teamNode)
    {
        if (selectedTeam == teamNode)
            return;

        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
        GameEngineSingleton<GameEngineStorage>.Instance.plist.setString(string.Empty + GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition.gameMode.ToString() + "_Division" + GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition.seasonID + "_Team", teamNode.teamDefinition.uniqueID);
        GameEngineSingleton<GameEngineStorage>.Instance.Save();

        SelectTeam(teamNode);
    }
    
    /// <summary>
    /// Reads selectedTeam.teamDefinition directly. UpdateOptions does the same two updates but
    /// passes a null team when none is selected.
    /// </summary>
    public void SelectTeam(PanelSeasonSelectTeamNode team)
    {
        Debug.Log("dbg--SelectTeam:");
        selectedTeam = team;

        panelPriceInfo.SetPrice(GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition, null, GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition, selectedTeam.teamDefinition, null, GameEngineSingleton<GameProfile>.Instance.gameSettingDifficultyLevel, false);

        labelXP.text = "+" + GameEngineSingleton<GameProfile>.Instance.GetXP(GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition, null, GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition, selectedTeam.teamDefinition, null, GameEngineSingleton<GameProfile>.Instance.gameSettingDifficultyLevel) + "XP";
    }

    public void UpdateOptions()
    {
        Debug.Log("dbg--UpdateOptions:");
        // Both labels use gameSettingDifficultyLevel as it stands after the option change that
        // triggered this call.
        panelPriceInfo.SetPrice(GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition, null, GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition, (selectedTeam != null)? selectedTeam.teamDefinition : null, null, GameEngineSingleton<GameProfile>.Instance.gameSettingDifficultyLevel, false);
        
        labelXP.text = "+" + GameEngineSingleton<GameProfile>.Instance.GetXP(GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition, null, GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition, (selectedTeam != null) ? selectedTeam.teamDefinition : null, null, GameEngineSingleton<GameProfile>.Instance.gameSettingDifficultyLevel) + "XP";
    }

    /// <summary>
    /// Next is enabled exactly when a team node is selected.
    /// </summary>
    private void VerifySelection()
    {
        if (selectedTeam == null)
        {
            buttonNext.interactable = false;
            return;
        }

        buttonNext.interactable = true;
    }

    /// <summary>
    /// SaveDivision comes after the three setters for team, running flag and difficulty.
    /// MenuSeasonSelect later reads these back through GetSeasonTeam, isSeasonRunning and
    /// getSeasonDifficulty.
    /// </summary>
    public void OnNextClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);

        GameEngineSingleton<SeasonManager>.Instance.SetSeasonTeam(GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition, GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition, selectedTeam.teamDefinition);
        GameEngineSingleton<SeasonManager>.Instance.SetSeasonRunning(GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition, true);
        GameEngineSingleton<SeasonManager>.Instance.SetSeasonDifficulty(GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition, GameEngineSingleton<GameProfile>.Instance.gameSettingDifficultyLevel);
        GameEngineSingleton<SeasonManager>.Instance.SaveDivision(GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition);

        // Sends the "Start" analytics event for this division.
        GameEngineSingleton<GameProfile>.Instance.SendDivisionAnalytics(GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition, "Start");

        // Set here so the season menu opens with the chosen team already in GameProfile.
        GameEngineSingleton<GameProfile>.Instance.selectedTeam1 = selectedTeam.teamDefinition;

        menuManager.ShowMenu(menuSeason);
    }

    public void OnBackClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
        menuManager.BackMenu();
    }

    public void OnHomeClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
        menuManager.ShowMenu(menuManager.menuGameMode);
    }

    /// <summary>
    /// Opens the team editor for the selected team. Select runs before ShowMenu, and the
    /// ChangePlayers tab is chosen last.
    /// </summary>
    public void OnTeamManagerClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
        menuManager.menuTeamEditor.Select(selectedTeam.teamDefinition);
        menuManager.ShowMenu(menuManager.menuTeamEditor);
        menuManager.menuTeamEditor.ShowTab(MenuTeamEditor.Tab.ChangePlayers);
    }
}
