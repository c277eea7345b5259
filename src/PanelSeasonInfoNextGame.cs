/*
 * Shows the next fixture between two teams: both logos, names and stats panels. In a knockout
 * phase the caption depends on the skipRound flag that SeasonManager's getOpponent returns, and
 * the rank labels are hidden. Otherwise the caption shows the current round out of
 * division.rounds, and each rank label shows the team's R and P values from season storage.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelSeasonInfoNextGame : MonoBehaviour
{
  public Image imageTeamLogoLeft;
  public Image imageTeamLogoRight;
  public Text labelTeamNameLeft;
  public Text labelTeamNameRight;
  public Text labelTeamStatsLeft;
  public Text labelTeamStatsRight;
  public Text labelNextGame;
  public PanelTeamStats panelTeamStatsLeft;
  public PanelTeamStats panelTeamStatsRight;
  public bool showTeamStats = true;

  public void SetDivision(DivisionDefinition division, TeamDefinition team1, TeamDefinition team2)
  {
    team1.SetTeamLogo(this.imageTeamLogoLeft.GetComponent<GameEngineSpriteResource>());
    team2.SetTeamLogo(this.imageTeamLogoRight.GetComponent<GameEngineSpriteResource>());
    this.labelTeamNameLeft.text = team1.nameTeam;
    this.labelTeamNameRight.text = team2.nameTeam;
    this.panelTeamStatsLeft.SetTeamDefinition(team1, null);
    this.panelTeamStatsRight.SetTeamDefinition(team2, null);
    if (GameEngineSingleton<SeasonManager>.Instance.isKOPhase(division, team1))
    {
      // Both values are overwritten by getOpponent through ref; only skipRound is read afterwards.
      bool homeGame = true;
      bool skipRound = false;
      GameEngineSingleton<SeasonManager>.Instance.getOpponent(division, team1, ref homeGame, ref skipRound);
      if (!skipRound)
        this.labelNextGame.text = "淘汰阶段";
      else
        this.labelNextGame.text = "淘汰-决赛";
      this.labelTeamStatsLeft.gameObject.SetActive(false);
      this.labelTeamStatsRight.gameObject.SetActive(false);
    }
    else
    {
      // Example: storage round 3 in a 10-round division reads "3 / 10" after the round prefix.
      this.labelNextGame.text = "回合 " + GameEngineSingleton<SeasonManager>.Instance.storage.Division(division).Round + " / " + division.rounds;
      this.labelTeamStatsLeft.text = "排行 " + GameEngineSingleton<SeasonManager>.Instance.storage.Division(division).Team(team1).R + " , " + GameEngineSingleton<SeasonManager>.Instance.storage.Division(division).Team(team1).P + " 分";
      this.labelTeamStatsRight.text = "排行 " + GameEngineSingleton<SeasonManager>.Instance.storage.Division(division).Team(team2).R + " , " + GameEngineSingleton<SeasonManager>.Instance.storage.Division(division).Team(team2).P + " 分";
      // When showTeamStats is false the texts are still updated, but their active state is left as
      // it was, so labels hidden by an earlier knockout call stay hidden.
      if (!this.showTeamStats)
        return;
      this.labelTeamStatsLeft.gameObject.SetActive(true);
      this.labelTeamStatsRight.gameObject.SetActive(true);
    }
  }
}
