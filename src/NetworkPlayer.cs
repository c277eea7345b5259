using ExitGames.Client.Photon;
using UnityEngine;

/// <summary>
/// A value of a player in the room that both sides see: the local player publishes it as a player
/// property when it changes, and a remote player's value is read from its properties.
/// </summary>
public class NetworkPlayerValue<T>
{
	private NetworkPlayer player;
	private string key;
	private T value;

	public NetworkPlayerValue(NetworkPlayer player, string key)
	{
		this.player = player;
		this.key = key;
	}

	public T Value
	{
		get
		{
			if (!player.isLocal && player.photonPlayer != null && player.photonPlayer.CustomProperties.ContainsKey(key))
			{
				return (T)player.photonPlayer.CustomProperties[key];
			}
			return value;
		}
		set
		{
			if (Equals(this.value, value))
			{
				return;
			}
			this.value = value;
			if (player.isLocal && player.photonPlayer != null)
			{
				Hashtable properties = new Hashtable();
				properties[key] = value;
				player.photonPlayer.SetCustomProperties(properties);
			}
		}
	}
}

/// <summary>
/// A player of the online match: who it is (rank, country, picture, bet, team) and where it stands
/// in the match (turn, ready, time left, finished, score).
/// </summary>
public class NetworkPlayer : GameEngineNetworkPlayer
{
	public int rank;
	public string location;
	public Sprite spriteProfilePicture;
	public int bet;
	public string teamID;

	public bool isReady;
	public bool hasTurn;
	public bool hasFinished;
	public bool timeOver;
	/// <summary>
	/// Seconds of match time left to the player.
	/// </summary>
	public float timer = Defs.kOnlineMatchTime;
	public NetworkPlayerValue<int> score;

	public NetworkPlayer()
	{
		score = new NetworkPlayerValue<int>(this, "Score");
	}
}
