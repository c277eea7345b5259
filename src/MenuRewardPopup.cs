/// <summary>
/// Reward popup that only inherits GameEngineRewardPopup's opening behaviour.
/// </summary>
public class MenuRewardPopup : GameEngineRewardPopup
{
	public override void OnMenuOpened()
	{
		base.OnMenuOpened();
	}
}
