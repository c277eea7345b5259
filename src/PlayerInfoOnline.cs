/*
 * Fills an online player card either from the local account, when no network player is given, or
 * from a remote NetworkPlayer, and then resets the timer label.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PlayerInfoOnline : MonoBehaviour 
{
	public Image imagePlayerProfile;
	public RankStatus rankStatus;
	public Image imageCountry;
	public TextMeshProUGUI labelTime;
	public Text labelName;
	public Text labelBet;
	public SpeechBubble speechBubble;
	public void SetPlayerDetails(NetworkPlayer networkPlayer)
	{
		if(networkPlayer == null)
		{
			// Logged out: a fixed label and the default rank are shown and the flag is hidden,
			// while the picture and bet keep whatever they showed before.
			if(!GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn())
			{
				labelName.text = "离线";

				rankStatus.SetRank();
				imageCountry.gameObject.SetActive(false);
			}
			else
			{
				labelName.text = GameEngineSingleton<PlayerAccount>.Instance.userProfile.userDisplayName;

				RankInfo userRankInfo = GameEngineSingleton<GameProfile>.Instance.rankDefinition.GetRankInfo(GameEngineSingleton<PlayerAccount>.Instance.userProfile.xp);
				rankStatus.SetRank(userRankInfo);

				imagePlayerProfile.sprite = GameEngineSingleton<PlayerAccount>.Instance.userProfile.userProfilePicture;
				imageCountry.sprite = GameEngineSingleton<GameProfile>.Instance.countryFlags.GetFlagForCountryCode(GameEngineSingleton<PlayerAccount>.Instance.userProfile.userCountryCode);
				// The flag is hidden whenever no sprite matches the country code.
				imageCountry.gameObject.SetActive(imageCountry.sprite != null);
				// N0 adds group separators and no decimals, e.g. 25000 becomes 25,000 in an
				// English culture.
				labelBet.text = GameEngineSingleton<GameProfile>.Instance.selectedBet.ToString("N0");
			}
		}
		else
		{
			labelName.text = networkPlayer.name;

			rankStatus.SetRank(networkPlayer.rank);

			imagePlayerProfile.sprite = networkPlayer.spriteProfilePicture;
			imageCountry.sprite = GameEngineSingleton<GameProfile>.Instance.countryFlags.GetFlagForCountryCode(networkPlayer.location);
			imageCountry.gameObject.SetActive(imageCountry.sprite != null);
			labelBet.text = networkPlayer.bet.ToString("N0");
		}

		labelTime.text = "00:00";
	}
}
