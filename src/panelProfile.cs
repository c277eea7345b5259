/*
 * Switches a profile screen between loading, not-found and profile states by toggling its three
 * panels. ShowProfile fills it from a PlayerAccountProfile: name, ID, rank, league, XP bar,
 * country flag and win, coin, tournament, event and goal totals. Coins and the share hint appear
 * only for the local user, and the avatar is fetched from the account's URL afterwards and swapped
 * in when it arrives. Sharing sends the profile ID and only works on touch builds.
 */
using System;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Facebook.Unity;
using Facebook;

using PlayFab;
using PlayFab.Json;
using PlayFab.ClientModels;
using PlayFab.Internal;

public class PanelProfile : MonoBehaviour {
	public RectTransform panelProfile;
	public RectTransform panelLoading;
	public RectTransform panelUserNotFound;
	public Text labelUserNotFound;

	public Image imageSpinner;

	public Text labelUserName;
	public Text labelPlayerAccountID;

	public Text labelWonGames;

	public Text labelWonCoins;

	public Text labelLeague;
	public Text labelWonTournaments;
	public Text labelWonEvents;
	public Text labelTouchToShare;

	public Text labelGoals;

	public RankStatus rankStatus;

	public RectTransform xpBarFill;
	public RectTransform xpBarFrame;
	public Text labelXP;

	public Text labelCoins;

	public Image imageProfilePicture;

	public CountryFlags countryFlags;
	public Image imageCountry;

	public PlayerAccountProfile currentProfile;

    public void ShowProfileNotFound() {
    	panelUserNotFound.gameObject.SetActive(true);

    	labelUserNotFound.text = "玩家不能玩 " + GameEngine.buildConfiguration.appName.ToUpper() + " 至今.";

		panelLoading.gameObject.SetActive(false);
	}

	public void ShowProfile(PlayerAccountProfile profile) {
		// Kept so OnShareClicked can share this profile's ID later.
		currentProfile = profile;
		panelLoading.gameObject.SetActive(false);
		panelProfile.gameObject.SetActive(true);
		panelUserNotFound.gameObject.SetActive(false);

		labelUserName.text = profile.userDisplayName;
		labelPlayerAccountID.text = "ID: " + profile.userPlayerAccountID;

		imageProfilePicture.sprite = profile.userProfilePicture;

		// Rank info is derived once from the XP statistic and feeds the badge, league, bar and XP
		// text.
		RankInfo rankInfo = GameEngineSingleton<GameProfile>.Instance.rankDefinition.GetRankInfo(profile.xp);

		rankStatus.SetRank(rankInfo);

		labelLeague.text =  "联盟: " + rankInfo.league.name;

		// The fill spans the frame width minus 4 units times the progress fraction; a 204-wide
		// frame at 0.5 gives 100.
		xpBarFill.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, (float)((xpBarFrame.rect.width - 4f) * rankInfo.xpRequiredForNextRankPercent));
		labelXP.text = string.Empty + rankInfo.xpRelativeToRank + " / " + rankInfo.xpRequiredForNextRank;

		if (profile.isLocalUser == true) {
			labelCoins.gameObject.SetActive(true);
			labelCoins.text = profile.coins.ToString("N0");
			if (labelTouchToShare != null) {
				labelTouchToShare.gameObject.SetActive(true);
			}
		}
		else {
			labelCoins.gameObject.SetActive(false);
			if (labelTouchToShare != null) {
				labelTouchToShare.gameObject.SetActive(false);
			}
		}
		// Applied after the local-user branch, so non-touch builds hide the hint even for the
		// local user.
		if (!GameEngine.buildConfiguration.touchSupported && labelTouchToShare != null) {
			labelTouchToShare.gameObject.SetActive(false);
		}

		Sprite sprite = countryFlags.GetFlagForCountryCode(profile.userCountryCode);
		if (sprite == null) {
			imageCountry.gameObject.SetActive(false);
		} else {
			imageCountry.gameObject.SetActive(true);
			imageCountry.sprite = sprite;
		}

		string wonString = string.Empty + profile.winsTotal + " of " + (profile.winsTotal + profile.losesTotal);
		int totalValue = profile.winsTotal + profile.losesTotal;
		if (totalValue != 0) {
			// Truncated to an integer; 7 wins and 3 losses give 70, and with no games the
			// percentage is left off, giving 0 of 0.
			int perc = (int)(((float)profile.winsTotal / (float)totalValue) * 100f);
			wonString += " (" + perc + "%)";
		}
		labelWonGames.text = wonString;

		labelWonCoins.text = profile.wonCoinsTotal.ToString("N0");

		labelWonTournaments.text = string.Empty + profile.wonTournaments;
		labelWonEvents.text = string.Empty + profile.wonEvents;

		labelGoals.text = string.Empty + profile.goals;


		// Update Profile Image
		if (profile != null && profile.userAccountInfo != null && profile.userAccountInfo.TitleInfo != null) {
			// The sprite set above stays if the download yields null.
			GameEnginePlayerAccount<PlayerAccount>.GetAvatarFromURL(profile.userAccountInfo.TitleInfo.AvatarUrl, (Sprite result) => {
				if (result != null) {
					imageProfilePicture.sprite = result;
				}
			});
		}
	}


	public void ShowLoading() {
		panelLoading.gameObject.SetActive(true);
		panelUserNotFound.gameObject.SetActive(false);
		panelProfile.gameObject.SetActive(false);
	}

	public void Update() {
		if (panelLoading.gameObject.active) {
			// Rotates the spinner clockwise at one turn per second while loading is shown.
			imageSpinner.transform.Rotate(new Vector3(0f, 0f, -360f * Time.deltaTime));
		}
	}

	public void OnShareClicked() {
		if (!GameEngine.buildConfiguration.touchSupported) {
			return;
		}
		// Only the local user's own profile can be shared.
		if (currentProfile.isLocalUser) {
			GameEngineSingleton<GameEngineAudio>.Instance.Click();
			GameEngineSingleton<GameEngineSharing>.Instance.ShareText("My " + GameEngine.buildConfiguration.appName + " Profile ID", currentProfile.userPlayerAccountID);
		}
	}
}
