/*
 * Displays one team in the league team picker and handles its locked state. SetTeam fills the
 * logo, names and optional stats, then asks TeamManager whether the team is locked and, if so,
 * swaps the name and stats for the unlock panel. The video button goes through the ad service to
 * OnVideoWatched, which records the view, redraws the node and notifies the list. The pass button
 * opens the items menu.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PanelTeamLeagueSelectTeamNode : MonoBehaviour {
	
	public Image                    imageTeamLogo;
	public Text                     labelTeamName;
	public Text                     labelTeamNameSmall;
	public PanelTeamStats           panelTeamStats;
	public GameObject               panelUnlock;
	public Text                     labelVideoInfo;

	public TeamDefinition           teamDefinition;
	public Button                   button;
	public Button                   buttonVideo;
	public Button                   buttonPass;

	public System.Action<TeamDefinition>    onVideoWatched;
	public Menu                             menu;

	public void SetTeam (TeamDefinition team, bool showLocked, Menu _menu) {
		menu = _menu;
		teamDefinition = team;

		team.SetTeamLogo (imageTeamLogo.GetComponent<GameEngineSpriteResource> ());
		labelTeamName.text = team.nameTeam;
		labelTeamNameSmall.text = team.nameTeam;
		// panelTeamStats is optional, and every use of it is null-checked.
		if ( panelTeamStats != null ) {
			panelTeamStats.SetTeamDefinition (team);
		}

		// With showLocked false the team is always shown unlocked.
		bool locked = showLocked && GameEngineSingleton<TeamManager>.Instance.IsTeamLocked (teamDefinition);

		if ( locked ) {
			labelVideoInfo.text = GameEngineSingleton<TeamManager>.Instance.GetUnlockString(teamDefinition);
		}

		labelTeamName.gameObject.SetActive (!locked);
		if ( panelTeamStats != null ) {
			panelTeamStats.gameObject.SetActive (!locked);
		}
		panelUnlock.gameObject.SetActive (locked);

		// Signed-out players see the unlock panel without the video and pass buttons.
		if ( !GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn() ) {
			if ( locked ) {
				buttonVideo.gameObject.SetActive (false);
				buttonPass.gameObject.SetActive (false);
			}
		}
	}

	public void UpdateTeam () {
		SetTeam (teamDefinition, true, menu);
	}
	
	public void Awake () {
	}

	public void OnVideoClicked() {
		GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
		// Nothing happens when no rewarded video is ready or when no menu was passed to SetTeam.
		if ( GameEngineSingleton<GameEngineAds>.Instance.IsRewardedVideoAvailable() && menu != null) {
			GameEngineSingleton<GameEngineAds>.Instance.ShowRewardedVideo(menu, "TeamNode", OnVideoWatched);
		}
	}

	public void OnVideoWatched() {
		GameEngineSingleton<TeamManager>.Instance.WatchedVideo (teamDefinition);
		// Redrawing after WatchedVideo makes the node re-read the lock state that TeamManager has
		// just updated.
		UpdateTeam ();
		if ( onVideoWatched != null ) {
			onVideoWatched( teamDefinition );
		}
	}

	public void OnGetPassClicked() {
		GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
		GameEngineMenuManager.menuManager.ShowMenu(GameEngineMenuManager.menuManager.menuItems);
		// The menu is shown first and then narrowed to this category; after a purchase is
		// collected it goes back.
		GameEngineMenuManager.menuManager.menuItems.OnlyShowCategoryFor("Energy","Pass");
		GameEngineMenuManager.menuManager.menuItems.doMenuBackAfterCollect = true;
	}
}
