using UnityEngine;

/// <summary>
/// A reward row of a currency (coins, cash, energy, XP): the label shows the amount, so the count
/// badge stays hidden.
/// </summary>
public class GameEngineRewardPopupNodeCurrency : GameEngineRewardPopupNode
{
	public override void Set(Sprite sprite, string text, uint count_, string currency_, GameEngineItemDefinition itemDefinition_ = null)
	{
		base.Set(sprite, text, count_, currency_, itemDefinition_);

		label.text = count_.ToString("N0");
		if (panelCount != null)
		{
			panelCount.gameObject.SetActive(false);
		}
	}
}
