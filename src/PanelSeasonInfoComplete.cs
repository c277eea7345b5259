/*
 * Fills the season-complete screen with fixed result and header texts and the team's logo and
 * name. The header label is found by child name at call time. Two private helpers write the child
 * hierarchy and the Text contents to the debug log.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelSeasonInfoComplete : MonoBehaviour
{
  public Text labelSeasonCompleteResult;
  public Text labelSeasonCompleteTeamName;
  public Image imageSeasonCompleteTeamLogo;

  public void SetDivision(DivisionDefinition division, TeamDefinition team1)
  {
    string seasonResultString = string.Empty;
    // Fills the local string through ref; the label below gets fixed text.
    GameEngineSingleton<SeasonManager>.Instance.GetSeasonResult(division, ref seasonResultString);
    this.labelSeasonCompleteResult.text = "恭喜完成游戏";
    team1.SetTeamLogo(this.imageSeasonCompleteTeamLogo.GetComponent<GameEngineSpriteResource>());
    this.labelSeasonCompleteTeamName.text = team1.nameTeam;
    // Find searches only direct children by name and returns null if no child named
    // "LabelSeasonCompleteHeader" exists.
    this.transform.Find("LabelSeasonCompleteHeader").GetComponent<Text>().text = "完成季赛";
  }

  /// <summary>
  /// Recurses depth-first and logs each parent and child name pair across the whole subtree.
  /// </summary>
  private void OnShowChild(Transform parent)
  {
    for (int index = 0; index < parent.childCount; ++index)
    {
      Debug.Log("每日父对象的名字是" + parent.name + "子对象的名字是" + parent.GetChild(index).name);
      this.OnShowChild(parent.GetChild(index));
    }
  }

  private void OnShowText(Transform parent)
  {
    // GetComponentsInChildren includes the parent itself but, by default, skips inactive objects.
    Text[] componentsInChildren = parent.transform.GetComponentsInChildren<Text>();
    for (int index = 0; index < componentsInChildren.Length; ++index)
      Debug.Log("字体父对象的名字是：" + componentsInChildren[index].transform.parent.name + "字体的名字是：" + componentsInChildren[index].transform.name + "字体是" + componentsInChildren[index].text);
  }
}
