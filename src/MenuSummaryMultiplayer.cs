/*
 * Online match summary that hides its back button for 4 seconds after opening, then lets the
 * player return to the Menu scene once the time scale is reset and callbacks are unregistered.
 * Autoplay takes that exit on about 5% of calls.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

public class MenuSummaryMultiplayer : Menu
{
	public Button		buttonBack;

	public Text			labelWinner;

	public override void Start()
	{
		base.Start();
	}
	
	public override void OnMenuOpen()
	{
		base.OnMenuOpen();

		buttonBack.gameObject.SetActive( false );

		// Invoke finds the method by its name string, so renaming ShowBackToMenuButton breaks the
		// delayed reveal.
		Invoke( "ShowBackToMenuButton", 4.0F );
    }

	public void ShowBackToMenuButton()
	{
		buttonBack.gameObject.SetActive( true );
	}
    
	public override void OnMenuOpened()
	{
		base.OnMenuOpened();
	}
    
	public override void UpdateAutoplay() 
	{
		base.UpdateAutoplay();
		
		if( Random.Range( 0, 100 ) < 5 )
		{
			OnBackToMenuClicked();
		}
	}

	public void OnBackToMenuClicked()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click( true );
		StartCoroutine( LoadMenu() );
	}

	IEnumerator LoadMenu()
	{
		yield return null;
		
		Time.timeScale = 1;
		
		Global.global.hud.UnregisterCallbacks();
		Global.global.game.RemoveDelegates();
		SceneManager.LoadScene( "Menu" );
	}
}
