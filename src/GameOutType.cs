/// <summary>
/// Game.out_ codes of the online match beyond Game.Out's (40 to 43): OnlineAiAllTime hands both
/// sides to the computer, so the local player's markers are hidden.
/// </summary>
public static class GameOutType
{
	public const int OnlineAiAllTime = 44;
}
