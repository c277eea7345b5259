using System;
using System.IO;
using PlayFab;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the program afresh, as `dotnet run --project example` does, in its own data folder.</summary>
public abstract class StartFixture : IDisposable
{
	protected StartFixture()
	{
		string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
		EngineHost.Reset();
		PlayFabStandInServer.Reset();
		Program.Start();
	}

	protected static string Run(string line)
	{
		string reply = Commands.Execute(line);
		EngineHost.Frame();
		return reply;
	}

	protected static string CurrentMenu()
	{
		GameEngineMenu menu = GameEngineMenuManager.menuManager.CurrentMenu;
		return menu != null ? menu.name : null;
	}

	public void Dispose()
	{
		EngineHost.Reset();
	}
}

public class StartTests : StartFixture
{
	[Fact]
	public void StartUpLogsInAsGuestAndShowsTheMainMenu()
	{
		Run("wait 5");
		Assert.Contains("labelButtonRight", Commands.Screen());
		Run("tap Dialog.OnRightButtonClicked");
		Run("wait 2");
		Assert.Equal("MenuMain", CurrentMenu());
		Assert.True(PlayFabClientAPI.IsClientLoggedIn());
		Assert.Contains("labelVersion", Commands.Screen());
	}
}
