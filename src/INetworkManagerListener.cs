/// <summary>
/// Receives the network manager's events: the connection, lobby and room, the players in the
/// room, the chat, the match's RPCs and properties, and challenge requests between friends.
/// </summary>
public interface INetworkManagerListener
{
	void OnNetworkConnected();
	void OnNetworkConnectedMaster();
	void OnNetworkDisconnected();
	void OnNetworkConnectFailed(DisconnectCause cause);
	void OnNetworkLobbyJoined(string name);
	void OnNetworkLobbyStatisticsUpdated();
	void OnLeftRoom();
	void OnNetworkRoomJoinRandomFailed(int errorCode);
	void OnNetworkRoomJoinFailed(int errorCode);
	void OnNetworkRoomJoined();
	void OnNetworkPlayerJoined(NetworkPlayer player);
	void OnNetworkPlayerDisconnected(NetworkPlayer player);
	void OnChatConnected();
	void OnChatGetMessages(string channelName, string[] senders, object[] messages);
	void OnChatPrivateMessage(GameEngineChatMessage chatMessage);
	void OnChatOnlineStatusChanged(GameEngineChatFriend friend);
	void OnNetworkRPC(string message, object param);
	void OnMatchPropertiesReceived();
	void OnChallengeRequestReceived(GameEngineChallengeRequest challengeRequest);
	void OnChallengeRequestAborted(GameEngineChallengeRequest challengeRequest);
	void OnChallengeRequestRejected(GameEngineChallengeRequest challengeRequest, string reason);
}
