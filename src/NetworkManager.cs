using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Rewired;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.Chat;
using System;

[Prefab("GameEngineNetworkManager")]
public abstract class GameEngineNetworkManager<T> : GameEngineSingleton<T>, ExitGames.Client.Photon.Chat.IChatClientListener where T : GameEngineSingleton<T>
{
    /// <summary>
    /// Receivers of all network, chat and challenge events; duplicates are not filtered, so a
    /// listener added twice gets each event twice.
    /// </summary>
    [SerializeField]
    protected List<INetworkManagerListener> listeners;

    /// <summary>
    /// none selects BestRegion in Connect; any other code pins the Photon cloud to that region.
    /// </summary>
    public CloudRegionCode connectRegionCode = CloudRegionCode.none;
    /// <summary>
    /// Keys are Photon player IDs (int) and values are NetworkPlayer; rebuilt on OnJoinedRoom and
    /// Reset, and entries stay when a player disconnects.
    /// </summary>
    public System.Collections.Hashtable players;
    public NetworkPlayer localPlayer;
    public PhotonView photonView;
    /// <summary>
    /// Null until ConnectChat creates it; Update, CheckConnection, AddChatFriend and
    /// SetChatOnlineStatus all check it, but SendPrivateMessage does not.
    /// </summary>
    private ChatClient chatClient;
    public List<GameEngineChatFriend> chatFriends;
    public List<GameEngineChallengeRequest> challengeRequests;
    /// <summary>
    /// Status and message are remembered so OnConnected can reapply them after every chat
    /// (re)connect, even if they were set before a client existed.
    /// </summary>
    private int chatOnlineStatus = ChatUserStatus.Online;
    private string chatOnlineMessage = "Online";

    public ConnectionProtocol connectProtocol;

    /// <summary>
    /// User ID of the last ConnectChat; while non-null it enables the automatic reconnects in
    /// CheckConnection and OnDisconnected.
    /// </summary>
    private string lastChatUser = null;
    
    /// <summary>
    /// Consecutive chat reconnects made by OnDisconnected; OnConnected sets it back to 0.
    /// </summary>
    private int reconnectTries = 0;

    public DisconnectCause lastDisconnectCause;

    NetworkingPeerModifiedByZendator dummy;

    /// <summary>
    /// Last dictionary accepted through OnNegotiateMatchProperties.
    /// </summary>
    public Dictionary<string, object> matchProperties;

    protected GameEngineNetworkManager()
    {
    }

    /// <summary>
    /// Creates the collections before any Photon callback can use them and gives the PhotonView a
    /// fixed view ID, so every client running this code addresses the same view in SendRPC and
    /// OnRPC.
    /// </summary>
    public virtual void Awake()
    {
        chatFriends = new List<GameEngineChatFriend>();
        players = new System.Collections.Hashtable();
        listeners = new List<INetworkManagerListener>();
        photonView = GetComponent<PhotonView>();
        challengeRequests = new List<GameEngineChallengeRequest>();
        photonView.viewID = 999;
        // Runs CheckConnection immediately and then every 5 seconds.
        InvokeRepeating("CheckConnection", 0, 5);
    }

    public void SetBackgroundTimeOut(float time)
    {
        PhotonNetwork.BackgroundTimeout = time;
    }

    private void LogListeners()
    {
    }
    public virtual void AddListener(INetworkManagerListener listener)
    {
        listeners.Add(listener);
        LogListeners();
    }

    public virtual void RemoveListener(INetworkManagerListener listener)
    {
        if (listeners.Contains(listener))
        {
            listeners.Remove(listener);
        }
        LogListeners();
    }

    /// <summary>
    /// An index at or past Count yields null with indexOk false instead of throwing.
    /// </summary>
    public INetworkManagerListener GetListener(int index, out bool indexOk)
    {
        if(index >= listeners.Count)
        {
            indexOk = false;
            return null;
        }

        indexOk = true;
        return listeners[index];
    }

    public virtual void PlayerAccountChanged()
    {
      
    }
            
    /// <summary>
    /// Gates Connect and ConnectChat, so builds without Photon never start either connection.
    /// </summary>
    public virtual bool IsSupported()
    {
        return GameEngine.buildConfiguration.usesPhoton;
    }

