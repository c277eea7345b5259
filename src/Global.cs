using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The match scene's hub: the scene's game, HUD, synchronizer and menu manager, pause and
/// restart, and the animator hashes the sticks share.
/// </summary>
public class Global : MonoBehaviour
{
	private static Global instance;

	public Game game;
	public HUD hud;
	public GameSynchronizer gameSynchronizer;
	public MenuManager menuManager;

	public bool isPaused;

	public Dictionary<int, int> animationHashes = new Dictionary<int, int>();

	/// <summary>
	/// Ball.Awake and Stick.Awake read the hub before its own Awake may have run, so it is looked
	/// up in the scene on first use.
	/// </summary>
	public static Global global
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<Global>();
			}
			return instance;
		}
	}

	private void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// Game.IsPause tests for a time scale of zero, so pausing stops the clock.
	/// </summary>
	public void Pause()
	{
		isPaused = true;
		Time.timeScale = 0f;
	}

	public void Resume()
	{
		isPaused = false;
		Time.timeScale = 1f;
	}

	/// <summary>
	/// Reloads the match scene unpaused, with the HUD's and the game's callbacks dropped first.
	/// </summary>
	public void Restart()
	{
		Resume();
		hud.UnregisterCallbacks();
		game.RemoveDelegates();
		SceneManager.LoadScene(SceneManager.GetActiveScene().name);
	}
}
