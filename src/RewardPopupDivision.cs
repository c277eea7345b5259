using UnityEngine;

/// <summary>
/// The reward row of a won division: its season name and logo (RewardDivision reads the division
/// from it for the popup's text).
/// </summary>
public class RewardPopupDivision : GameEngineRewardPopupNode
{
	public override void Set(Sprite sprite, string text, uint count_, string currency_, GameEngineItemDefinition itemDefinition_ = null)
	{
		base.Set(sprite, text, count_, currency_, itemDefinition_);

		DivisionDefinition division = itemDefinition_ as DivisionDefinition;
		if (division != null)
		{
			label.text = division.seasonName.ToUpper();
			if (division.logo != null)
			{
				image.sprite = division.logo;
			}
		}
	}
}
