// Stand-in for the payment side of billing (HMS, reached through the Android bridge): unpaid unless a test says otherwise.
using System.Collections.Generic;

namespace StandIn
{
	/// <summary>Every purchase request is listed in requests; a purchase is paid only when a test called SetPaid for that product first.</summary>
	public static class Billing
	{
		public static readonly List<string> requests = new List<string>();
		static readonly List<string> paid = new List<string>();

		/// <summary>Lets the next purchase of productId go through as paid (once).</summary>
		public static void SetPaid(string productId)
		{
			paid.Add(productId);
		}

		internal static bool Request(string productId)
		{
			requests.Add(productId);
			bool answer = paid.Remove(productId);
			UnityEngine.Debug.Log("Billing: " + productId + (answer ? " paid" : " unpaid"));
			return answer;
		}
	}
}
