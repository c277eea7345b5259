/*
 * Extends the menu manager with tutorial setup. StartTutorial writes a fixed match into the
 * GameProfile singleton and starts the stadium level. The caller's menu name travels across the
 * game in returnToMenuAfterGame, which MenuMain.OnMenuOpening reads and clears.
 */
using UnityEngine;
using Rewired;

public class MenuManager : GameEngineMenuManager
{
    public GameEngineItemDefinition rewardPlayedTutorial;
    public GameEngineItemDefinition rewardTrainingTeams;
    public GameModeDefinition gameModeDefinitionTutorial;
    public TeamDefinition teamTutorialHome, teamTutorialAway;

    public MenuTeamEditor menuTeamEditor;
    public MenuHallOfFame menuHallOfFame;

    /// <summary>
    /// Each team takes its first dress material, so materialDresses needs at least one entry. Match
    /// time and difficulty are zeroed, event and division are cleared, and a single player is set,
    /// so no earlier selection carries over into the tutorial.
    /// </summary>
    public void StartTutorial(string returnToMenu)
    {
        GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition = gameModeDefinitionTutorial;
        GameEngineSingleton<GameProfile>.Instance.selectedTeam1 = teamTutorialHome;
        GameEngineSingleton<GameProfile>.Instance.selectedTeam2 = teamTutorialAway;
        GameEngineSingleton<GameProfile>.Instance.selectedTeam1.selectedMaterialTeam1 = GameEngineSingleton<GameProfile>.Instance.selectedTeam1.materialDresses[0];
        GameEngineSingleton<GameProfile>.Instance.selectedTeam2.selectedMaterialTeam2 = GameEngineSingleton<GameProfile>.Instance.selectedTeam2.materialDresses[0];
        GameEngineSingleton<GameProfile>.Instance.homeMatch = true;
        GameEngineSingleton<GameProfile>.Instance.gameSettingMatchTime = 0;
        GameEngineSingleton<GameProfile>.Instance.gameSettingDifficultyLevel = 0;
        GameEngineSingleton<GameProfile>.Instance.selectedEventConfiguration = null;
        GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition = null;
        GameEngineSingleton<GameProfile>.Instance.selectedNumberOfPlayers = 1;
        GameEngineSingleton<GameProfile>.Instance.returnToMenuAfterGame = returnToMenu;

        StartGame(GameEngineMenuManager.menuManager.CurrentMenu, "Level_Stadium1", true);
    }
}
