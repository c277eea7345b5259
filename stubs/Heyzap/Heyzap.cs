// Stand-in for the Heyzap ads SDK: no ad is ever available, nothing is shown.
namespace Heyzap
{
	public class HZBannerShowOptions
	{
	}

	public static class HZIncentivizedAd
	{
		public static bool IsAvailable()
		{
			return false;
		}
	}

	public static class HZOfferWallAd
	{
		public static void Fetch()
		{
		}

		public static bool IsAvailable()
		{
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