    /// <summary>
    /// Writes host type, region and protocol into the shared Photon server settings before
    /// connecting, so they must be set on this object first.
    /// </summary>
    public virtual void Connect()
    {
        if(!IsSupported())
            return;

		// Example: eu gives PhotonCloud with PreferredRegion eu; none gives BestRegion and leaves
		// PreferredRegion as it was.
		switch(connectRegionCode)
		{
			case CloudRegionCode.none:
				PhotonNetwork.PhotonServerSettings.HostType = ServerSettings.HostingOption.BestRegion;
				break;
			default:
				PhotonNetwork.PhotonServerSettings.HostType = ServerSettings.HostingOption.PhotonCloud;
                PhotonNetwork.PhotonServerSettings.PreferredRegion = connectRegionCode;
				break;
        }

        PhotonNetwork.PhotonServerSettings.Protocol = connectProtocol;

		PhotonNetwork.ConnectUsingSettings(GameEngine.buildConfiguration.gameVersionMultiplayerBase);
	}

    /// <summary>
    /// Drops any existing client and clears chatFriends; the friends are added again by
    /// UpdateChatFriends once OnConnected fires.
    /// </summary>
    public virtual void ConnectChat(string userID)
    {
        if(!IsSupported())
            return;

        if(chatClient != null)
        {
            chatClient.Disconnect();
            chatClient = null;
        }

        // Passing this as listener routes the chat callbacks to the methods in the Chat region.
        chatClient = new ChatClient(this, ConnectionProtocol.Udp);
        chatFriends = new List<GameEngineChatFriend>();

        lastChatUser = userID;
        chatClient.Connect(PhotonNetwork.PhotonServerSettings.ChatAppID, "1.0", new AuthenticationValues(userID));
    }

    /// <summary>
    /// Does nothing before the first ConnectChat (no client, no remembered user) or when no chat
    /// app ID is configured.
    /// </summary>
    public virtual void CheckConnection()
    {
        if(chatClient != null && chatClient.State == ChatState.Disconnected && !string.IsNullOrEmpty(PhotonNetwork.PhotonServerSettings.ChatAppID) && lastChatUser != null)
        {
            ConnectChat(lastChatUser);
        }
    }

    /// <summary>
    /// Returns null when chat is not connected; for a known ID it returns the existing entry
    /// without calling AddFriends again, so repeated calls add one entry.
    /// </summary>
    public virtual GameEngineChatFriend AddChatFriend(string userID)
    {
        if (chatClient == null)
            return null;

        var friend = GetChatFriend(userID);
        if (friend != null)
        {
            return friend;
        }

        friend = new GameEngineChatFriend();
        friend.userID = userID;
        chatFriends.Add(friend);

        chatClient.AddFriends(new string[]{userID});

        return friend;
    }

    /// <summary>
    /// Linear search by user ID; null when absent.
    /// </summary>
    public virtual GameEngineChatFriend GetChatFriend(string userID)
    {
        foreach (var item in chatFriends)
        {
            if(item.userID == userID)
            {
                return item;
            }
        }
    
        return null;
    }

    public virtual void Disconnect()
    {
        PhotonNetwork.Disconnect();
    }

    public virtual void OnDisconnectedFromPhoton()
    {
        // Copying first keeps a listener that calls AddListener or RemoveListener during its
        // callback from changing the list being enumerated, which would throw.
        var copyListeners = new List<INetworkManagerListener>(listeners);

        foreach (var item in copyListeners)
        {
            item.OnNetworkDisconnected();
        }
    }

    public virtual void OnConnectedToPhoton()
    {
        var copyListeners = new List<INetworkManagerListener>(listeners);

        foreach (var item in copyListeners)
        {
            item.OnNetworkConnected();
        }
    }
    
    public virtual void OnConnectedToMaster()
    {
        var copyListeners = new List<INetworkManagerListener>(listeners);

        foreach (var item in copyListeners)
        {
            item.OnNetworkConnectedMaster();
        }
    }

    public virtual void OnFailedToConnectToPhoton(DisconnectCause cause)
    {
        // Stored before notifying so listeners can read lastDisconnectCause in their callback.
        lastDisconnectCause = cause;
        
        var copyListeners = new List<INetworkManagerListener>(listeners);

        foreach (var item in copyListeners)
        {
            item.OnNetworkConnectFailed(cause);
        }
    }
    
    public virtual void OnConnectionFail(DisconnectCause cause)
    {
        // Only records the cause; no listener is notified here.
        lastDisconnectCause = cause;
    }

     public virtual bool IsConnected()
     {
        return PhotonNetwork.connected;
     }

