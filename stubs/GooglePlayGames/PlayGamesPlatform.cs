// Stand-in for Google Play Games (GooglePlayGames): sign-in hands over the server auth code "google-code-<googleId>" that the PlayFab stand-in checks.
using System;
using System.Collections.Generic;

namespace GooglePlayGames
{
	/// <summary>Calls answer at once. The player who signs in is standInUserId / standInUserName; a null id means sign-in fails.
	/// Unlocked achievements are listed in achievements.</summary>
	public class PlayGamesPlatform
	{
		public static readonly PlayGamesPlatform Instance = new PlayGamesPlatform();

		public static string standInUserId = "112233445566778899";
		public static string standInUserName = "Google Player";
		public static readonly List<string> achievements = new List<string>();

		string userId;

		public bool IsAuthenticated()
		{
			return userId != null;
		}

		public void Authenticate(Action<bool, string> callback)
		{
			userId = standInUserId;
			callback(userId != null, userId != null ? null : "Sign-in cancelled");
		}

		public string GetUserDisplayName()
		{
			return userId != null ? standInUserName : "";
		}

		/// <summary>No avatar image.</summary>
		public string GetUserImageUrl()
		{
			return null;
		}

		public string GetServerAuthCode()
		{
			return userId != null ? "google-code-" + userId : null;
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (userId != null && progress >= 100.0 && !achievements.Contains(achievementID)) achievements.Add(achievementID);
			if (callback != null) callback(userId != null);
		}
	}
}
