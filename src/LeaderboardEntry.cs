using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of a leaderboard: position, name, score, rank, country flag and picture; clicking it
/// raises onClicked.
/// </summary>
public class LeaderboardEntry : MonoBehaviour
{
	public Text labelRank;
	public Text labelName;
	public Text labelScore;
	public GameEnginePlayerAccountCurrencyLabelRepresentation labelCurrency;
	public Image imageProfile;
	public Image imageCountry;
	public RankStatus rankStatus;

	public string country;
	public string avatarURL;

	public event Action onClicked;

	/// <summary>
	/// Shows the flag of country and the picture at avatarURL once it is downloaded.
	/// </summary>
	public void UpdateProfile(GameEnginePlayerAccountLeaderboardEntry entry)
	{
		Sprite flag = GameEngineSingleton<GameProfile>.Instance.countryFlags.GetFlagForCountryCode(country);
		imageCountry.sprite = flag;
		imageCountry.gameObject.SetActive(flag != null);

		GameEnginePlayerAccount<PlayerAccount>.GetAvatarFromURL(avatarURL, delegate (Sprite sprite)
		{
			// The row may be gone by the time the picture arrives.
			if (sprite != null && imageProfile != null)
			{
				imageProfile.sprite = sprite;
				imageProfile.gameObject.SetActive(true);
			}
		});
	}

	public void OnClicked()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click();
		if (onClicked != null)
		{
			onClicked();
		}
	}
}
