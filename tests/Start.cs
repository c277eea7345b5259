using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>
/// Runs the start (the example program) as its own process, in its own data folder, with typed
/// commands on standard input, and returns what it printed - as `dotnet run --project example < file` does.
/// </summary>
public abstract class StartFixture : IDisposable
{
	protected readonly string dataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
	protected readonly System.Collections.Generic.Dictionary<string, string> environment = new System.Collections.Generic.Dictionary<string, string>();
	/// <summary>What the last Session wrote to standard error: the game's and the stand-ins' logs.</summary>
	protected string errors = "";

	protected string Session(params string[] commands)
	{
		ProcessStartInfo info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Example.dll"))
		{
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
			UseShellExecute = false,
		};
		info.Environment["GAME_DATA_DIR"] = dataDir;
		foreach (var e in environment)
		{
			info.Environment[e.Key] = e.Value;
		}
		using (Process p = Process.Start(info))
		{
			System.Text.StringBuilder err = new System.Text.StringBuilder();
			p.ErrorDataReceived += (s, e) => { lock (err) { err.AppendLine(e.Data); } };
			p.BeginErrorReadLine();
			foreach (string c in commands)
			{
				p.StandardInput.WriteLine(c);
			}
			p.StandardInput.WriteLine("quit");
			string output = p.StandardOutput.ReadToEnd();
			Assert.True(p.WaitForExit(120000));
			p.WaitForExit();
			lock (err) { errors = err.ToString(); }
			return output;
		}
	}

	/// <summary>The start-up as a person sees it: guest login, then the policy dialog accepted.</summary>
	protected static readonly string[] LoggedIn = { "wait 5", "tap Dialog.OnRightButtonClicked", "wait 2" };

	/// <summary>The game mode menu as a new player first reaches it: its two notifications and two title news pop up and are closed.</summary>
	protected static readonly string[] ToGameMode = After(LoggedIn, new[] { "tap MenuMain.OnPlayClicked", "wait 2" }
		.Concat(Enumerable.Repeat(new[] { "tap MenuNotificationPopup.OnBackClicked", "wait 2" }, 4).SelectMany(c => c)).ToArray());

	/// <summary>The local wallet (PlayerPrefs MyCoins / MyCash) the session starts with.</summary>
	protected void Wallet(int coins, int cash)
	{
		Directory.CreateDirectory(dataDir);
		File.WriteAllText(Path.Combine(dataDir, "PlayerPrefs.json"), "{\"MyCoins\":\"i:" + coins + "\",\"MyCash\":\"i:" + cash + "\"}");
	}

	protected static string[] After(string[] first, params string[] then)
	{
		string[] all = new string[first.Length + then.Length];
		first.CopyTo(all, 0);
		then.CopyTo(all, first.Length);
		return all;
	}

	/// <summary>The open menu of the last `screen`.</summary>
	protected static string LastMenu(string output)
	{
		return output.Substring(output.LastIndexOf("menu:")).Split('\n')[0].Trim();
	}

	/// <summary>The active buttons that a screen lists, in order.</summary>
	protected static string[] Buttons(string screen)
	{
		return System.Text.RegularExpressions.Regex.Matches(screen, "button: (\\S+)").Select(m => m.Groups[1].Value).ToArray();
	}

	public void Dispose()
	{
		if (Directory.Exists(dataDir))
		{
			Directory.Delete(dataDir, true);
		}
	}
}

public class StartTests : StartFixture
{
	[Fact]
	public void StartUpLogsInAsGuestShowsThePolicyThenTheMainMenu()
	{
		string screen = Session("wait 5", "screen", "tap Dialog.OnRightButtonClicked", "wait 2", "screen");
		Assert.Contains("labelButtonRight: 接受", screen);
		Assert.Equal("menu: MenuMain", LastMenu(screen));
		// A new player has only the tutorial.
		Assert.Equal(new[] { "buttonTutorial" }, Buttons(screen.Substring(screen.LastIndexOf("menu:"))));
	}

	[Fact]
	public void RefusedLoginOffersToPlayOfflineWhichReachesTheMainMenu()
	{
		environment["PLAYFAB_STANDIN_REFUSE_LOGINS"] = "1";
		string screen = Session("wait 5", "screen", "tap Dialog.OnLeftButtonClicked", "wait 3", "screen");
		Assert.Contains("labelButtonLeft: 离线玩", screen);
		Assert.Equal("menu: MenuMain", LastMenu(screen));
	}
}
