// Stand-in for Photon Chat (ExitGames.Client.Photon.Chat): the client connects and every friend is offline.
using System;
using System.Collections.Generic;

namespace ExitGames.Client.Photon.Chat
{
	public interface IChatClientListener
	{
		void OnChatStateChange(ChatState state);
		void OnConnected();
		void OnStatusUpdate(string user, int status, bool gotMessage, object message);
	}

	public enum ChatState { Uninitialized, ConnectingToNameServer, ConnectedToFrontEnd, Disconnected }

	public static class ChatUserStatus
	{
		public const int Offline = 0;
		public const int Online = 2;
	}

	public class AuthenticationValues
	{
		/// <summary>
		/// The user id is dropped here, unlike Photon's AuthenticationValues, which keeps it as
		/// UserId.
		/// </summary>
		public AuthenticationValues(string userId)
		{
		}
	}

	/// <summary>Answers arrive through Service(), as with the real client; private messages reach no one.</summary>
	public class ChatClient
	{
		readonly IChatClientListener listener;
		List<Action> pending = new List<Action>();

		public ChatState State { get; private set; }

		public ChatClient(IChatClientListener listener, ConnectionProtocol protocol = ConnectionProtocol.Udp)
		{
			this.listener = listener;
		}

		bool Ready => State == ChatState.ConnectedToFrontEnd;

		public bool Connect(string appId, string appVersion, AuthenticationValues authValues)
		{
			State = ChatState.ConnectingToNameServer;
			pending.Add(() =>
			{
				State = ChatState.ConnectedToFrontEnd;
				listener.OnChatStateChange(State);
				listener.OnConnected();
			});
			return true;
		}

		public void Service()
		{
			var now = pending;
			pending = new List<Action>();
			foreach (var a in now) if (State != ChatState.Disconnected) a();
		}

		public void Disconnect()
		{
			State = ChatState.Disconnected;
			pending.Clear();
		}

		public bool AddFriends(string[] friends)
		{
			if (!Ready) return false;
			foreach (var f in friends) pending.Add(() => listener.OnStatusUpdate(f, ChatUserStatus.Offline, false, null));
			return true;
		}

		/// <summary>
		/// Status and message are ignored here; the real client sends them on to the server.
		/// </summary>
		public bool SetOnlineStatus(int status, object message)
		{
			return Ready;
		}

		public bool SendPrivateMessage(string target, object message)
		{
			return Ready;
		}
	}
}
