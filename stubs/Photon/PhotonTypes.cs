// Stand-in for Photon PUN classic: players, rooms, lobbies, PhotonView RPCs and the enums and codes the game reads.
using System;
using System.Reflection;
using UnityEngine;

public class PhotonPlayer
{
	public int ID = -1;
	public string NickName = "";
	public bool IsLocal => this == PhotonNetwork.player;
	public bool IsMasterClient => IsLocal && PhotonNetwork.room != null;
	public ExitGames.Client.Photon.Hashtable CustomProperties = new ExitGames.Client.Photon.Hashtable();

	/// <summary>
	/// Only the local copy changes here, null values included; PUN syncs the change, removes keys
	/// set to null and calls OnPhotonPlayerPropertiesChanged.
	/// </summary>
	public void SetCustomProperties(ExitGames.Client.Photon.Hashtable properties)
	{
		foreach (var e in properties)
		{
			CustomProperties[e.Key] = e.Value;
		}
	}
}

/// <summary>
/// Empty here; PUN's Room carries its name, player counts and custom properties.
/// </summary>
public class Room
{
	internal Room()
	{
	}
}

public class RoomOptions
{
	public byte MaxPlayers;
	public ExitGames.Client.Photon.Hashtable CustomRoomProperties;
	public string[] CustomRoomPropertiesForLobby;
}

/// <summary>The game's modified PUN networking peer; only the type of a field.</summary>
public class NetworkingPeerModifiedByZendator
{
}

public class TypedLobby
{
	public string Name = "";
	public LobbyType Type;
}

public class TypedLobbyInfo : TypedLobby
{
	public int PlayerCount;
}

public enum LobbyType : byte { Default = 0, SqlLobby = 2, AsyncRandomLobby = 3 }

public enum MatchmakingMode : byte { FillRoom = 0, SerialMatching = 1, RandomMatching = 2 }

public enum DisconnectCause { DisconnectByServerUserLimit, ExceptionOnConnect, DisconnectByServerTimeout, DisconnectByServerLogic, Exception, InvalidAuthentication, MaxCcuReached, InvalidRegion, SecurityExceptionOnConnect, DisconnectByClientTimeout, InternalReceiveException, AuthenticationTicketExpired }

public class ErrorCode
{
	public const int NoRandomMatchFound = 32760;
}

public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered, AllViaServer, AllBufferedViaServer }

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute
{
}

public struct PhotonMessageInfo
{
	public readonly PhotonPlayer sender;

	internal PhotonMessageInfo(PhotonPlayer sender)
	{
		this.sender = sender;
	}
}

/// <summary>RPCs reach only this client (no one else is ever in the room); "ViaServer" ones a frame later.</summary>
public class PhotonView : MonoBehaviour
{
	public int viewID;

	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		if (PhotonNetwork.room == null)
		{
			Debug.LogError("PhotonView.RPC " + methodName + " not sent: not in a room.");
			return;
		}
		if (target == PhotonTargets.Others || target == PhotonTargets.OthersBuffered) return;
		if (target == PhotonTargets.AllViaServer || target == PhotonTargets.AllBufferedViaServer) PhotonNetwork.Later(() => Execute(methodName, parameters));
		else Execute(methodName, parameters);
	}

	void Execute(string methodName, object[] parameters)
	{
		if (this == null) return;
		foreach (var mb in GetComponents<MonoBehaviour>())
		{
			var m = mb.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m == null || m.GetCustomAttribute<PunRPC>() == null) continue;
			var args = parameters;
			if (m.GetParameters().Length == parameters.Length + 1)
			{
				args = new object[parameters.Length + 1];
				parameters.CopyTo(args, 0);
				args[parameters.Length] = new PhotonMessageInfo(PhotonNetwork.player);
			}
			m.Invoke(mb, args);
		}
	}
}
