/*
 * Stands in for a rewarded interstitial ad. While it exists, it mutes audio, disables interaction
 * on the current menu and tells the ad system an interstitial is showing. OnClickComplete or
 * OnClickAbort reports the result as true or false, restores volume, selection and menu
 * interactivity, and destroys the canvas. During autoplay, Update triggers one of them at random.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameEngineRewardedCanvas : MonoBehaviour
{
	private GameObject lastSelectedGameObject;

	private bool wasInteractable;

	public void Awake()
	{
		lastSelectedGameObject = GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject;
		UnityEngine.Debug.Log("GameEngineInterstitialCanvas: Show debug rewarded interstitial");
		AudioListener.volume = 0f;
		GameEngineSingleton<GameEngineAds>.Instance.WillShowInterstitial();
		// The previous interactable value is saved so OnClickAbort can restore it; OnClickComplete
		// sets it to true instead.
		wasInteractable = GameEngineMenuManager.menuManager.CurrentMenu.GetComponent<CanvasGroup>().interactable;
		GameEngineMenuManager.menuManager.CurrentMenu.GetComponent<CanvasGroup>().interactable = false;
	}

	public void Update()
	{
		if (GameEngineSingleton<Autoplay>.Instance.isAutoplayActive)
		{
			// Each frame has a 5% chance to complete, or else a 5% chance to abort, so about 9.75%
			// of frames end the canvas.
			if (UnityEngine.Random.Range(0, 100) < 5)
			{
				OnClickComplete();
			}
			else if (UnityEngine.Random.Range(0, 100) < 5)
			{
				OnClickAbort();
			}
		}
	}

	public void OnClickComplete()
	{
		GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = lastSelectedGameObject;
		// The null checks let completion finish even when there is no current menu or it has no
		// CanvasGroup.
		if (GameEngineMenuManager.menuManager != null && GameEngineMenuManager.menuManager.CurrentMenu != null && GameEngineMenuManager.menuManager.CurrentMenu.GetComponent<CanvasGroup>() != null)
		{
			GameEngineMenuManager.menuManager.CurrentMenu.GetComponent<CanvasGroup>().interactable = true;
		}
		AudioListener.volume = 1f;
		GameEngineSingleton<GameEngineAds>.Instance.RewardedInterstitialComplete(true);
		GameEngineSingleton<GameEngineAds>.Instance.WillHideInterstitial();
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public void OnClickAbort()
	{
		AudioListener.volume = 1f;
		GameEngineSingleton<GameEngineAds>.Instance.RewardedInterstitialComplete(false);
		GameEngineSingleton<GameEngineAds>.Instance.WillHideInterstitial();
		UnityEngine.Object.Destroy(base.gameObject);
		GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = lastSelectedGameObject;
		GameEngineMenuManager.menuManager.CurrentMenu.GetComponent<CanvasGroup>().interactable = wasInteractable;
	}
}
