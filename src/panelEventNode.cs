/*
 * Drives one card in the online challenges carousel. Setting eventConfiguration fills teams,
 * logos, stats, time and difficulty icons and the XP reward, then UpdateEventStats shows the
 * player's rank and prize from the cached leaderboard for the event. UpdateLeaderboard requests
 * fresh entries and redraws when they arrive, and navigation, prize and video buttons forward to
 * the owning MenuOnlineChallenges. Each frame the card fades by its distance from the viewport.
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

public class PanelEventNode : MonoBehaviour {
	[HideInInspector]
	public int panelNodeIndex;

	public TeamDefinition teamHome;
	public TeamDefinition teamAway;

	public RectTransform panelPlayed;

	public Image imageTeamHomeLogo;
	public Text labelTeamHomeName;
	public PanelTeamStats panelTeamStatsHome;

	public Image imageTeamAwayLogo;
	public Text labelTeamAwayName;
	public PanelTeamStats panelTeamStatsAway;


	public Text labelXP;

	public Image imageTime;
	public Image imageDifficulty;

	public Sprite[] spriteTime;
	public Sprite[] spriteDifficulty;

	public Button buttonEventNode;
	public Button buttonInfo;


	public RectTransform panelWatchVideo;
	public GameEnginePlayerAccountCurrencyLabelRepresentation labelWatchVideoPrice;
	public GameEngineItemDefinition itemFreeCoinsVideo;


	public RectTransform viewport;

	public RectTransform rectTransform;
	public CanvasGroup canvasGroup;

	public MenuOnlineChallenges menuOnlineChallenges;

	public RectTransform panelRank;
	public RectTransform panelPrize;

	public RectTransform panelEventStats;

	public Text labelEventRank;

	public Text labelEventPrizeFront;
	public Text labelEventPrizeBack;
	public GameEnginePlayerAccountCurrencyLabelRepresentation labelEventPrize;



	public Text labelPlayedGoalDifference;
	public Text labelPlayedRank;
	public GameEnginePlayerAccountCurrencyLabelRepresentation labelPlayedPrizeMoney;

	private EventConfiguration eventConfiguration_;
	public EventConfiguration eventConfiguration {
		get {
			return eventConfiguration_;
		}
		set {
			// Stored first because didPlay and UpdateEventStats read it during the rest of this
			// setter.
			eventConfiguration_ = value;

			teamHome = GameEngineSingleton<TeamManager>.Instance.GetTeamByUniqueId(eventConfiguration_.TeamHome);
			labelTeamHomeName.text = teamHome.nameTeam;
			teamHome.SetTeamLogo(imageTeamHomeLogo.GetComponent<GameEngineSpriteResource>());
			panelTeamStatsHome.SetTeamDefinition(teamHome);

			teamAway = GameEngineSingleton<TeamManager>.Instance.GetTeamByUniqueId(eventConfiguration_.TeamAway);
			labelTeamAwayName.text = teamAway.nameTeam;
			teamAway.SetTeamLogo(imageTeamAwayLogo.GetComponent<GameEngineSpriteResource>());
			panelTeamStatsAway.SetTeamDefinition(teamAway);

			// Minutes and Difficulty are used directly as array indexes, so each must be within
			// the length of its sprite array.
			imageTime.sprite = spriteTime[eventConfiguration_.Minutes];
			imageDifficulty.sprite = spriteDifficulty[eventConfiguration_.Difficulty];
			labelXP.text = "+" + eventConfiguration.XP + " XP";

			if (didPlay) {
				panelPlayed.gameObject.SetActive(true);
			} else {
				panelPlayed.gameObject.SetActive(false);
			}

			// Refresh runs UpdateEventStats, so a newly assigned event shows its rank and prize
			// straight away.
			Refresh();

		}
	}

	private bool isLocked_;
	public bool isLocked {
		get {
			return isLocked_;
		}
		set {
			isLocked_ = value;
		}
	}

	public bool didPlay {
		get {
			return GameEngineSingleton<PlayerAccount>.Instance.userProfile.DidPlayEvent(eventConfiguration_.UniqueID);
		}
	}

	public void Refresh() {
		UpdateEventStats();
	}


	public void Awake() {
		// Hidden at start; the eventConfiguration setter decides whether it shows.
		panelPlayed.gameObject.SetActive(false);
		rectTransform = GetComponent<RectTransform>();
	}


	public void Update() {
		if (viewport != null) {
			float width = rectTransform.rect.width;
			float posX = rectTransform.position.x - viewport.position.x;
			posX = Math.Abs(posX);

			// Alpha falls linearly with horizontal distance from the viewport and stops at 0.3;
			// for a width of 400, an offset of 200 gives 0.5 and an offset of 400 or more gives
			// 0.3.
			float perc = 1f - (1f/width) * posX;
			perc = Math.Max(0.3f, perc);
			canvasGroup.alpha = perc;
		}
	}

	public void OnInfoClicked() {
		GameEngineSingleton<GameEngineAudio>.Instance.Click();
	}

	public void OnNextEventClicked() {
		GameEngineSingleton<GameEngineAudio>.Instance.Click();
		menuOnlineChallenges.SelectNextEvent();
	}
	public void OnPrevEventClicked() {
		GameEngineSingleton<GameEngineAudio>.Instance.Click();
		menuOnlineChallenges.SelectPrevEvent();
	}


	public void UpdateLeaderboard(bool scrollToTop = true) {
		// Asks for fresh entries for the event's leaderboard; on failure the callback does nothing
		// and the card keeps what it showed.
		GameEngineSingleton<PlayerAccount>.Instance.GetLeaderboardEntries(eventConfiguration.Leaderboard, true, (GameEnginePlayerAccountLeaderboardResults result) => {
			// The callback runs later, so the card is checked again; Unity's equality makes a
			// destroyed panel compare equal to null.
			if (eventConfiguration == null || panelEventStats == null) {
				return;
			}
			menuOnlineChallenges.LeaderboardUpdated(this, scrollToTop);
			UpdateEventStats();
		}, (GameEnginePlayerAccountError error) => {
		});
	}


	public void UpdateEventStats() {
		if (eventConfiguration == null || panelEventStats == null) {
			return;
		}
		// Stays -1 when the player has no leaderboard entry, which sends the prize logic to the
		// no-prize branch.
		int position = -1;

		panelEventStats.gameObject.SetActive(false);
		panelRank.gameObject.SetActive(false);

		GameEnginePlayerAccountLeaderboardResults leaderboard = GameEngineSingleton<PlayerAccount>.Instance.GetCachedLeaderboardEntries(eventConfiguration.Leaderboard);

		if (leaderboard != null && leaderboard.playerEntry != null) {
			// The stats panel is shown only while the event is still unplayed.
			panelEventStats.gameObject.SetActive(!didPlay);
			panelRank.gameObject.SetActive(true);
			position = leaderboard.playerEntry.position;
			labelEventRank.text = "#" + position;
			// The entry's value is shown as the goal difference.
			labelPlayedGoalDifference.text = string.Empty + leaderboard.playerEntry.value;
			labelPlayedRank.text = string.Empty + position;

		} else {
			labelPlayedGoalDifference.text = "-";
			labelPlayedRank.text = "-";
		}

		if (eventConfiguration.Prizes != null && eventConfiguration.Prizes.Count > 0) {
			panelEventStats.gameObject.SetActive(!didPlay);
			// Position p earns Prizes[p - 1]; with prizes 500, 300 and 100, position 2 earns 300
			// and position 5 falls to the else branch.
			if (position > 0 && position - 1 < eventConfiguration.Prizes.Count) {
				// You have a rank explicit prize

				ShowEventPrizes(true);
				labelEventPrize.SetVirtualCurrency("CN", eventConfiguration.Prizes[position - 1]);

				labelEventPrizeFront.text = string.Empty;
				labelEventPrizeBack.text = string.Empty;

				labelPlayedPrizeMoney.SetVirtualCurrency("CN", eventConfiguration.Prizes[position - 1]);
			} else {
				// You don't have a prize
				bool hasGoalPrize = eventConfiguration.Prizes[0] > 0;
				// The first prize doubles as the extra reward described by the front and back
				// texts; when it is 0 the three prize labels stay hidden, and the played prize
				// shows 0 either way.
				ShowEventPrizes(hasGoalPrize);
				if (hasGoalPrize) {
					labelEventPrizeFront.text = "进球最多的成员将获得额外的奖励 ";
					labelEventPrizeBack.text = "在这种情况下";
					labelEventPrize.SetVirtualCurrency("CN", eventConfiguration.Prizes[0]);
				}

				labelPlayedPrizeMoney.SetVirtualCurrency("CN", 0);
			}
		} else {
			// No prizes configured, so the prize panel is hidden.
			panelPrize.gameObject.SetActive(false);
		}

	}


	/// <summary>
	/// Shows or hides the front text, back text and amount label together.
	/// </summary>
	private void ShowEventPrizes(bool show) {
		labelEventPrizeFront.gameObject.SetActive(show);
		labelEventPrizeBack.gameObject.SetActive(show);
		labelEventPrize.gameObject.SetActive(show);
	}


	public void OnEventStatsClicked() {
		menuOnlineChallenges.OnEventPrizesClicked();
	}


	public void UpdateVideoWatch() {
	}
	public void OnWatchVideoClicke() {
		GameEngineSingleton<GameEngineAudio>.Instance.Click();
		GameEngineSingleton<GameEngineAds>.Instance.ShowRewardedVideo(menuOnlineChallenges, "OnlineChallenges", OnVideoWatched); 
	}
	public void OnVideoWatched() {
		// Analytics is recorded before the grant request, so it is logged even if the grant then
		// fails.
		GameEngineSingleton<GameEngineAnalytics>.Instance.AddVirtualCurrency(itemFreeCoinsVideo, "Offer");
		menuOnlineChallenges.ShowSpinner();

		// The spinner shown above is hidden on both success and failure, so it never stays visible
		// after the request ends.
		GameEngineSingleton<PlayerAccount>.Instance.GrantItem(itemFreeCoinsVideo,
			(GameEnginePlayerAccountGrantItemResult result) => {
				UpdateVideoWatch();
				menuOnlineChallenges.HideSpinner();
			}, (GameEnginePlayerAccountErrorExecuteCloudScript error) => {
				menuOnlineChallenges.HideSpinner();
			});
	}
}
