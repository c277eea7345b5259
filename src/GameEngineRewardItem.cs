/*
 * Adds reward-popup settings to an item definition. Its two empty virtual hooks let subclasses
 * adjust the popup and react after the reward is consumed.
 */
using UnityEngine;

[System.Serializable]
public class GameEngineRewardItem : GameEngineItemDefinition
{
	[Header("Rewards")]
	public bool isRedeemedReward;

	public bool showBundleContent;

	public AudioClip audioClip;

	public string textActionButton = string.Empty;

	public virtual void SetMetadata(GameEngineRewardPopup popup)
	{
	}

	public virtual void OnConsumedReward(GameEngineRewardPopup popup, GameEnginePlayerAccountReward reward)
	{
	}
}
