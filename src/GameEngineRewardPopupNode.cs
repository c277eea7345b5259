/*
 * One row of the reward popup. Set fills the icon, label and count badge, and also records the
 * grant: it credits CN and CA to local balances and adds item counts to PlayerPrefs. The popup
 * then calls either Animate, which hides the content and starts the UnlockNode animation after a
 * delay, or Show, which reveals it at once and plays particle and audio effects when the popup's
 * enableEffects allows.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameEngineRewardPopupNode : MonoBehaviour
{
	public Image image;

	public Text label;

	public CanvasGroup panelContent;

	public bool animationEnded;

	public GameEngineItemDefinition itemDefinition;

	public int count;

	public RectTransform panelCount;

	public Text labelCount;

	public GameEngineRewardPopup menuReward;

	[SerializeField]
	protected ParticleSystem particleSystem;

	public virtual void Awake()
	{
		if (particleSystem != null)
		{
			particleSystem.enableEmission = false;
		}
	}

	public virtual void Animate(float delay)
	{
		// Invoke finds StartAnimation by its name string, so renaming that method stops the
		// delayed start without a compile error.
		Invoke("StartAnimation", delay);
		panelContent.alpha = 0f;
		GetComponent<Animator>().enabled = true;
	}

	/// <summary>
	/// Non-null text goes through OnChinesization, so it becomes a mapped name or the fallback;
	/// null leaves the label text null. Every call credits again, so calling Set twice on one node
	/// grants twice.
	/// </summary>
	public virtual void Set(Sprite sprite, string text, uint count_, string currency_, GameEngineItemDefinition itemDefinition_ = null)
	{
		if (text != null)
		{
			label.text = OnChinesization(text);
		}
		else
		{
			label.text = text;
		}
		if (itemDefinition_ != null)
		{
			// Keeps a running total per itemID. A missing key reads as 0, so a first reward of 3
			// stores 3 and a later reward of 2 makes it 5.
			PlayerPrefs.SetInt(itemDefinition_.itemID, PlayerPrefs.GetInt(itemDefinition_.itemID) + (int)count_);
			UnityEngine.Debug.Log("tiko--获得的奖励是：" + label.text + "数量" + count_ + "ID是" + itemDefinition_.itemID);
		}
		else if (!string.IsNullOrEmpty(currency_))
		{
			UnityEngine.Debug.Log("tiko--获得的奖励是：" + label.text + "数量" + count_ + "Currency==" + currency_);
		}
		if (!string.IsNullOrEmpty(currency_))
		{
			if (currency_.Equals("CN"))
			{
				MyAdvertisementManager.AddMyCoins((int)count_);
				if (MenuHeader._Instance)
				{
					MenuHeader._Instance.UpdateUserData();
				}
			}
			if (currency_.Equals("CA"))
			{
				MyAdvertisementManager.AddMyCash((int)count_);
				if (MenuHeader._Instance)
				{
					MenuHeader._Instance.UpdateUserData();
				}
			}
		}
		image.sprite = sprite;
		count = (int)count_;
		itemDefinition = itemDefinition_;
		if (panelCount != null)
		{
			// The badge shows only for counts above 1 (for example "x3"); a count of 0 or 1 hides
			// it.
			if (count > 1)
			{
				panelCount.gameObject.SetActive(value: true);
				labelCount.text = "x" + count;
			}
			else
			{
				panelCount.gameObject.SetActive(value: false);
			}
		}
	}

	public virtual void Show()
	{
		panelContent.alpha = 1f;
		GetComponent<Animator>().enabled = false;
		if (menuReward.enableEffects)
		{
			PlayRevealAnimation();
			GameEnginePlayAudioAnimationEvent audioEvent = GetComponent<GameEnginePlayAudioAnimationEvent>();
			if (audioEvent != null)
			{
				audioEvent.PlayAudioAnimationEvent();
			}
		}
	}

	public virtual void StartAnimation()
	{
		GetComponent<Animator>().Play("UnlockNode");
	}

	/// <summary>
	/// Stopping before enabling emission restarts the burst even if it was already playing. Awake
	/// keeps emission off until this runs.
	/// </summary>
	public virtual void PlayRevealAnimation()
	{
		particleSystem.gameObject.SetActive(value: true);
		particleSystem.Stop();
		particleSystem.enableEmission = true;
		particleSystem.Play();
	}

	public virtual void AnimationDone()
	{
		animationEnded = true;
	}

	public virtual void OnNodeAdded(GameEngineRewardPopup rewardPopup)
	{
	}

	/// <summary>
	/// Maps a fixed set of display names by exact, case-sensitive match. Any other input returns
	/// one fixed fallback string.
	/// </summary>
	private string OnChinesization(string text)
	{
		UnityEngine.Debug.Log("tiko--GameEngineRewardPopupNode--玩家的名字是：" + text);
		if (text.Equals("Stickaldo"))
		{
			text = "投手";
		}
		else if (text.Equals("Moderistick"))
		{
			text = "潮流";
		}
		else if (text.Equals("Stick De Gee"))
		{
			text = "绝技";
		}
		else if (text.Equals("Lawandstick"))
		{
			text = "控制者";
		}
		else if (text.Equals("Neustick"))
		{
			text = "巨星";
		}
		else if (text.Equals("Stickiesta"))
		{
			text = "宁静";
		}
		else if (text.Equals("Stickuain"))
		{
			text = "连投手";
		}
		else if (text.Equals("Cestick"))
		{
			text = "超护神";
		}
		else if (text.Equals("Östick"))
		{
			text = "领导者";
		}
		else if (text.Equals("Stickford"))
		{
			text = "创造家";
		}
		else if (text.Equals("Imbramostick"))
		{
			text = "控球手";
		}
		else if (text.Equals("Lemstick"))
		{
			text = "操控者";
		}
		else if (text.Equals("Stickanovic"))
		{
			text = "出色家";
		}
		else if (text.Equals("Stickinho"))
		{
			text = "尹浩";
		}
		else
		{
			text = "恭喜获得奖励";
		}
		return text;
	}
}
