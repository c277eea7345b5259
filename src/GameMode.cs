/// <summary>
/// The ways a match can be started; each has one GameModeDefinition. Count is the number of modes.
/// </summary>
public enum GameMode
{
	QuickGame,
	Season,
	League,
	Worldcup,
	Online,
	Event,
	Tutorial,
	Training,
	FastGame,
	Shootout,
	Count
}
