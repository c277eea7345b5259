/*
 * Tints a background image and its inlays between a normal and a blurred colour, either fading
 * with iTween or setting the colour at once. Blurring ends by deactivating the background, after
 * the fade time when animated. ShowMainMenu cancels any pending deactivation and reactivates the
 * background.
 */
using UnityEngine;
using UnityEngine.UI;

public class Background : MonoBehaviour
{
	public Image background;
	public Image[] backgroundInlays;
	public Color colorNormal;
	public Color colorBlurred;
	public float blurTransitionSpeed = 1f;
	public float normalTransitionSpeed = 1f;

	public void ShowInlay(bool show)
	{
		foreach (Image image in backgroundInlays)
		{
			image.gameObject.SetActive(show);
		}
	}

	public void ShowBlurred(bool animated = true)
	{
		if (animated)
		{
			iTween.ColorTo(background.gameObject, colorBlurred, blurTransitionSpeed);
			foreach (Image image in backgroundInlays)
			{
				iTween.ColorTo(image.gameObject, colorBlurred, blurTransitionSpeed);
			}
			// Cancelling first leaves only one pending Blurred, timed from this call.
			CancelInvoke("Blurred");
			Invoke("Blurred", blurTransitionSpeed);
		}
		else
		{
			background.GetComponent<Image>().color = colorBlurred;
			foreach (Image image in backgroundInlays)
			{
				image.GetComponent<Image>().color = colorBlurred;
			}
			Blurred();
		}
	}

	public void ShowMainMenu(bool animated = true)
	{
		// Without this cancel, a recent animated ShowBlurred would hide the background again after
		// it is shown.
		CancelInvoke("Blurred");
		if (animated)
		{
			iTween.ColorTo(background.gameObject, colorNormal, normalTransitionSpeed);
			foreach (Image image in backgroundInlays)
			{
				iTween.ColorTo(image.gameObject, colorNormal, normalTransitionSpeed);
			}
			background.gameObject.SetActive(value: true);
		}
		else
		{
			background.GetComponent<Image>().color = colorNormal;
			foreach (Image image in backgroundInlays)
			{
				image.GetComponent<Image>().color = colorNormal;
			}
			background.gameObject.SetActive(value: true);
		}
	}

	public void Blurred()
	{
		background.gameObject.SetActive(value: false);
	}
}
