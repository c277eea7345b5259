/*
 * End-of-match summary offering restart, which reloads the active scene, or a return to the Menu
 * scene. Both paths reset the time scale and unregister HUD and game callbacks before loading.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

public class MenuSummary : Menu
{
	public Button		buttonRestart;
	public Button		buttonBack;

	public Text			labelWinner;

	public override void Start()
	{
		base.Start();
	}
	
	public override void OnMenuOpen()
	{
		base.OnMenuOpen();
	}
    
	public override void OnMenuOpened()
	{
		base.OnMenuOpened();
	}
    
	public override void UpdateAutoplay() 
	{
		base.UpdateAutoplay();
		
		// Two independent rolls per call: 5% to go back to the menu, and otherwise 5% to restart,
		// which is 4.75% overall.
		if( Random.Range( 0, 100 ) < 5 )
		{
			OnBackToMenuClicked();
		}
		else if( Random.Range( 0, 100 ) < 5 )
		{
			OnRestartClicked();
		}
	}

	public void OnRestartClicked()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click( true );

		Global.global.hud.UnregisterCallbacks();
		Global.global.game.RemoveDelegates();
		Time.timeScale = 1;
		SceneManager.LoadScene( SceneManagerHelper.ActiveSceneName );
	}

	public void OnBackToMenuClicked()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click( true );
		StartCoroutine( LoadMenu() );
	}

	IEnumerator LoadMenu()
	{
		// Waits one frame before tearing down callbacks and leaving the scene.
		yield return null;
		
		Time.timeScale = 1;

		Global.global.hud.UnregisterCallbacks();
		Global.global.game.RemoveDelegates();
		SceneManager.LoadScene( "Menu" );
	}
}
