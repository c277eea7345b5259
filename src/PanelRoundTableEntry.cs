/*
 * Holds the logo, team name, results columns, highlight and rank image for one league-table row.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelRoundTableEntry : MonoBehaviour
{
  public Image imageLogo;
  public Text labelTeam;
  public Text labelGames;
  public Text labelWin;
  public Text labelDraw;
  public Text labelLoss;
  public Text labelPoints;
  public Image panelHighlight;
  public Image imageRank;
}
