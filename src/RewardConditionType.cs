/// <summary>
/// The events a reward item can be unlocked by; None marks items that no event unlocks.
/// </summary>
public enum RewardConditionType
{
	None,
	OpenedRewardMenu,
	TutorialStarted,
	GamesPlayed
}
