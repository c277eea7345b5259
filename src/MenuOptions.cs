/*
 * Shows the settings screen, where each sound and quality option image is tinted with the active
 * colour when it matches the current engine setting and with the inactive colour otherwise. The
 * tints come from the shared audio mute flag and the quality level. Opening the menu and every
 * change handler refresh the tints only after that shared state is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuOptions : Menu
{
	public Image imageQualityLow;

	public Image imageQualityMedium;

	public Image imageQualityHigh;

	public Image imageSoundOn;

	public Image imageSoundOff;

	public Color colorInactiveSettingsButton;

	public Color colorActiveSettingsButton;

	public Transform panelRestorePurchases;

	public Dialog prefabDialog;

	public Menu menuGameMode;

	public override void Awake()
	{
		base.Awake();
		Debug.Log ("devlog--隐藏质量");
		// The graphics quality panel is both deactivated and scaled to zero, so it stays invisible
		// even if it is activated again later.
		transform.Find("Content/Content/Content/PanelOptions/Panel/GraphicsQuality").gameObject.SetActive(false);
		transform.Find("Content/Content/Content/PanelOptions/Panel/GraphicsQuality").localScale =Vector3.zero;
	}

	public override void OnMenuOpen()
	{
		base.OnMenuOpen();
		UpdateOptions();
		// The restore purchases panel is hidden each time the menu opens, right after the tints
		// are refreshed.
		panelRestorePurchases.gameObject.SetActive(false);
	}

	public override void OnMenuClosed()
	{
		base.OnMenuClosed();
	}

	/// <summary>
	/// Every image is first reset to the inactive colour, so exactly one sound image and at most
	/// one quality image end up active; a level other than the three listed leaves no quality image
	/// active.
	/// </summary>
	public void UpdateOptions()
	{
		imageQualityLow.color = colorInactiveSettingsButton;
		imageQualityMedium.color = colorInactiveSettingsButton;
		imageQualityHigh.color = colorInactiveSettingsButton;
		imageSoundOn.color = colorInactiveSettingsButton;
		imageSoundOff.color = colorInactiveSettingsButton;
		// The high and low quality images are scaled to zero on every refresh, leaving only the
		// medium image visible.
		imageQualityHigh.transform.localScale = Vector3.zero;
		imageQualityLow.transform.localScale = Vector3.zero;
		if (GameEngineAudio.Instance.muteAllAudio)
		{
			imageSoundOff.color = colorActiveSettingsButton;
		}
		else
		{
			imageSoundOn.color = colorActiveSettingsButton;
		}
		if (GameEngineQuality.Instance.GetQualityLevelEnum() == GameEngineQuality.QualityLevel.Low)
		{
			imageQualityLow.color = colorActiveSettingsButton;
		}
		else if (GameEngineQuality.Instance.GetQualityLevelEnum() == GameEngineQuality.QualityLevel.Medium)
		{
			imageQualityMedium.color = colorActiveSettingsButton;
		}
		else if (GameEngineQuality.Instance.GetQualityLevelEnum() == GameEngineQuality.QualityLevel.High)
		{
			imageQualityHigh.color = colorActiveSettingsButton;
		}
	}

	public void OnQualityChanged(int quality)
	{
		GameEngineAudio.Instance.Click();
		GameEngineQuality.Instance.SetQualityLevel(quality);
		UpdateOptions();
	}

	public void OnAudioChanged(bool muted)
	{
		GameEngineAudio.Instance.Click();
		// The flag stores the negation of the argument, so OnAudioChanged(false) mutes; background
		// music then stops or plays to match the stored flag.
		GameEngineAudio.Instance.muteAllAudio = !muted;
		UpdateOptions();
		if (GameEngineAudio.Instance.muteAllAudio)
		{
			GameEngineAudio.Instance.StopBackgroundMusic();
		}
		else
		{
			GameEngineAudio.Instance.PlayBackgroundMusic();
		}
	}

	public void OnRestorePurchases()
	{
		GameEngineAudio.Instance.Click();
	}

	public void OnBackClicked()
	{
		GameEngineAudio.Instance.Click();
		// Back goes to this menu's own menuGameMode field, while Home uses the menu manager's
		// menuGameMode.
		menuManager.ShowMenu(menuGameMode);
	}

	public void OnHomeClicked()
	{
		GameEngineAudio.Instance.Click();
		menuManager.ShowMenu(menuManager.menuGameMode);
	}

	public void ResetGameProgress()
	{
		GameEngineAudio.Instance.Click();
	}
}
