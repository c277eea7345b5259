using System;
using UnityEngine;
using GooglePlayGames;

/// <summary>
/// Sign-in with the platform's game service (Google Play Games): authentication, the player's
/// name and avatar, the server auth code the game server logs in with, and achievements.
/// </summary>
public class GameEngineGameCenter : GameEngineSingleton<GameEngineGameCenter>
{
	public bool IsAuthenticated()
	{
		return PlayGamesPlatform.Instance.IsAuthenticated();
	}

	public void Authenticate(Action onAuthenticated, Action<string> onError)
	{
		PlayGamesPlatform.Instance.Authenticate((bool success, string error) =>
		{
			if (success)
			{
				if (onAuthenticated != null)
				{
					onAuthenticated();
				}
			}
			else if (onError != null)
			{
				onError(string.IsNullOrEmpty(error) ? "Authentication failed" : error);
			}
		});
	}

	public string GetLocalPlayerName()
	{
		return IsAuthenticated() ? PlayGamesPlatform.Instance.GetUserDisplayName() : null;
	}

	public string GetAvatarURL()
	{
		return IsAuthenticated() ? PlayGamesPlatform.Instance.GetUserImageUrl() : null;
	}

	/// <summary>
	/// Signs in first when needed, then hands over the server auth code.
	/// </summary>
	public void GetGooglePlayAccessToken(Action<string> onToken, Action<string> onError)
	{
		if (!IsAuthenticated())
		{
			Authenticate(() => GetGooglePlayAccessToken(onToken, onError), onError);
			return;
		}
		string token = PlayGamesPlatform.Instance.GetServerAuthCode();
		if (string.IsNullOrEmpty(token))
		{
			if (onError != null)
			{
				onError("No server auth code");
			}
			return;
		}
		if (onToken != null)
		{
			onToken(token);
		}
	}

	public void UnlockAchievement(string achievementID)
	{
		if (string.IsNullOrEmpty(achievementID) || !IsAuthenticated())
		{
			return;
		}
		PlayGamesPlatform.Instance.ReportProgress(achievementID, 100.0, (bool success) =>
		{
			if (!success)
			{
				Debug.Log("GameEngineGameCenter: Failed to unlock achievement " + achievementID);
			}
		});
	}
}
