/*
 * A division reward that sets a fixed popup title, then takes the description from the division
 * definition of a division node in the popup's content list.
 */
using UnityEngine;

[System.Serializable]
public class RewardDivision : GameEngineRewardItem
{
	public override void SetMetadata(GameEngineRewardPopup popup)
	{
		base.SetMetadata(popup);
		popup.labelTitle.text = "恭喜!";
		// If several division nodes exist, the last one's text wins; with none, the description
		// keeps what base.SetMetadata set.
		foreach (var item in popup.listContent.transform)
		{
			RewardPopupDivision divisionReward = ((Transform)item).GetComponent<GameEngineRewardPopupNode>() as RewardPopupDivision;
			if (divisionReward != null)
			{
				popup.labelDescription.text = ((DivisionDefinition)divisionReward.itemDefinition).divisionWonText;
			}
		}
	}
}
