// Stand-in for Photon PUN classic: PhotonNetwork, its server settings and the callback pump (no opponent ever arrives; operations are logged).
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using UnityEngine;

/// <summary>Connects, joins lobbies, creates rooms; random joins find nothing. Callbacks go out by name a frame later.</summary>
public static class PhotonNetwork
{
	public static ServerSettings PhotonServerSettings = new ServerSettings();
	public static NetworkingPeer networkingPeer = new NetworkingPeer();
	public static float BackgroundTimeout = 60f;
	public static bool isMessageQueueRunning = true;
	public static List<TypedLobbyInfo> LobbyStatistics = new List<TypedLobbyInfo>();
	public static TypedLobby lobby = new TypedLobby();
	public static PhotonPlayer player = new PhotonPlayer();
	public static Room room => Live ? currentRoom : null;
	public static bool connected => Live && isConnected;
	public static bool connectedAndReady => connected && !busy;
	/// <summary>
	/// This is 1 whenever connected here, where PUN reports the players connected to the whole app.
	/// </summary>
	public static int countOfPlayers => connected ? 1 : 0;
	public static PhotonPlayer[] playerList => room != null ? new[] { player } : new PhotonPlayer[0];

	static Room currentRoom;
	static bool isConnected, connecting, busy;
	static int epoch;
	static List<Action> queue = new List<Action>();
	static PhotonHandler handler;

	/// <summary>
	/// gameVersion is ignored here, whereas PUN sends it so that only clients of the same version
	/// meet.
	/// </summary>
	public static bool ConnectUsingSettings(string gameVersion)
	{
		Start();
		if (connected || connecting) return false;
		connecting = true;
		int e = epoch;
		Later(() =>
		{
			if (e != epoch) return;
			connecting = false;
			isConnected = true;
			// Every hosting option but PhotonCloud gives eu here, BestRegion included, which PUN
			// settles by pinging the regions.
			networkingPeer.CloudRegion = PhotonServerSettings.HostType == ServerSettings.HostingOption.PhotonCloud ? PhotonServerSettings.PreferredRegion : CloudRegionCode.eu;
			SendMonoMessage("OnConnectedToPhoton");
			Later(() => { if (e == epoch) SendMonoMessage("OnConnectedToMaster"); });
		});
		return true;
	}

	public static void Disconnect()
	{
		if (!Live || (!isConnected && !connecting)) return;
		Debug.Log("PhotonNetwork: Disconnect");
		epoch++;
		bool wasInRoom = room != null;
		isConnected = connecting = busy = false;
		currentRoom = null;
		lobby = new TypedLobby();
		networkingPeer.CloudRegion = CloudRegionCode.none;
		Later(() =>
		{
			if (wasInRoom) SendMonoMessage("OnLeftRoom");
			SendMonoMessage("OnDisconnectedFromPhoton");
		});
	}

	public static bool JoinLobby(TypedLobby typedLobby)
	{
		if (!connectedAndReady || room != null) return false;
		Operation(() => { lobby = typedLobby ?? new TypedLobby(); SendMonoMessage("OnJoinedLobby"); });
		return true;
	}

	public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers, MatchmakingMode matchingType, TypedLobby typedLobby, string sqlLobbyFilter, string[] expectedUsers = null)
	{
		if (!connectedAndReady || room != null) return false;
		Debug.Log("PhotonNetwork: JoinRandomRoom " + (typedLobby != null ? typedLobby.Name : "") + " [" + sqlLobbyFilter + "]");
		Operation(() => SendMonoMessage("OnPhotonRandomJoinFailed", (short)ErrorCode.NoRandomMatchFound, "No match found"));
		return true;
	}

	public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		if (!connectedAndReady || room != null) return false;
		// roomName and the room options are not kept: the Room made here has no name, player limit
		// or properties, unlike PUN's.
		Debug.Log("PhotonNetwork: CreateRoom " + (typedLobby != null ? typedLobby.Name : "") + " for " + roomOptions.MaxPlayers);
		Operation(() =>
		{
			currentRoom = new Room();
			player.ID = 1;
			SendMonoMessage("OnCreatedRoom");
			SendMonoMessage("OnJoinedRoom");
		});
		return true;
	}

	public static bool LeaveRoom()
	{
		if (room == null || !connectedAndReady) return false;
		Debug.Log("PhotonNetwork: LeaveRoom");
		int e = epoch;
		Operation(() =>
		{
			currentRoom = null;
			player.ID = -1;
			busy = true;
			SendMonoMessage("OnLeftRoom");
			Later(() => { if (e != epoch) return; busy = false; SendMonoMessage("OnConnectedToMaster"); });
		});
		return true;
	}

	/// <summary>
	/// Does nothing here; PUN removes that player's buffered RPCs from the server.
	/// </summary>
	public static void RemoveRPCs(PhotonPlayer targetPlayer)
	{
	}

	/// <summary>An operation answered by the server on a later frame, dropped if the connection went meanwhile.</summary>
	static void Operation(Action answer)
	{
		int e = epoch;
		busy = true;
		Later(() => { if (e != epoch) return; busy = false; answer(); });
	}

	static bool Live => handler != null;

	/// <summary>Makes the handler object; if the engine destroyed the last one (a reset), the connection went with it.</summary>
	static void Start()
	{
		if (Live) return;
		epoch++;
		isConnected = connecting = busy = false;
		currentRoom = null;
		queue.Clear();
		handler = new GameObject("PhotonMono").AddComponent<PhotonHandler>();
		UnityEngine.Object.DontDestroyOnLoad(handler.gameObject);
	}

	internal static void Later(Action a)
	{
		Start();
		queue.Add(a);
	}

	internal static void Dispatch()
	{
		if (!isMessageQueueRunning || queue.Count == 0) return;
		var now = queue;
		queue = new List<Action>();
		foreach (var a in now) a();
	}

	/// <summary>As PUN: the message by name to every object that carries a MonoBehaviour; one argument alone, several as object[].</summary>
	internal static void SendMonoMessage(string methodName, params object[] args)
	{
		object value = args.Length == 0 ? null : args.Length == 1 ? args[0] : args;
		var seen = new HashSet<GameObject>();
		foreach (var mb in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
			if (mb != null && seen.Add(mb.gameObject)) mb.gameObject.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
	}
}

/// <summary>Services PhotonNetwork's answers once a frame, as PUN's own handler object does.</summary>
public class PhotonHandler : MonoBehaviour
{
	void Update()
	{
		PhotonNetwork.Dispatch();
	}
}

/// <summary>The PhotonServerSettings asset.</summary>
public class ServerSettings
{
	public enum HostingOption { NotSet, PhotonCloud, SelfHosted, OfflineMode, BestRegion }

	public HostingOption HostType = HostingOption.BestRegion;
	public CloudRegionCode PreferredRegion = CloudRegionCode.eu;
	public ConnectionProtocol Protocol = ConnectionProtocol.Udp;
	public string ChatAppID = "standin-chat-app";
}

public class NetworkingPeer
{
	public CloudRegionCode CloudRegion = CloudRegionCode.none;
}

public enum CloudRegionCode { eu = 0, us = 1, asia = 2, jp = 3, none = 4, au = 5, usw = 6, sa = 7, cae = 8, kr = 9, @in = 10 }
