/*
 * Shows one level card. Assigning levelDefinition fills logo, name, lock rank and fee, hiding the
 * fee panel for free levels. isLocked toggles the lock overlay but is forced off for users not
 * logged in, and the watch video button forwards to an optional delegate.
 */
using System;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using PlayFab;
using PlayFab.Json;
using PlayFab.ClientModels;
using PlayFab.Internal;
using Facebook;

public class PanelLevelNode : MonoBehaviour {
	public Image imageLogo;

	public Text labelLevelName;
	public Text labelLockRank;

	public Text labelFee;

	public RectTransform panelLocked;

	public System.Action onWatchVideoClicked;

	public RectTransform panelFee;

	public GameModeDefinition gameMode;
	public EventDefinition eventDefinition;

	private LevelDefinition levelDefinition_;
	public LevelDefinition levelDefinition {
		get {
			return levelDefinition_;
		}
		set {
			levelDefinition_ = value;

			// A level without a logo keeps whatever sprite the image already has.
			if (levelDefinition_.logo != null) {
				imageLogo.sprite = levelDefinition_.logo;
			}

			labelLevelName.text = levelDefinition_.levelName;
			labelLockRank.text = "排行 " + levelDefinition.lockRankFreeRide;
			// N0 formats with group separators and no decimals, so 12500 shows as 12,500 under an
			// English culture.
			labelFee.text = string.Empty + levelDefinition.fee.ToString("N0");

			if (levelDefinition.fee == 0) {
				panelFee.gameObject.SetActive(false);
			} else {
				panelFee.gameObject.SetActive(true);
			}

			Refresh();
		}
	}

	private bool isLocked_;
	public bool isLocked {
		get {
			// Login is checked again at read time, so this reads false whenever the user is not
			// logged in, whatever was stored.
			return GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn() &&  isLocked_;
		}
		set {
			if (!GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn()) {
				value = false;
			} 
			isLocked_ = value;
			panelLocked.gameObject.SetActive(isLocked_);
		}
	}

	public void TestRefreshProgress() {
		Refresh();
	}

	public void Refresh() {
	}


	public void Awake() {
		
	}


	public void OnWatchVideoClicked() {
		if (onWatchVideoClicked != null) {
			onWatchVideoClicked();
		}
	}
}
