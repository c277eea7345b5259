using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A bubble beside a player's info panel that shows a line of text for a while.
/// </summary>
public class SpeechBubble : MonoBehaviour
{
	public Text labelText;

	public void Show(string text, float duration)
	{
		labelText.text = text;
		gameObject.SetActive(true);
		// A newer text restarts the time, so an earlier Show cannot hide this one early.
		CancelInvoke("Hide");
		Invoke("Hide", duration);
	}

	public void Hide()
	{
		CancelInvoke("Hide");
		gameObject.SetActive(false);
	}
}
