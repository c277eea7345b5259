/*
 * Shows a division's logo, info text and season name, with both texts upper-cased.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelSeasonInfo : MonoBehaviour
{
  public Image imageDivisionLogo;
  public Text labelDivisionName;
  public Text labelDivisionInfo;

  public void SetDivision(DivisionDefinition division)
  {
    this.imageDivisionLogo.sprite = division.logo;
    this.labelDivisionInfo.text = division.info.ToUpper();
    this.labelDivisionName.text = division.seasonName.ToUpper();
  }
}
