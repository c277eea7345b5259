/// <summary>
/// Out-of-coins popup that adds nothing to its base opening behaviour.
/// </summary>
public class MenuOutOfCoinsPopup : GameEngineOutOfCoinsPopup
{
	public override void OnMenuOpened()
	{
		base.OnMenuOpened();
	}
}
