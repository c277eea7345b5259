/*
 * Shows an event's prize table. SetEventConfiguration builds one row per prize, ranked from 1, and
 * UpdateLeaderboard fills the row names from the cached leaderboard for that event.
 * SetEventConfiguration must be called first, since it sets the configuration and rank limit that
 * UpdateLeaderboard uses.
 */
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using PlayFab;
using PlayFab.Json;
using PlayFab.ClientModels;
using PlayFab.Internal;
using Facebook;

public class PanelEventInfo : MonoBehaviour {
	public Text labelEventName;

	public EventPrizeMoney prefabPrizeMoney;

	public GameEngineScrollView scrollViewTable;
	public ScrollRect scrollRectTable;

	/// <summary>
	/// One more than the number of prize rows; only positions below it have a row.
	/// </summary>
	private int maxRank;

	private EventConfiguration eventConfiguration;
	public void SetEventConfiguration(EventConfiguration _eventConfiguration) {
		eventConfiguration = _eventConfiguration;

		GameEngineMisc.DestroyChildGameObjects(scrollRectTable.content.transform);

		int rank = 1;
		if (eventConfiguration.Prizes != null) {
			foreach (int p in eventConfiguration.Prizes) {
				EventPrizeMoney eventPrizeMoney = (Instantiate(prefabPrizeMoney.gameObject, scrollRectTable.content.transform) as GameObject).GetComponent<EventPrizeMoney>();
				eventPrizeMoney.labelRank.text = string.Empty + rank;
				eventPrizeMoney.labelPrize.SetVirtualCurrency("CN", p);
				eventPrizeMoney.labelName.text = "等待...";

				rank++;
			}
		}
		// For example three prizes leave rank at 4, so positions 1 to 3 map to rows.
		maxRank = rank;

		scrollViewTable.Scroll(GameEngineScrollView.ScrollTo.Beginning, true);
	}

	public void UpdateLeaderboard() {
		GameEnginePlayerAccountLeaderboardResults leaderboard = GameEngineSingleton<PlayerAccount>.Instance.GetCachedLeaderboardEntries(eventConfiguration.Leaderboard);

		if (leaderboard != null) {
			foreach (Transform t in scrollRectTable.content.transform) {
				// Every row returns to the waiting placeholder first, so names from an earlier
				// leaderboard do not stay on rows no entry now covers.
				t.GetComponent<EventPrizeMoney>().labelName.text = "等待...";
			}

			foreach (GameEnginePlayerAccountLeaderboardEntry entry in leaderboard.entries) {
				if (entry.position < maxRank) {
					// Positions are 1-based and rows 0-based, so position 2 writes into the second
					// child row.
					scrollRectTable.content.transform.GetChild(entry.position - 1).GetComponent<EventPrizeMoney>().labelName.text = entry.userDisplayName;
				}
			}
		}
	}
}
