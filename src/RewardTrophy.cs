/*
 * A trophy reward that swaps the default button for a confirm button that just closes the popup.
 * Once the reward is consumed, it sends one analytics design event for each trophy item in it.
 */
using UnityEngine;

[System.Serializable]
public class RewardTrophy : GameEngineRewardItem
{
	public override void SetMetadata(GameEngineRewardPopup popup)
	{
		base.SetMetadata(popup);
		popup.buttonDefault.gameObject.SetActive(false);
		GameEngineMenuManager.menuManager.menuRewardPopup.AddButton("确定", () =>
		{
			GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
			GameEngineMenuManager.menuManager.PopMenu(false);
		});

	}
	public override void OnConsumedReward(GameEngineRewardPopup popup, GameEnginePlayerAccountReward reward)
	{
		base.OnConsumedReward(popup, reward);
		// A null or empty item list sends nothing; IDs that resolve to no definition, or to a
		// non-trophy one, are skipped.
		if (reward.Items != null && reward.Items.Count > 0)
		{
			foreach (string item in reward.Items)
			{
				GameEngineItemDefinition gameEngineItemDefinition = GameEngineSingleton<Items>.Instance.GetItemDefinitionByID(item);
				if (gameEngineItemDefinition != null)
				{
					TrophyDefinition trophyDefinition = gameEngineItemDefinition as TrophyDefinition;
					if (trophyDefinition != null)
					{
						// A trophy whose itemName is "Gold" yields the event
						// "Trophy:Unlocked:Gold".
						GameEngineSingleton<GameEngineAnalytics>.Instance.DesignEvent("Trophy:Unlocked:" + trophyDefinition.itemName);
					}
				}
			}
		}
	}
}
