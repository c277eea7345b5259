using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The wheel of the wheel-of-fortune menu: its pies come from a spin configuration, a spin turns
/// the wheel onto the pie the server picked (Target), then the win is sent ("RewardSpin") and shown
/// in the reward popup, which grants it. Without a spin left the button buys the premium spin.
/// </summary>
public class WheelOfFortune : MonoBehaviour
{
	public Text labelHeader;
	public Text labelHeaderSmall;

	public Button buttonSpin;
	public Text labelButtonSpin;

	// The turning disc; pie 0 is at the top under the pointer, the others follow clockwise.
	public RectTransform wheel;
	public Text[] labelPies;
	public Image[] imagePies;

	public float spinSeconds = 5f;
	public int spinRounds = 5;

	[System.NonSerialized]
	public PlayerAccountSpinConfiguration spinConfiguration;

	bool spinning;
	float spinTime;
	float angleFrom;
	float angleTo;
	float angle;
	PlayerAccountSpinConfiguration spunConfiguration;
	MenuWheelFortune menu_;

	// The menu the wheel lies in.
	MenuWheelFortune menu
	{
		get
		{
			if (menu_ == null)
			{
				menu_ = GetComponentInParent<MenuWheelFortune>();
			}
			return menu_;
		}
	}

	public void InitWheel()
	{
		Stop();
		SetAngle(0f);
		buttonSpin.interactable = true;
	}

	public void Configure(PlayerAccountSpinConfiguration spinConfiguration_)
	{
		spinConfiguration = spinConfiguration_;

		List<PlayerAccountSpinConfigurationPie> pies = spinConfiguration.Pies;
		for (int i = 0; i < labelPies.Length; i++)
		{
			PlayerAccountSpinConfigurationPie pie = i < pies.Count ? pies[i] : null;
			labelPies[i].text = pie != null ? pie.Value.ToString("N0") : string.Empty;
			if (imagePies != null && i < imagePies.Length)
			{
				GameEngineRewardPopup rewardPopup = menu.menuManager.menuRewardPopup;
				Sprite sprite = pie == null ? null : pie.Type == "CN" ? rewardPopup.imageCoins : pie.Type == "CA" ? rewardPopup.imageCash : pie.Type == "EN" ? rewardPopup.imageEnergy : pie.Type == "SP" ? rewardPopup.imageSpin : pie.Type == "XP" ? rewardPopup.imageXP : null;
				if (sprite != null)
				{
					imagePies[i].sprite = sprite;
				}
				imagePies[i].gameObject.SetActive(pie != null);
			}
		}

		if (labelButtonSpin != null)
		{
			labelButtonSpin.text = spinConfiguration.CanSpin ? (spinConfiguration.Premium ? "高级旋转" : "免费旋转") : "购买旋转";
		}
		buttonSpin.interactable = !spinning;
	}

	/// <summary>
	/// Spins when a spin is left, else buys the premium spin. Unless forced (a dialog over the menu
	/// answered "spin"), the click counts only while the wheel's menu is interactable.
	/// </summary>
	public void PushClicked(bool force = false)
	{
		if (spinning || spinConfiguration == null)
		{
			return;
		}
		if (!force && !menu.IsInteractable())
		{
			return;
		}

		GameEngineSingleton<GameEngineAudio>.Instance.Click();

		if (spinConfiguration.CanSpin && spinConfiguration.Pies.Count > 0)
		{
			StartSpin();
		}
		else if (spinConfiguration.Premium)
		{
			menu.PurchasePremiumSpin();
		}
	}

	void StartSpin()
	{
		spunConfiguration = spinConfiguration;
		menu.lastSpinWasFreeSpin = !spinConfiguration.Premium;
		GameEngineSingleton<GameEngineAnalytics>.Instance.DesignEvent(spinConfiguration.Premium ? "Spin:Premium" : "Spin:Free");

		int count = spinConfiguration.Pies.Count;
		int target = Mathf.Clamp(spinConfiguration.Target, 0, count - 1);
		float pieAngle = 360f / count;
		angleFrom = angle % 360f;
		// Turning the disc by the pie's angle brings the pie under the pointer.
		angleTo = angleFrom + spinRounds * 360f + ((target * pieAngle - angleFrom) % 360f + 360f) % 360f;
		spinTime = 0f;
		spinning = true;

		buttonSpin.interactable = false;
		menu.buttonPrev.interactable = false;
	}

	public void Update()
	{
		if (!spinning)
		{
			return;
		}

		spinTime += Time.deltaTime;
		float t = Mathf.Clamp01(spinTime / spinSeconds);
		// Slows down towards the end.
		SetAngle(Mathf.Lerp(angleFrom, angleTo, 1f - (1f - t) * (1f - t) * (1f - t)));

		if (t >= 1f)
		{
			spinning = false;
			SendWin();
		}
	}

	/// <summary>
	/// A spin still running lands at once, so its win is not lost.
	/// </summary>
	public void Stop()
	{
		if (!spinning)
		{
			return;
		}
		spinning = false;
		SetAngle(angleTo);
		SendWin();
	}

	void SetAngle(float angle_)
	{
		angle = angle_;
		wheel.localRotation = Quaternion.Euler(0f, 0f, angle);
	}

	/// <summary>
	/// The server grants the pie on its side and answers the new spins; the popup then grants and
	/// shows it here.
	/// </summary>
	void SendWin()
	{
		PlayerAccountSpinConfiguration configuration = spunConfiguration;
		PlayerAccountSpinConfigurationPie pie = configuration.Pies[Mathf.Clamp(configuration.Target, 0, configuration.Pies.Count - 1)];
		MenuWheelFortune menuWheel = menu;

		menuWheel.ShowSpinner();
		GameEngineSingleton<PlayerAccount>.Instance.ExecuteCloudScript("RewardSpin", new Dictionary<string, object>()
			{
				{ "Reward",                 true },
				{ "Premium",                configuration.Premium }
			},
			delegate (GameEnginePlayerAccountExecuteCloudScriptResult result, Dictionary<string, object> resultArguments)
			{
				if (resultArguments != null && resultArguments.ContainsKey("Spins"))
				{
					GameEngineSingleton<PlayerAccount>.Instance.SpinGotConfiguration(resultArguments["Spins"].ToString());
				}
				menuWheel.HideSpinner();
				menuWheel.buttonPrev.interactable = true;
				menuWheel.UpdateAvailableSpin();
				ShowWin(menuWheel, pie);
			},
			delegate (GameEnginePlayerAccountErrorExecuteCloudScript error)
			{
				menuWheel.HideSpinner();
				menuWheel.buttonPrev.interactable = true;
				menuWheel.UpdateAvailableSpin();
			});
	}

	void ShowWin(MenuWheelFortune menuWheel, PlayerAccountSpinConfigurationPie pie)
	{
		GameEngineRewardPopup rewardPopup = menuWheel.menuManager.menuRewardPopup;
		GameEngineItemDefinition item = GameEngineSingleton<Items>.Instance.GetItemDefinitionByID(pie.Type);

		menuWheel.menuManager.PushMenu(rewardPopup);
		rewardPopup.labelTitle.text = "恭喜你赢得了";
		rewardPopup.labelDescription.text = string.Empty;
		if (item != null)
		{
			rewardPopup.ShowPurchasedItem(item);
		}
		else
		{
			rewardPopup.ShowVirtualCurrency(pie.Type, (uint)Mathf.Max(0, pie.Value));
		}
	}
}
