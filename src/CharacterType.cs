/// <summary>
/// The position a character is made for; the team editor places strikers in the attack slots and
/// midfielders in the defence and midfield slots.
/// </summary>
public enum CharacterType
{
	Striker,
	Midfielder,
	Goalkeeper
}
