using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The team editor's download box: the URL field and its action button, or the download state while
/// the menu downloads (the download itself is the menu's, through GameEngineDownload).
/// </summary>
public class PanelDownload : MonoBehaviour
{
	public enum DownloadType
	{
		Logo,
		LogoDivision,
		BallDivision,
		Home,
		Away,
		DivisionConfiguration
	}

	public DownloadType type;
	public Text labelHeader;
	public Text labelText;
	public InputField inputURL;
	public Button buttonAction;
	public RectTransform panelDownloading;
	public Text labelDownloading;

	/// <summary>
	/// While downloading, the URL field and the action button give way to the download state.
	/// </summary>
	public void ShowDownloading(bool downloading)
	{
		inputURL.gameObject.SetActive(!downloading);
		buttonAction.gameObject.SetActive(!downloading);
		panelDownloading.gameObject.SetActive(downloading);

		if (!downloading)
		{
			labelDownloading.text = string.Empty;
		}
	}

	/// <summary>
	/// The download state shown, e.g. the URL being fetched or "3/5".
	/// </summary>
	public void SetText(string text)
	{
		labelDownloading.text = text;
	}
}
