/*
 * Builds an Android send intent with the title as subject and the text as body, wraps it in a
 * chooser titled with the title, and starts that chooser from Unity's current activity.
 */
using UnityEngine;

/// <summary>
/// Hands text to the system's share sheet (Android's send intent).
/// </summary>
public class GameEngineSharing : GameEngineSingleton<GameEngineSharing>
{
	public void ShareText(string title, string text)
	{
		AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent");
		intent.Call<AndroidJavaObject>("setAction", "android.intent.action.SEND");
		intent.Call<AndroidJavaObject>("setType", "text/plain");
		intent.Call<AndroidJavaObject>("putExtra", "android.intent.extra.SUBJECT", title);
		intent.Call<AndroidJavaObject>("putExtra", "android.intent.extra.TEXT", text);
		// The chooser asks the player to pick the receiving app each time, rather than using a
		// remembered default.
		AndroidJavaObject chooser = new AndroidJavaClass("android.content.Intent").CallStatic<AndroidJavaObject>("createChooser", intent, title);
		AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
		activity.Call("startActivity", chooser);
	}
}
