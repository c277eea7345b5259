// Stand-in for the GameAnalytics SDK (GameAnalyticsSDK): events are kept in memory and logged, nothing is sent.
using System.Collections.Generic;
using UnityEngine;

namespace GameAnalyticsSDK
{
	public enum GAResourceFlowType { Undefined = 0, Source = 1, Sink = 2 }

	/// <summary>Every call is appended to recordedEvents as one line, e.g. "design:Login:Failed" or "resource:Sink:CN:100:type:item", and logged as "GameAnalytics: " and that line.</summary>
	public class GameAnalytics : MonoBehaviour
	{
		public static readonly List<string> recordedEvents = new List<string>();

		static void Record(string line)
		{
			recordedEvents.Add(line);
			Debug.Log("GameAnalytics: " + line);
		}

		public static void Initialize()
		{
			Record("initialize");
		}

		public static void NewDesignEvent(string eventName)
		{
			Record("design:" + eventName);
		}

		public static void NewDesignEvent(string eventName, float eventValue)
		{
			Record("design:" + eventName + ":" + eventValue.ToString(System.Globalization.CultureInfo.InvariantCulture));
		}

		public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
		{
			Record("resource:" + flowType + ":" + currency + ":" + amount.ToString(System.Globalization.CultureInfo.InvariantCulture) + ":" + itemType + ":" + itemId);
		}

		public static void NewBusinessEventGooglePlay(string currency, int amount, string itemType, string itemId, string cartType, string receipt, string signature)
		{
			Record("business:" + currency + ":" + amount + ":" + itemType + ":" + itemId + ":" + cartType);
		}

		public static void SetCustomDimension01(string customDimension)
		{
			Record("dimension01:" + customDimension);
		}

		public static void SetCustomDimension02(string customDimension)
		{
			Record("dimension02:" + customDimension);
		}

		public static void SetCustomDimension03(string customDimension)
		{
			Record("dimension03:" + customDimension);
		}
	}
}
