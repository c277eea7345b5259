// Stand-in for the publisher's purchase bridge object (MyGameManagerController): receives the billing answer by UnitySendMessage.
using System.Reflection;
using UnityEngine;

/// <summary>The object "MyGameManagerController" that the Java billing side answers to (JSON, see AndroidJavaClass). A paid product is handed to the
/// shop tile that sells it (the active component whose GetCharacterName() is the product id), through its OnPurchaseProducts.</summary>
public class MyGameManagerController : MonoBehaviour
{
	public static MyGameManagerController instance;

	public static MyGameManagerController GetInstance()
	{
		if (instance == null)
		{
			instance = new GameObject("MyGameManagerController").AddComponent<MyGameManagerController>();
			DontDestroyOnLoad(instance.gameObject);
		}
		return instance;
	}

	void PurchaseProductsSuccessful(string answer)
	{
		var store = PlayFab.Json.PlayFabSimpleJson.DeserializeObject<System.Collections.Generic.Dictionary<string, object>>(answer);
		if (store.ContainsKey("error")) return;
		string productId = (string)store["productId"];
		foreach (var mb in FindObjectsOfType<MonoBehaviour>())
		{
			var name = Method(mb, "GetCharacterName");
			var done = Method(mb, "OnPurchaseProducts");
			if (name == null || done == null || (string)name.Invoke(mb, null) != productId) continue;
			done.Invoke(mb, null);
			return;
		}
	}

	static MethodInfo Method(object o, string name)
	{
		for (var t = o.GetType(); t != null; t = t.BaseType)
		{
			var m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null);
			if (m != null) return m;
		}
		return null;
	}
}
