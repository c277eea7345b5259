/// <summary>
/// What a trophy is won for. Catalog data names a member by its text, and its index is cast back,
/// so members keep their default values.
/// </summary>
public enum TrophyUnlock
{
	GoalsOverall,
	GoalsInGame,
	WinsOverall,
	WinGame,
	WinsDaily,
	WinDivision,
	Master
}
