/// <summary>
/// The game's fixed values.
/// </summary>
public static class Defs
{
	// Added to every player's speed by difficulty, unless the server's game configuration says
	// otherwise.
	public const float kDefaultGameSpeedEasy = -0.1f;
	public const float kDefaultGameSpeedMedium = 0f;
	public const float kDefaultGameSpeedHard = 0.05f;
	public const float kDefaultGameSpeedPro = 0.1f;

	public const string kEnergyNamePlural = "Energy";

	// Each side's clock in an online match: 90 seconds, in the 60ths of a second the clocks count.
	public const float kOnlineMatchTime = 90f * 60f;

	public const float kVolumeBallKick = 0.8f;
	public const float kVolumeBallStop = 0.5f;

	// How much of the match a goal replay shows.
	public const float replayTimeInSeconds = 5f;
}
