/// <summary>
/// Restart codes for Game.out_ after the ball left the pitch; the same values as Game.Out. Left
/// means team 1 takes it, right team 2.
/// </summary>
public static class Outofkick
{
	public const int None = 0;
	public const int LeftShoot = 1;
	public const int RightShoot = 2;
	public const int LeftKeeper = 3;
	public const int RightKeeper = 4;
	public const int LeftCorner = 10;
	public const int RightCorner = 11;
	public const int LeftThrowIn = 20;
	public const int RightThrowIn = 21;
}