     public virtual bool IsConnectedAndReady()
     {
        return PhotonNetwork.connectedAndReady;
     }

     /// <summary>
     /// The lobby name given here is what OnJoinedLobby later reports, read back from
     /// PhotonNetwork.lobby.
     /// </summary>
     public virtual void JoinLobby(string lobbyName, LobbyType lobbyType = LobbyType.Default)
     {
        TypedLobby typedLobby = new TypedLobby();
        typedLobby.Name = lobbyName;
        typedLobby.Type = lobbyType;

        PhotonNetwork.JoinLobby(typedLobby);
     }

    public virtual void OnJoinedLobby()
    {
        Debug.LogError("JoinLobby");
        var copyListeners = new List<INetworkManagerListener>(listeners);

        foreach (var item in copyListeners)
        {
            item.OnNetworkLobbyJoined(PhotonNetwork.lobby.Name);
        }
    }

    public virtual void OnLobbyStatisticsUpdate() 
    {
        var copyListeners = new List<INetworkManagerListener>(listeners);

        foreach (var item in copyListeners)
        {
            item.OnNetworkLobbyStatisticsUpdated();
        }
   }

    /// <summary>
    /// Returns the PlayerCount of the first statistics entry whose name matches, and -1 when there
    /// are no statistics or no match, e.g. entries "A"(3) and "B"(7) with lobbyName "B" give 7, "C"
    /// gives -1.
    /// </summary>
    public virtual int GetPlayerCountInLobby(string lobbyName)
    {
        if(PhotonNetwork.LobbyStatistics != null)
        {
            foreach (var item in PhotonNetwork.LobbyStatistics)
            {
                if(item.Name == lobbyName)
                {
                    return item.PlayerCount;
                }
            }
        }

        return -1;
   }

    public virtual void OnLeftRoom()
    {
        var copyListeners = new List<INetworkManagerListener>(listeners);

        foreach (var item in copyListeners)
        {
            item.OnLeftRoom();
        }
    }

    /// <summary>
    /// Leaving is only requested while in a room.
    /// </summary>
    public virtual void LeaveRoom()
    {
        if(PhotonNetwork.room != null)
        {
            PhotonNetwork.LeaveRoom();
        }
    }

    public virtual void JoinRandomRoom(ExitGames.Client.Photon.Hashtable expectedCustomRoomProperties = null, byte expectedMaxPlayers = 0, MatchmakingMode matchingType = MatchmakingMode.FillRoom, TypedLobby typedLobby = null, string sqlLobbyFilter = null, string[] expectedUsers = null)
    {
        PhotonNetwork.JoinRandomRoom(expectedCustomRoomProperties, expectedMaxPlayers, matchingType, typedLobby, sqlLobbyFilter, expectedUsers);
    }

    public virtual void OnPhotonRandomJoinFailed(object[] codeAndMsg)
    {
        // The error code is read from the first element through its string form; a non-numeric
        // value throws FormatException.
        int error = int.Parse(codeAndMsg[0].ToString());
        var copyListeners = new List<INetworkManagerListener>(listeners);

        foreach (var item in copyListeners)
        {
            item.OnNetworkRoomJoinRandomFailed(error);
        }
    }

    public virtual void OnPhotonJoinRoomFailed(object[] codeAndMsg)
    {
        int error = int.Parse(codeAndMsg[0].ToString());
        var copyListeners = new List<INetworkManagerListener>(listeners);

        foreach (var item in copyListeners)
        {
            item.OnNetworkRoomJoinFailed(error);
        }
    }

    public void OnPhotonCreateRoomFailed()
    {
        
    }

    public virtual void CreateRoom(string roomName, int maxPlayers, TypedLobby typedLobby = null, RoomOptions roomOptions = null)
    {
        // A caller's RoomOptions are used as they are, except MaxPlayers, which is always
        // overwritten.
        if(roomOptions == null)
        {
            roomOptions = new RoomOptions();
        }

        // The byte cast wraps large values, e.g. 300 becomes 44.
        roomOptions.MaxPlayers = (byte) maxPlayers;
        PhotonNetwork.CreateRoom(roomName, roomOptions, typedLobby);
    }

