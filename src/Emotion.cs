/// <summary>
/// Stick.emotion values: an index into the emotion animations, where 0 is none.
/// </summary>
public static class Emotion
{
	public const int None = 0;
}
