using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: plays the engine's part. It registers the scenes, loads the data assets, loads the
/// "Menu" scene as the player would, then runs frames and reads typed commands (see Commands).
/// </summary>
public static class Program
{
	public static void Start()
	{
		Scenes.Register();
		Assets.Load();
		SceneManager.LoadScene("Menu");
		EngineHost.Frame();
	}

	public static void Main(string[] args)
	{
		Start();
		Commands.Run(Console.In, Console.Out);
	}
}
