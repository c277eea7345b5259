/// <summary>
/// Why an event match is played: picked from the event list, or a challenge from another player.
/// </summary>
public enum EventReason
{
	None,
	Event,
	Challenge
}
