/*
 * Pause and end-of-match overlay. On opening it shows an ad, locks the HUD pause button, and fills
 * the score, team abbreviations, logos and per-team stat labels from the profile's match results,
 * then syncs the controls toggle. There are three ways out: resume pops the menu, and the closing
 * hooks re-enable the pause button and resume the game; restart reloads the active scene; back to
 * menu records a give-up or leaves the online game, then loads the Menu scene after a short
 * real-time delay. Every scene change first resets the time scale and unregisters HUD and game
 * callbacks.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;
using Rewired;
using System;
using System.Collections;
using System.Collections.Generic;

public class MenuPause : Menu
{
	public Button		buttonBack;
	public Button		buttonHide;
	public Button		buttonSwap;
	public Button		buttonResume;

	public Text			labelPause;
	public Text			labelBack;
	public Text			labelAbortHint;

	public TextMeshProUGUI	labelTeamAbbrLeft;
	public TextMeshProUGUI	labelTeamAbbrRight;
	public TextMeshProUGUI	labelScore;

	public Image		imageTeamLogoLeft;
	public Image		imageTeamLogoRight;

	/// <summary>
	/// Each stat array holds two labels: element 0 for team 1 and element 1 for team 2.
	/// </summary>
	public Text[]		labelStatsGoals;
	public Text[]		labelStatsBallPossession;
	public Text[]		labelStatsShotsOnGoal;
	public Text[]		labelStatsPasses;
	public Text[]		labelStatsPassesCompleted;
	public Text[]		labelStatsCorners;
	public Text[]		labelStatsPenalties;
	
	private const string kGiveUp = "* GIVE UP";   
	
	public override void Start()
	{
		base.Start();
	}

	public override void OnMenuOpen()
	{
        Debug.Log("devlog--暂停或结束界面打开--OnMenuOpen==" + Global.global.game.endMatch);
        if (Global.global.game.endMatch == 0)
        {
            MyAdvertisementManager.OnShowScreenVideoAds(5);
        }
        else
        {
            MyAdvertisementManager.OnShowScreenVideoAds(5);
        }

        base.OnMenuOpen();

        UpdateControls();

        // Kept non-interactable while this menu is open so it cannot be pressed again;
        // OnMenuClosing turns it back on.
        Global.global.hud.buttonPause.interactable = false;

		// Match results store the two teams at indices 1 and 2, so index 0 of each results array
		// is never read here.
		labelScore.text = string.Empty + GameEngineSingleton<GameProfile>.Instance.matchResults.score[1] + " - " + GameEngineSingleton<GameProfile>.Instance.matchResults.score[2];
        // When isMyGame is set, the abbreviations are blanked, but the logos below are still
        // assigned.
        if (MyAdvertisementManager.isMyGame)
        {
            labelTeamAbbrLeft.text = "";
            labelTeamAbbrRight.text = "";
        }
        else
        {
            labelTeamAbbrLeft.text = GameEngineSingleton<GameProfile>.Instance.selectedTeam1.nameShort;
            labelTeamAbbrRight.text = GameEngineSingleton<GameProfile>.Instance.selectedTeam2.nameShort;
        }


		GameEngineSingleton<GameProfile>.Instance.selectedTeam1.SetTeamLogo( imageTeamLogoLeft.GetComponent<GameEngineSpriteResource>() );
		GameEngineSingleton<GameProfile>.Instance.selectedTeam2.SetTeamLogo( imageTeamLogoRight.GetComponent<GameEngineSpriteResource>() );

		SetPosessionStatsInPercent();
		
		labelStatsGoals[ 0 ].text 			= string.Empty + GameEngineSingleton<GameProfile>.Instance.matchResults.score[ 1 ];
		labelStatsGoals[ 1 ].text 			= string.Empty + GameEngineSingleton<GameProfile>.Instance.matchResults.score[ 2 ];
		labelStatsShotsOnGoal[ 0 ].text 	= string.Empty + GameEngineSingleton<GameProfile>.Instance.matchResults.shotsOnGoal[ 1 ];
		labelStatsShotsOnGoal[ 1 ].text 	= string.Empty + GameEngineSingleton<GameProfile>.Instance.matchResults.shotsOnGoal[ 2 ];
		labelStatsPasses[ 0 ].text 			= string.Empty + GameEngineSingleton<GameProfile>.Instance.matchResults.passes[ 1 ];
		labelStatsPasses[ 1 ].text 			= string.Empty + GameEngineSingleton<GameProfile>.Instance.matchResults.passes[ 2 ];
		labelStatsPassesCompleted[ 0 ].text = string.Empty + GameEngineSingleton<GameProfile>.Instance.matchResults.passesCompleted[ 1 ];
		labelStatsPassesCompleted[ 1 ].text = string.Empty + GameEngineSingleton<GameProfile>.Instance.matchResults.passesCompleted[ 2 ];
		labelStatsCorners[ 0 ].text 		= string.Empty + GameEngineSingleton<GameProfile>.Instance.matchResults.corners[ 1 ];
		labelStatsCorners[ 1 ].text 		= string.Empty + GameEngineSingleton<GameProfile>.Instance.matchResults.corners[ 2 ];
		labelStatsPenalties[ 0 ].text 		= string.Empty + GameEngineSingleton<GameProfile>.Instance.matchResults.penalties[ 1 ];
		labelStatsPenalties[ 1 ].text 		= string.Empty + GameEngineSingleton<GameProfile>.Instance.matchResults.penalties[ 2 ];
    }

	public override void Update() 
	{
		base.Update();
	}
	
	public override void UpdateAutoplay() 
	{
		base.UpdateAutoplay();

		// Autoplay acts at random on each call, so about 1 call in 500 drops the network
		// connection.
		if( UnityEngine.Random.Range( 0, 500 ) == 1 )
		{
			GameEngineSingleton<NetworkManager>.Instance.Disconnect();
		}
		
		// Integer Random.Range excludes 300. A roll of 1 goes back to the menu (1/300 odds), and a
		// roll of 0 or 2 to 9 resumes (9/300 odds).
		int random = UnityEngine.Random.Range( 0, 300 );
		if( random == 1 )
		{
			OnBackToMenuClicked();
		}
		else if( random < 10 )
		{
			OnResumeClicked();
		}
	}

	public void OnBackToMenuClicked()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click( true );
		CancelInvoke();
		
		if( !Global.global.game.isOnline )
		{
			// Offline, leaving before the match has ended (endMatch 0) counts as giving up;
			// leaving after the end records false.
			GameEngineSingleton<GameProfile>.Instance.matchResults.didGiveUp = Global.global.game.endMatch == 0;
		}

		Game game = Global.global.game;
		if( game.isOnline && game.endMatch == 0 )
		{
			// An online match that is still running is left through the synchronizer before the
			// scene changes.
			game.gameSynchronizer.LeaveGame( 0.0f, true );
		}
		
		StartCoroutine( LoadMenu() );
	}

	IEnumerator LoadMenu()
	{
		// WaitForSecondsRealtime ignores Time.timeScale, so the delay still elapses even if time
		// is stopped.
		yield return new WaitForSecondsRealtime( 0.2F );
		
		// Restored before loading so the Menu scene does not inherit the current time scale.
		Time.timeScale = 1;

		Global.global.hud.UnregisterCallbacks();
		Global.global.game.RemoveDelegates();
		GameEngineSingleton<GameProfile>.Instance.startedLevelScene = false;
		SceneManager.LoadScene( "Menu" );
	}

	public void OnResumeClicked()
	{
		// Resume is ignored while the HUD pause button is inactive in the hierarchy.
		if( !Global.global.hud.buttonPause.IsActive() )
		{
			return;
		}
		
		GameEngineSingleton<GameEngineAudio>.Instance.Click( true );
		CancelInvoke();

		Global.global.menuManager.PopMenu( false );
	}
	
	public override void OnMenuClosing()
	{
		base.OnMenuClosing();

		Global.global.hud.buttonPause.interactable = true;
	}
	
	public override void OnMenuClosed()
	{
		base.OnMenuClosed();

		// Gameplay resumes only after the menu has fully closed, not while it is still closing.
		Global.global.Resume();
    }
	
	public void OnRestartClicked()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click( true );

		Time.timeScale = 1;

		Global.global.hud.UnregisterCallbacks();
		Global.global.game.RemoveDelegates();
		SceneManager.LoadScene( SceneManagerHelper.ActiveSceneName );
	}
	
	/// <summary>
	/// Converts raw possession counts to percentages, giving any rounding remainder to the larger
	/// share. For example, counts 1 and 2 truncate to 33 and 66, leaving 1, so the result is 33 %
	/// and 67 %. With both counts 0, both shares are 0 and the whole 100 goes to team 2.
	/// </summary>
	private void SetPosessionStatsInPercent()
	{
		int m1 = GameEngineSingleton<GameProfile>.Instance.matchResults.ballPossession[ 1 ];
		int m2 = GameEngineSingleton<GameProfile>.Instance.matchResults.ballPossession[ 2 ];
		int n1 = m1 != 0 ? (int)( ( 100.0F / (float)( m1 + m2 ) ) * (float)( m1 ) ) : 0;
		int n2 = m2 != 0 ? (int)( ( 100.0F / (float)( m1 + m2 ) ) * (float)( m2 ) ) : 0;
		int n3 = 100 - ( n1 + n2 );

		if( n3 > 0 )
		{
			if( n1 > n2 )
			{
				n1 = n1 + n3;
			}
			else
			{
				n2 = n2 + n3;
			}
		}

		labelStatsBallPossession[ 0 ].text = string.Empty + n1 + " %";
		labelStatsBallPossession[ 1 ].text = string.Empty + n2 + " %";
	}
	
	public void OnShowControlsClicked()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click( false );
		
		// Flips the persisted ShowControls flag, which defaults to whether the device has touch
		// input, and saves it before refreshing.
		GameEngineSingleton<GameEngineStorage>.Instance.plist.setBool( "ShowControls", !GameEngineSingleton<GameEngineStorage>.Instance.plist.getBool( "ShowControls", GameEngineSingleton<GameEngineInput>.Instance.hasTouch ) );
    	GameEngineSingleton<GameEngineStorage>.Instance.Save();
		
		UpdateControls();
	}
	
	public void UpdateControls()
	{
		bool show = GameEngineSingleton<GameEngineStorage>.Instance.plist.getBool( "ShowControls", GameEngineSingleton<GameEngineInput>.Instance.hasTouch );
		
		if( show )
		{
			// The hide button's caption switches between two fixed labels depending on whether
			// controls are currently shown.
			buttonHide.GetComponentInChildren<Text>(true).text = "隐藏控件";
		}
		else
		{
			buttonHide.GetComponentInChildren<Text>(true).text = "显示控件";
		}

		// The swap button appears only when the joypad shows buttons 2 and 3 and controls are
		// visible.
		buttonSwap.gameObject.SetActive( Global.global.game.joypad.showButtons2and3 && show );

		Global.global.game.joypad.UpdateControls();
	}
	
	public void OnButtonSwapClicked()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click( false );

		Global.global.hud.SwapButtonLayout();
	}
}