    /// <summary>
    /// Rebuilds the player table from Photon's list, tells listeners the room was joined, then
    /// reports the local player and after it every remote player, so OnNetworkRoomJoined always
    /// precedes any OnNetworkPlayerJoined from this method.
    /// </summary>
    public virtual void OnJoinedRoom()
    {
        players = new System.Collections.Hashtable();

        foreach (var item in PhotonNetwork.playerList)
        {
            AddPlayer(item);
        }

        var copyListeners = new List<INetworkManagerListener>(listeners);
        foreach (var item in copyListeners)
        {
            item.OnNetworkRoomJoined();
        }

        OnNetworkPlayerJoined(localPlayer);
        // Hashtable order is unspecified, so remote players are reported in no set order.
        foreach (NetworkPlayer item in players.Values) 
        {
            if(!item.isLocal)
            {
                OnNetworkPlayerJoined(item);
            }
        }
    }

    public virtual void OnPhotonPlayerConnected(PhotonPlayer photonPlayer)
    {
        // AddPlayer returns null when the ID is already tracked, e.g. a player rejoining; the
        // existing entry is then reused with the fresh PhotonPlayer and marked Connected again.
        NetworkPlayer player = AddPlayer(photonPlayer);
        if(player == null)
        {
            player = GetPlayer(photonPlayer.ID);
            player.photonPlayer = photonPlayer;
        }

        OnNetworkPlayerJoined(player);
    }

    public virtual void OnNetworkPlayerJoined(NetworkPlayer player)
    {
        // State is set before listeners run so they see the player as Connected.
        player.connectionState = GameEngineNetworkPlayer.ConnectionState.Connected;

        var copyListeners = new List<INetworkManagerListener>(listeners);

        foreach (var item in copyListeners)
        {
            item.OnNetworkPlayerJoined(player);
        }
    }

    public virtual void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
    {
        // Untracked IDs are only logged, and no listener hears of them.
        NetworkPlayer player = GetPlayer(otherPlayer.ID);
        if(player != null)
        {
            OnNetworkPlayerDisconnected(player);
        }
        else
        {
            Debug.LogError("GameEngineNetworkManager::OnPhotonPlayerDisconnected, player " + otherPlayer.NickName +" disconnected but is not in playerlist!");
        }
    }

    public virtual void OnNetworkPlayerDisconnected(NetworkPlayer discPlayer)
    {
        // The stored entry is marked Disconnected but stays in players, while listeners receive
        // the instance that was passed in.
        NetworkPlayer player = GetPlayer(discPlayer.id);
        player.connectionState = GameEngineNetworkPlayer.ConnectionState.Disconnected;

        var copyListeners = new List<INetworkManagerListener>(listeners);

        foreach (var item in copyListeners)
        {
            item.OnNetworkPlayerDisconnected(discPlayer);
        }
    }

    public virtual NetworkPlayer GetPlayer(int id)
    {
        // The as cast gives null for a value of another type.
        if(players.ContainsKey(id))
        {
            return players[id] as NetworkPlayer;
        }

        return null;
    }

    /// <summary>
    /// Copies ID, nickname and local flag from the Photon player and records the local one in
    /// localPlayer; a duplicate ID is logged and leaves the existing entry untouched.
    /// </summary>
    NetworkPlayer AddPlayer(PhotonPlayer photonPlayer)
    {
        NetworkPlayer player = GetPlayer(photonPlayer.ID);
        if(player != null)
        {
            Debug.LogError("GameEngineNetworkManager: Player with ID " + photonPlayer.ID + " already added");
            return null;
        }

        player = new NetworkPlayer();
        player.id = photonPlayer.ID;
        player.photonPlayer = photonPlayer;
        player.name = photonPlayer.NickName;
        player.isLocal = photonPlayer.IsLocal;

        if(player.isLocal)
        {
            localPlayer = player;
        }

        players.Add(player.id, player);

        return player;
    }

    /// <summary>
    /// Counts every tracked entry, including players marked Disconnected, since the disconnect
    /// handlers only change state.
    /// </summary>
    public virtual int CountPlayers()
    {
        return players.Keys.Count;
    }


    public virtual void Reset()
    {
        players = new System.Collections.Hashtable();
        localPlayer = null;
    }

    public virtual void PauseMessageQueue()
    {
        // While false, Photon holds incoming messages and RPCs instead of dispatching them;
        // ResumeMessageQueue releases them.
        PhotonNetwork.isMessageQueueRunning = false;
    }

    public virtual void ResumeMessageQueue()
    {
        PhotonNetwork.isMessageQueueRunning = true;
    }

