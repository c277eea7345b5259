// Stand-in for the Unity engine: Application, Screen, SystemInfo, QualitySettings.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }
	public enum ShadowResolution { Low, Medium, High, VeryHigh }
	public enum ShadowQuality { Disable, HardOnly, All }
	public enum ShadowProjection { CloseFit, StableFit }

	/// <summary>The running application; the host may set isEditor and internetReachability and read openedURLs and quitRequested.</summary>
	public static class Application
	{
		/// <summary>GAME_DATA_DIR if set, else ~/.footballgame (created on use).</summary>
		public static string persistentDataPath
		{
			get
			{
				var d = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(d)) d = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".footballgame");
				Directory.CreateDirectory(d);
				return d;
			}
		}
		public static bool isEditor { get; set; }
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static readonly List<string> openedURLs = new List<string>();
		public static bool quitRequested { get; private set; }
		/// <summary>
		/// OpenURL and Quit are only recorded, in openedURLs and quitRequested; in Unity, OpenURL
		/// hands the address to the system and Quit ends the player.
		/// </summary>
		public static void OpenURL(string url) => openedURLs.Add(url);
		public static void Quit() => quitRequested = true;

		internal static void ResetState() { openedURLs.Clear(); quitRequested = false; }
	}

	/// <summary>Screen size and orientation (host-set).</summary>
	public static class Screen
	{
		public static int width { get; set; } = 1920;
		public static int height { get; set; } = 1080;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
	}

	public static class SystemInfo
	{
		/// <summary>
		/// A fixed name, where Unity reports the device's model.
		/// </summary>
		public static string deviceModel => "Headless";
		public static string operatingSystem => Environment.OSVersion.ToString();
	}

	/// <summary>Graphics settings, kept as plain state.</summary>
	public static class QualitySettings
	{
		public static ShadowResolution shadowResolution { get; set; } = ShadowResolution.Medium;
		public static ShadowQuality shadows { get; set; } = ShadowQuality.All;
		public static ShadowProjection shadowProjection { get; set; } = ShadowProjection.StableFit;
		public static int shadowCascades { get; set; } = 1;
		public static int vSyncCount { get; set; } = 1;
	}
}
