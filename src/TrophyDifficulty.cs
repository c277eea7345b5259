/// <summary>
/// The lowest match difficulty a trophy can be won at; the values equal the difficulty settings
/// 0..3, and None puts no limit.
/// </summary>
public enum TrophyDifficulty
{
	Easy,
	Medium,
	Hard,
	Pro,
	None
}
