using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A panel with one line of information, e.g. while connecting.
/// </summary>
public class PanelInfo : MonoBehaviour
{
	public Text labelInfo;

	public void Show(string text)
	{
		labelInfo.text = text;
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
