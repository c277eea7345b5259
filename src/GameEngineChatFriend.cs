/// <summary>
/// A friend followed in the chat, with the online status the chat last reported (0 offline,
/// above 0 online, 3 playing).
/// </summary>
public class GameEngineChatFriend
{
	public string userID;
	public int onlineStatus;
}
