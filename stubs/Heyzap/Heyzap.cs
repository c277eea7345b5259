// Stand-in for the Heyzap ads SDK: no ad is ever available, nothing is shown; each request is logged as "Heyzap: " and the call.
namespace Heyzap
{
	public class HZBannerShowOptions
	{
	}

	public static class HZIncentivizedAd
	{
		public static bool IsAvailable()
		{
			UnityEngine.Debug.Log("Heyzap: incentivized IsAvailable: False");
			return false;
		}
	}

	public static class HZOfferWallAd
	{
		public static void Fetch()
		{
			UnityEngine.Debug.Log("Heyzap: offer wall Fetch");
		}

		public static bool IsAvailable()
		{
			UnityEngine.Debug.Log("Heyzap: offer wall IsAvailable: False");
			return false;
		}

		/// <summary>No offer wall was ever completed, so no currency change is reported.</summary>
		public static void RequestDeltaOfCurrency(string currencyId)
		{
		}
	}

	public static class HeyzapAds
	{
		public static bool OnBackPressed()
		{
			return false;
		}
	}
}
