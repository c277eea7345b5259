// Stand-in for Unity's Android bridge (AndroidJavaObject, AndroidJavaClass): answers the game's Java calls harmlessly.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public delegate void AndroidJavaRunnable();

	/// <summary>Known calls: runOnUiThread runs its runnable; anything returning an object gets a new stand-in object; other answers are defaults.</summary>
	public class AndroidJavaObject
	{
		protected readonly string className;

		public AndroidJavaObject(string className, params object[] args)
		{
			this.className = className;
		}

		public void Call(string methodName, params object[] args)
		{
			if (methodName == "runOnUiThread" && args.Length == 1 && args[0] is AndroidJavaRunnable run) run();
		}

		public T Call<T>(string methodName, params object[] args)
		{
			return Answer<T>(methodName);
		}

		internal static T Answer<T>(string what)
		{
			if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(what);
			return default(T);
		}
	}

	/// <summary>Static fields are kept per class name. Settings$Secure.getString(.., "android_id") gives this machine's id;
	/// HMSBillingManager.payNew answers through UnitySendMessage with JSON {productId, and json (the purchase data) with its signature when
	/// StandIn.Billing says the product is paid, else error};
	/// ILBridge.exit quits the application.</summary>
	public class AndroidJavaClass : AndroidJavaObject
	{
		static readonly Dictionary<string, object> statics = new Dictionary<string, object>();

		public AndroidJavaClass(string className) : base(className)
		{
		}

		public T GetStatic<T>(string fieldName)
		{
			object v;
			return statics.TryGetValue(className + "." + fieldName, out v) ? (T)v : Answer<T>(className + "." + fieldName);
		}

		public void SetStatic<T>(string fieldName, T val)
		{
			statics[className + "." + fieldName] = val;
		}

		public void CallStatic(string methodName, params object[] args)
		{
			if (className == "org.roid.hms.billing.HMSBillingManager" && methodName == "payNew")
			{
				string productId = (string)args[0];
				var answer = new Dictionary<string, object> { { "productId", productId } };
				if (StandIn.Billing.Request(productId))
				{
					answer["json"] = PlayFab.Json.PlayFabSimpleJson.SerializeObject(new Dictionary<string, object> { { "productId", productId }, { "orderId", Guid.NewGuid().ToString("N") } });
					answer["signature"] = "stand-in-paid";
				}
				else answer["error"] = "unpaid";
				var helper = new AndroidJavaClass("org.roid.purchase.PurchaseHelper");
				var target = GameObject.Find(helper.GetStatic<string>("purchaseObject") ?? "");
				if (target != null) target.SendMessage(helper.GetStatic<string>("purchaseFunction"), PlayFab.Json.PlayFabSimpleJson.SerializeObject(answer), SendMessageOptions.DontRequireReceiver);
			}
			else if (className == "org.roid.sharp.ILBridge" && methodName == "exit")
			{
				Application.Quit();
			}
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			if (className == "android.provider.Settings$Secure" && methodName == "getString" && args.Length == 2 && (string)args[1] == "android_id") return (T)(object)AndroidId();
			return Answer<T>(className + "." + methodName);
		}

		/// <summary>16 hex digits from /etc/machine-id, else from the host name.</summary>
		static string AndroidId()
		{
			string id = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : "";
			if (id.Length < 16)
			{
				ulong h = 14695981039346656037UL;
				foreach (char c in Environment.MachineName) h = (h ^ c) * 1099511628211UL;
				id = h.ToString("x16");
			}
			return id.Substring(0, 16);
		}
	}
}
