// Stand-in for the publisher's ad bridge (MyAdvertisementManager): no ad media, nothing shown; keeps the local wallet in PlayerPrefs MyCoins / MyCash.
using System.Collections.Generic;
using UnityEngine;

/// <summary>Ad calls are listed in adRequests (e.g. "native:10", "native:COINS_SELLER", "video", "banner:False", "screenVideo:5") and logged as "Ads: " and that line.</summary>
public static class MyAdvertisementManager
{
	public enum location { COINS_SELLER }

	public static bool isMyGame = false;
	public static readonly List<string> adRequests = new List<string>();

	static void Request(string line)
	{
		adRequests.Add(line);
		Debug.Log("Ads: " + line);
	}

	/// <summary>0: no ad media on this device.</summary>
	public static int OnGetMediaFlag()
	{
		return 0;
	}

	public static void OnShowVideoAds()
	{
		Request("video");
	}

	public static void OnShowNativeAds(int type)
	{
		Request("native:" + type);
	}

	public static void OnShowNativeAds(location where)
	{
		Request("native:" + where);
	}

	public static void OnShowBannerAds(bool show)
	{
		Request("banner:" + show);
	}

	public static void OnShowScreenVideoAds(int type)
	{
		Request("screenVideo:" + type);
	}

	public static int GetMyCoins()
	{
		return PlayerPrefs.GetInt("MyCoins");
	}

	public static int GetMyCash()
	{
		return PlayerPrefs.GetInt("MyCash");
	}

	public static void AddMyCoins(int amount)
	{
		PlayerPrefs.SetInt("MyCoins", GetMyCoins() + amount);
		PlayerPrefs.Save();
	}

	public static void AddMyCash(int amount)
	{
		PlayerPrefs.SetInt("MyCash", GetMyCash() + amount);
		PlayerPrefs.Save();
	}
}