    /// <summary>
    /// Maps the current cloud region to a display name; any unlisted code, none included, gives
    /// "Unknown".
    /// </summary>
    public virtual string GetConnectedRegion()
    {
        switch (PhotonNetwork.networkingPeer.CloudRegion)
        {
			case CloudRegionCode.eu:
				return "Europe";
			case CloudRegionCode.us:
				return "US East";
			case CloudRegionCode.asia:
				return "Asia";
            case CloudRegionCode.jp:
				return "Japan";
			case CloudRegionCode.au:
				return "Australia";
			case CloudRegionCode.usw:
				return "US West";
            case CloudRegionCode.sa:
				return "South America";
            case CloudRegionCode.cae:
				return "Canada";
            case CloudRegionCode.kr:
				return "South Korea";
            case CloudRegionCode.@in:
				return "India";
            default:
                return "Unknown";
        }
	}

    #region Chat

    public virtual void DebugReturn(DebugLevel level, string message){
   }

    /// <summary>
    /// Example: tries 0 to 4 each reconnect and count up to 5; at 5 it logs once and moves to 6,
    /// after which further disconnects do nothing until OnConnected resets the count.
    /// </summary>
    public virtual void OnDisconnected() {
        if(lastChatUser != null && reconnectTries < 5)
        {
            reconnectTries++;
            ConnectChat(lastChatUser);
        }
        else if(lastChatUser != null && reconnectTries == 5)
        {
            reconnectTries++;
            Debug.LogError("GameEngineNetworkManager: chat disconnected, giving up...");
        }
    }
    
    /// <summary>
    /// After notifying listeners, reapplies the stored online status, requests the friends list
    /// again and clears the reconnect count.
    /// </summary>
    public virtual void OnConnected() {
        var copyListeners = new List<INetworkManagerListener>(listeners);

        foreach (var item in copyListeners)
        {
            item.OnChatConnected();
        }

        SetChatOnlineStatus(chatOnlineStatus, chatOnlineMessage);
        UpdateChatFriends();
        reconnectTries = 0;
    }
    
    /// <summary>
    /// Skips the request when PlayerAccount reports an invalid state; on success every friend's
    /// player ID becomes a chat friend, and failure is ignored.
    /// </summary>
    public virtual void UpdateChatFriends() 
    {
        if (GameEngineSingleton<PlayerAccount>.Instance.ErrorOnInvalidState())
            return;

        Action<GameEnginePlayerAccountFriendsListResults> s = delegate(GameEnginePlayerAccountFriendsListResults result)
        {
            foreach (var item in result.entries)
            {
                AddChatFriend(item.playerID);
            }
        };

        Action<GameEnginePlayerAccountError> f = delegate(GameEnginePlayerAccountError error)
        {

        };

        GameEngineSingleton<PlayerAccount>.Instance.GetFriendsList(s, f);
    }
    
    public virtual void SetChatOnlineStatus(int status, string statusMessage) 
    {
        // Stored even without a client so OnConnected can apply it later.
        chatOnlineStatus = status;
        chatOnlineMessage = statusMessage;
        if(chatClient != null) {
            chatClient.SetOnlineStatus(status, (object)statusMessage);
        }
    }
    
    public virtual void OnChatStateChange(ChatState state) {
    }

    public virtual void OnGetMessages(string channelName, string[] senders, object[] messages)
    {
        var copyListeners = new List<INetworkManagerListener>(listeners);

        foreach (var item in copyListeners)
        {
            item.OnChatGetMessages(channelName, senders, messages);
        }
    }

    /// <summary>
    /// Challenge messages are processed before listeners run, and every private message, challenge
    /// or not, still reaches OnChatPrivateMessage.
    /// </summary>
    public virtual void OnPrivateMessage(string sender, object message, string channelName) {
        GameEngineChatMessage chatMessage = GameEngineChatMessage.GameEngineChatMessageFromReceivedData(sender, message, channelName);

        OnReceivedChallengeMessage(chatMessage);

        var copyListeners = new List<INetworkManagerListener>(listeners);

        foreach (var item in copyListeners)
        {
            item.OnChatPrivateMessage(chatMessage);
        }
    }
    
    public virtual void OnSubscribed(string[] channels, bool[] results) {
    }
    
    public virtual void OnUnsubscribed(string[] channels) {
    }
    
