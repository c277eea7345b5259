using System.Collections.Generic;
using ExitGames.Client.Photon;
using UnityEngine;

/// <summary>
/// The game's network manager. Each player publishes its name, rank, country, picture, bet and team
/// as player properties before it enters a room, so the other side knows them when it joins; the
/// opponent's team becomes the match's second team. The master client sets the match time.
/// </summary>
[RequireComponent(typeof(PhotonView))]
public class NetworkManager : GameEngineNetworkManager<NetworkManager>
{
	/// <summary>
	/// The other player in the room, or null while there is none.
	/// </summary>
	public NetworkPlayer opponentPlayer
	{
		get
		{
			if (players != null)
			{
				foreach (NetworkPlayer player in players.Values)
				{
					if (!player.isLocal)
					{
						return player;
					}
				}
			}
			return null;
		}
	}

	/// <summary>
	/// The chat runs under the account's ID, so friends see this player online.
	/// </summary>
	public override void PlayerAccountChanged()
	{
		base.PlayerAccountChanged();

		PlayerAccountProfile profile = GameEngineSingleton<PlayerAccount>.Instance.userProfile;
		PhotonNetwork.player.NickName = profile.userDisplayName;
		if (!string.IsNullOrEmpty(profile.userPlayerAccountID))
		{
			ConnectChat(profile.userPlayerAccountID);
		}
	}

	/// <summary>
	/// Sets the local player's properties from the account and the chosen team and bet.
	/// </summary>
	public void PublishLocalPlayer()
	{
		PlayerAccountProfile profile = GameEngineSingleton<PlayerAccount>.Instance.userProfile;
		GameProfile gameProfile = GameEngineSingleton<GameProfile>.Instance;

		PhotonNetwork.player.NickName = profile.userDisplayName;

		Hashtable properties = new Hashtable();
		properties["PlayFabId"] = profile.userPlayerAccountID;
		properties["Rank"] = profile.rank;
		properties["Bet"] = gameProfile.selectedBet;
		properties["Country"] = profile.userCountryCode;
		properties["Team"] = gameProfile.selectedTeam1 != null ? gameProfile.selectedTeam1.uniqueID : null;
		Sprite picture = profile.userProfilePicture;
		properties["Avatar"] = picture != null ? picture.texture.TextureToString(TextureFormat.RGB24, true, 30000) : null;
		PhotonNetwork.player.SetCustomProperties(properties);
	}

	/// <summary>
	/// Fills in who the player is before the listeners hear of it; for the opponent, its team is
	/// set as the match's second team (its own team when the opponent's is unknown here).
	/// </summary>
	public override void OnNetworkPlayerJoined(NetworkPlayer player)
	{
		if (player == null)
		{
			return;
		}

		GameProfile gameProfile = GameEngineSingleton<GameProfile>.Instance;
		if (player.isLocal)
		{
			PlayerAccountProfile profile = GameEngineSingleton<PlayerAccount>.Instance.userProfile;
			player.playFabId = profile.userPlayerAccountID;
			player.rank = profile.rank;
			player.bet = gameProfile.selectedBet;
			player.location = profile.userCountryCode;
			player.spriteProfilePicture = profile.userProfilePicture;
			player.teamID = gameProfile.selectedTeam1 != null ? gameProfile.selectedTeam1.uniqueID : null;
		}
		else
		{
			Hashtable properties = player.photonPlayer.CustomProperties;
			player.playFabId = GetProperty<string>(properties, "PlayFabId", null);
			player.rank = GetProperty<int>(properties, "Rank", 1);
			player.bet = GetProperty<int>(properties, "Bet", 0);
			player.location = GetProperty<string>(properties, "Country", null);
			player.spriteProfilePicture = GetProperty<string>(properties, "Avatar", null).StringToSprite();
			player.teamID = GetProperty<string>(properties, "Team", null);

			TeamDefinition team = GameEngineSingleton<TeamManager>.Instance.GetTeamByUniqueId(player.teamID);
			gameProfile.selectedTeam2 = team != null ? team : gameProfile.selectedTeam1;
		}

		base.OnNetworkPlayerJoined(player);

		if (CountPlayers() == 2)
		{
			NegotiateMatchProperties();
		}
	}

	static T GetProperty<T>(Hashtable properties, string key, T defaultValue)
	{
		object value;
		if (properties != null && properties.TryGetValue(key, out value) && value is T)
		{
			return (T)value;
		}
		return defaultValue;
	}

	public override void BuildMatchProperties(Dictionary<string, object> properties)
	{
		base.BuildMatchProperties(properties);
		properties["MatchTime"] = Defs.kOnlineMatchTime;
	}

	/// <summary>
	/// Both players start with the match time the master client sent.
	/// </summary>
	public override void OnMatchPropertiesReceived()
	{
		base.OnMatchPropertiesReceived();

		object matchTime;
		if (matchProperties != null && matchProperties.TryGetValue("MatchTime", out matchTime))
		{
			foreach (NetworkPlayer player in players.Values)
			{
				player.timer = System.Convert.ToSingle(matchTime);
			}
		}
	}
}
