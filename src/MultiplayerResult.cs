using System;

/// <summary>
/// Outcome of an online match beyond the score; a disconnect that is not the player's fault can be
/// refunded.
/// </summary>
[Serializable]
public class MultiplayerResult
{
	public bool refundableDisconnect;
}