    public virtual void OnStatusUpdate(string user, int status, bool gotMessage, object message) {
        GameEngineChatFriend friend = null;
        // Without a break the last entry with a matching ID wins; an unknown user is then added
        // through AddChatFriend.
        foreach (var item in chatFriends)
        {
            if(item.userID == user)
            {
                friend = item;
            }
        }

        if(friend == null)
        {
            friend = AddChatFriend(user);
        }

        friend.onlineStatus = status;

        var copyListeners = new List<INetworkManagerListener>(listeners);

        foreach (var item in copyListeners)
        {
            item.OnChatOnlineStatusChanged(friend);
        }
    }
    #endregion

    /// <summary>
    /// The chat client only sends, receives and raises callbacks while Service is called, so this
    /// has to run every frame.
    /// </summary>
    public virtual void Update() {
        if (chatClient != null)
        {
            chatClient.Service();
        }
    }

	/// <summary>
	/// Every RPC goes through the one OnRPC method, with message naming the event and param
	/// carrying its data.
	/// </summary>
	public void SendRPC(string message, object param, PhotonTargets targets)
	{
		photonView.RPC("OnRPC", targets, message, param);
	}

	[PunRPC]
    public void OnRPC(string message, object param, PhotonMessageInfo info)
    {
        // Match properties from anyone but the master client are dropped before the listeners are
        // notified; accepted ones are applied and then also reach OnNetworkRPC like any other
        // message.
        if (message == "OnNegotiateMatchProperties")
        {
            if (info.sender == null || !info.sender.IsMasterClient)
            {
                return;
            }

            OnNegotiateMatchProperties((Dictionary<string, object>)param);
        }

        var copyListeners = new List<INetworkManagerListener>(listeners);

        foreach (var item in copyListeners)
        {
            item.OnNetworkRPC(message, param);
        }
    }
    
    /// <summary>
    /// No-op for a null player or one without a PhotonPlayer.
    /// </summary>
    public void RemoveRPCs(NetworkPlayer player)
    {
        if(player != null && player.photonPlayer != null)
        {
            PhotonNetwork.RemoveRPCs(player.photonPlayer);
        }
    }

    /// <summary>
    /// Hook for subclasses to fill the dictionary that NegotiateMatchProperties sends; the base
    /// adds nothing.
    /// </summary>
    public virtual void BuildMatchProperties(Dictionary<string, object> properties)
    {
	}

    /// <summary>
    /// Only the master client sends; AllViaServer delivers to the sender too, so the master stores
    /// its own properties through OnRPC the same way as every other client.
    /// </summary>
    public virtual void NegotiateMatchProperties()
    {
        if (localPlayer != null && localPlayer.photonPlayer.IsMasterClient)
        {
            Dictionary<string, object> properties = new Dictionary<string, object>();
            this.BuildMatchProperties(properties);

            SendRPC("OnNegotiateMatchProperties", properties, PhotonTargets.AllViaServer);
        }
    }
    
    public virtual void OnMatchPropertiesReceived()
    {
    }
            
    /// <summary>
    /// The dictionary is stored before the subclass hook and the listeners run, so both can read
    /// matchProperties.
    /// </summary>
    public void OnNegotiateMatchProperties(Dictionary<string, object> properties)
    {
        matchProperties = properties;
        OnMatchPropertiesReceived();

        var copyListeners = new List<INetworkManagerListener>(listeners);

        foreach (var item in copyListeners)
        {
            item.OnMatchPropertiesReceived();
        }
    }

    public void SendChallengeRequestInvitationPush(string playerID)
    {
        GameEngineSingleton<GameEnginePushNotification>.Instance.SendPushNotification(playerID, System.String.Empty+GameEngineSingleton<PlayerAccount>.Instance.userProfile.userDisplayName + " wants to challenge you!");
    }

    /// <summary>
    /// Sends to the challenged player with the request data, which holds its UID, under
    /// ChallengeData, plus the sender's profile image; it goes through the NetworkManager
    /// singleton, not necessarily this instance.
    /// </summary>
    public void SendChallengeRequest(GameEngineChallengeRequest challengeRequest)
    {
        var msg = new GameEngineChatMessage(challengeRequest.playerID, "ChallengeRequest", new Dictionary<string, object>()
        {
            {"ChallengeData", challengeRequest.data}
        }, true);

        GameEngineSingleton<NetworkManager>.Instance.SendPrivateMessage(msg);
    }

