using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Push notifications through the game server: once the player has allowed them, the device is
/// registered with each account that logs in, and other players can be sent a message.
/// </summary>
public class GameEnginePushNotification : GameEngineSingleton<GameEnginePushNotification>
{
	bool registered;

	void Awake()
	{
		registered = GameEngineSingleton<GameEngineStorage>.Instance.plist.getBool("PushNotificationsRegistered", false);
	}

	public void RegisterPushNotifications()
	{
		if (registered)
		{
			return;
		}
		registered = true;
		GameEngineSingleton<GameEngineStorage>.Instance.plist.setBool("PushNotificationsRegistered", true);
		GameEngineSingleton<GameEngineStorage>.Instance.Save();
		RelinkPlayerAccount();
	}

	/// <summary>
	/// Ties this device's notifications to the account now logged in.
	/// </summary>
	public void RelinkPlayerAccount()
	{
		if (!registered || !GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn())
		{
			return;
		}
		Dictionary<string, object> arguments = new Dictionary<string, object>();
		arguments.Add("Platform", GameEngineSingleton<GameEngineDevice>.Instance.platformReadableName);
		CallServer("RegisterPushNotification", arguments);
	}

	public void SendPushNotification(string playerID, string message)
	{
		if (string.IsNullOrEmpty(playerID) || !GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn())
		{
			return;
		}
		Dictionary<string, object> arguments = new Dictionary<string, object>();
		arguments.Add("PlayerID", playerID);
		arguments.Add("Message", message);
		CallServer("SendPushNotification", arguments);
	}

	void CallServer(string function, Dictionary<string, object> arguments)
	{
		GameEngineSingleton<PlayerAccount>.Instance.ExecuteCloudScript(function, arguments, delegate (GameEnginePlayerAccountExecuteCloudScriptResult result, Dictionary<string, object> resultArguments)
		{
		}, delegate (GameEnginePlayerAccountErrorExecuteCloudScript error)
		{
			Debug.Log("GameEnginePushNotification: " + function + " failed");
		});
	}
}
