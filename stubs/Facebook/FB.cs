// Stand-in for the Facebook SDK (Facebook.Unity): init, login with the token "fb-token-<facebookId>" that the PlayFab stand-in checks, logout, app invite.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
	public delegate void InitDelegate();

	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public interface IResult
	{
	}

	public interface ILoginResult : IResult
	{
	}

	public interface IAppInviteResult : IResult
	{
	}

	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; internal set; }

		public string TokenString { get; }

		internal AccessToken(string userId)
		{
			TokenString = "fb-token-" + userId;
		}
	}

	/// <summary>Calls answer at once. The user who logs in is standInUserId; null means the user cancels the login.</summary>
	public static class FB
	{
		public static string standInUserId = "100000000000001";

		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

		public static void Init(InitDelegate onInitComplete = null)
		{
			IsInitialized = true;
			if (onInitComplete != null) onInitComplete();
		}

		public static void ActivateApp()
		{
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			AccessToken.CurrentAccessToken = standInUserId != null ? new AccessToken(standInUserId) : null;
			if (callback != null) callback(new Result());
		}

		public static void LogOut()
		{
			AccessToken.CurrentAccessToken = null;
		}

		public static class Mobile
		{
			/// <summary>Nobody is invited: the dialog counts as cancelled.</summary>
			public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl = null, FacebookDelegate<IAppInviteResult> callback = null)
			{
				if (callback != null) callback(new Result());
			}
		}

		class Result : ILoginResult, IAppInviteResult
		{
		}
	}
}