    /// <summary>
    /// Messages from the local account are ignored, and only one pending request per sender is
    /// kept, so later requests from that sender are dropped while one is queued.
    /// </summary>
    public void AddIncomingChallengeRequest(GameEngineChatMessage chatMessage)
    {
        if(chatMessage.senderPlayerID == GameEngineSingleton<PlayerAccount>.Instance.userProfile.userPlayerAccountID)
        {
            return;
        }

        // check for duplicates
        foreach (var item in challengeRequests)
        {
            if(item.playerID == chatMessage.senderPlayerID)
            {
                return;
            }
        }

        var cr = new GameEngineChallengeRequest(chatMessage);
        challengeRequests.Add(cr);
        
        var copyListeners = new List<INetworkManagerListener>(listeners);

        foreach (var item in copyListeners)
        {
            item.OnChallengeRequestReceived(cr);
        }
    }

    /// <summary>
    /// Matches the queued request by the UID in the payload; listeners are told of the abort even
    /// when no queued request matched.
    /// </summary>
    public void RemoveIncomingChallengeRequest(GameEngineChatMessage chatMessage)
    {
        if(chatMessage.senderPlayerID == GameEngineSingleton<PlayerAccount>.Instance.userProfile.userPlayerAccountID)
        {
            return;
        }

        var cr = new GameEngineChallengeRequest(chatMessage);

        foreach (var item in challengeRequests)
        {
            if (item.uid == cr.uid)
            {

                challengeRequests.Remove(item);
                break;
            }
        }

        var copyListeners = new List<INetworkManagerListener>(listeners);

        foreach (var item in copyListeners)
        {
            item.OnChallengeRequestAborted(cr);
        }
    }

    public virtual void OnReceivedChallengeMessage(GameEngineChatMessage chatMessage)
    {
        if(chatMessage.message == "ChallengeRequest")
        {
            AddIncomingChallengeRequest(chatMessage);
        }

         // The IgnoreReason key has to be present in the sent data, which
         // SendIgnoreChallengeRequest ensures.
         if(chatMessage.message == "ChallengeIgnore" && chatMessage.senderPlayerID != GameEngineSingleton<PlayerAccount>.Instance.userProfile.userPlayerAccountID)
        {
            var cr = new GameEngineChallengeRequest(chatMessage);
            var copyListeners = new List<INetworkManagerListener>(listeners);
            foreach (var item in copyListeners)
            {
                item.OnChallengeRequestRejected(cr, cr.data["IgnoreReason"].ToString());
            }
        }

        if(chatMessage.message == "ChallengeAbort")
        {
            RemoveIncomingChallengeRequest(chatMessage);
        }
    }

    /// <summary>
    /// Sets or overwrites IgnoreReason in the caller's request data before sending it.
    /// </summary>
    public void SendIgnoreChallengeRequest(GameEngineChallengeRequest challengeRequest, string reason)
    {
        if(challengeRequest.data.ContainsKey("IgnoreReason"))
        {
            challengeRequest.data["IgnoreReason"] = reason;
        }
        else
        {
            challengeRequest.data.Add("IgnoreReason", reason);
        }

        var msg = new GameEngineChatMessage(challengeRequest.playerID, "ChallengeIgnore", new Dictionary<string, object>()
        {
            {"ChallengeData", challengeRequest.data}
        }, true);

        GameEngineSingleton<NetworkManager>.Instance.SendPrivateMessage(msg);
    }

    public void SendAbortChallengeRequest(GameEngineChallengeRequest challengeRequest)
    {
        var msg = new GameEngineChatMessage(challengeRequest.playerID, "ChallengeAbort", new Dictionary<string, object>()
        {
            {"ChallengeData", challengeRequest.data}
        }, true);

        GameEngineSingleton<NetworkManager>.Instance.SendPrivateMessage(msg);
    }

    /// <summary>
    /// Hands out the oldest pending request and removes it from the queue; null when none is
    /// pending.
    /// </summary>
    public GameEngineChallengeRequest GetChallengeRequest()
    {
        if(challengeRequests.Count == 0)
        {
            return null;
        }

        var request = challengeRequests[0];
        challengeRequests.Remove(request);
        return request;
    }

    /// <summary>
    /// Sends the whole dictionary to receiverPlayerID; it needs chatClient to have been created by
    /// ConnectChat.
    /// </summary>
    public virtual void SendPrivateMessage(GameEngineChatMessage chatMessage)
    {
        chatClient.SendPrivateMessage(chatMessage.receiverPlayerID, chatMessage.dictionary);
    }
}

/// <summary>
/// Outgoing requests get a fresh GUID as UID; incoming ones take sender fields and data from a chat
/// message, and the UID is what ties an abort to its queued request.
/// </summary>
public class GameEngineChallengeRequest
{
    public string playerName;
    public string playerID;
    public Sprite playerProfileImage;

    public string uid;
    public bool sendRequest;
    public Dictionary<string, object> data;

	public GameEngineChallengeRequest(string playerID, string playerName, Sprite playerProfileImage)
	{
        this.playerName = playerName;
        this.playerID = playerID;
        this.playerProfileImage = playerProfileImage;
        this.uid = System.Guid.NewGuid().ToString();
        // The UID is put into data because only data is sent, letting the receiver recover it.
        this.data = new Dictionary<string, object>()
        {
            {"UID", uid}
        };
	}
	
	public GameEngineChallengeRequest(GameEngineChatMessage chatMessage)
	{
        playerName = chatMessage.senderPlayerName;
        playerID = chatMessage.senderPlayerID;
        playerProfileImage = chatMessage.senderPlayerImage;
        // The payload must be a dictionary with a ChallengeData key; a missing UID entry leaves
        // uid null.
        data = ((Dictionary<string, object>) chatMessage.payload)["ChallengeData"] as Dictionary<string, object>;
        object uidValue;
        data.TryGetValue("UID", out uidValue);
        uid = uidValue as string;
	}
}

public class GameEngineChatMessage
{
    /// <summary>
    /// This dictionary is both the sent payload and the backing store, and each property reads one
    /// key, throwing KeyNotFoundException when it is missing.
    /// </summary>
    public Dictionary<string, object> dictionary;

    public GameEngineChatMessage()
    {
        dictionary = new Dictionary<string, object>();
    }

    public GameEngineChatMessage(string userID, string message, object payload = null, bool sendProfileImage = false)
    {
        dictionary = new Dictionary<string, object>();
        // Sender ID and name come from the current PlayerAccount profile when the message is
        // built.
        dictionary.Add("SenderPlayerID", GameEngineSingleton<PlayerAccount>.Instance.userProfile.userPlayerAccountID);
        dictionary.Add("SenderPlayerName", GameEngineSingleton<PlayerAccount>.Instance.userProfile.userDisplayName);
        dictionary.Add("Message", message);
        dictionary.Add("Payload", payload);
        dictionary.Add("ReceiverPlayerID", userID);
        // The image is added only on request; every challenge message here asks for it, which
        // GameEngineChallengeRequest(chatMessage) needs since it reads senderPlayerImage.
        if(sendProfileImage) {
            dictionary.Add("SenderPlayerImage", GameEngineSingleton<PlayerAccount>.Instance.userProfile.userProfilePicture.texture.TextureToString(TextureFormat.RGB24, true, 30000));
        }
    }

    public static GameEngineChatMessage GameEngineChatMessageFromReceivedData(string sender, object message, string channelName)
    {
        GameEngineChatMessage chatMessage = new GameEngineChatMessage();
        // The received dictionary is used directly, not copied; Add throws if it already has a
        // ChannelName key.
        chatMessage.dictionary = ((Dictionary<string, object>)message);
        chatMessage.dictionary.Add("ChannelName", channelName);
        return chatMessage;
    }

    public string receiverPlayerID {
        get {
            return dictionary["ReceiverPlayerID"].ToString();
        }
    }

    public string senderPlayerID {
        get {
            return dictionary["SenderPlayerID"].ToString();
        }
    }

    public string senderPlayerName {
        get {
            return dictionary["SenderPlayerName"].ToString();
        }
    }

    public Sprite senderPlayerImage {
        get {
            return ((string)dictionary["SenderPlayerImage"]).StringToSprite();
        }
    }

    public string message {
        get {
            return dictionary["Message"].ToString();
        }
    }

    public object payload {
        get {
            return dictionary["Payload"];
        }
    }
}

/// <summary>
/// One tracked room player, keyed by id in the manager's players table.
/// </summary>
public class GameEngineNetworkPlayer
{
    public int id;
    public PhotonPlayer photonPlayer;
    public string playFabId;
    public string name;
    public bool isLocal;
    /// <summary>
    /// Set to Connected when the manager reports a join and to Disconnected on a disconnect; the
    /// entry itself is kept.
    /// </summary>
    public ConnectionState connectionState;

    public enum ConnectionState
    {
        Connected,
        Disconnected
    }

	public GameEngineNetworkPlayer()
	{
	}
}
