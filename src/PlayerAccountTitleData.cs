using System;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// The title data: every key of the server's title data is a JSON value read into the field of the
/// same name. The constructor fills each part with defaults, so a client that is offline, or a
/// title without a key, reads those.
/// </summary>
public class PlayerAccountTitleData
{
	public List<EventCollection> EventCollections;
	public PlayerAccountTitleDataNetwork Network;
	public PlayerAccountTitleDataOffers Offers;
	public List<string> Stores;
	public PlayerAccountTitleDataVersion Version;
	public Dictionary<string, PlayerAccountTitleDataDivision> Divisions;
	public PlayerAccountTitleDataPrizeCalculation PrizeCalculation;
	public PlayerAccountTitleDataXPCalculation XPCalculation;
	public int[] XP;
	public List<VideoReward> VideoRewards;
	public PlayerAccountTitleDataOnlineBattles OnlineBattles;
	public PlayerAccountTitleDataTournamentsConfiguration Tournaments;
	public PlayerAccountTitleDataRankings Rankings;
	public PlayerAccountTitleDataMatchMaker MatchMaker;
	public PlayerAccountTitleDataGameConfiguration GameConfiguration;
	public Dictionary<string, PlayerAccountTitleDataGameMode> GameMode;
	public PlayerAccountPrivacyPolicy PrivacyPolicy;

	public PlayerAccountTitleData()
	{
		Network = new PlayerAccountTitleDataNetwork();
		Offers = new PlayerAccountTitleDataOffers();
		Offers.OfferButtonSwitchDelay = 6;
		Stores = new List<string>();
		Version = new PlayerAccountTitleDataVersion();
		Divisions = new Dictionary<string, PlayerAccountTitleDataDivision>();
		PrizeCalculation = new PlayerAccountTitleDataPrizeCalculation();
		XPCalculation = new PlayerAccountTitleDataXPCalculation();
		XP = new int[] { 0, 30, 30, 45, 60, 80, 100 };
		VideoRewards = new List<VideoReward>();

		OnlineBattles = new PlayerAccountTitleDataOnlineBattles();
		OnlineBattles.PossibleBets = new int[] { 100, 250, 500, 1000 };
		OnlineBattles.AllowEditBet = true;
		OnlineBattles.MinEditBet = 50;
		OnlineBattles.MaxEditBet = 5000;

		Tournaments = new PlayerAccountTitleDataTournamentsConfiguration();
		foreach (FieldInfo field in typeof(PlayerAccountTitleDataTournamentsConfiguration).GetFields())
		{
			PlayerAccountTitleDataTournamentConfiguration tournament = new PlayerAccountTitleDataTournamentConfiguration();
			tournament.StatisticName = field.Name;
			tournament.ShortName = field.Name.Replace("League", string.Empty).Replace("Tournament", string.Empty).ToUpper();
			tournament.Ranks = new int[0];
			field.SetValue(Tournaments, tournament);
		}

		Rankings = new PlayerAccountTitleDataRankings();
		Rankings.Statistics = new List<PlayerAccountTitleDataRanking>();

		MatchMaker = new PlayerAccountTitleDataMatchMaker();
		MatchMaker.Rules = new List<PlayerAccountTitleDataMatchMakerRule>();
		PlayerAccountTitleDataMatchMakerRule anyone = new PlayerAccountTitleDataMatchMakerRule();
		anyone.Type = "Any";
		anyone.isHosting = true;
		anyone.hostingTime = 20f;
		MatchMaker.Rules.Add(anyone);

		GameConfiguration = new PlayerAccountTitleDataGameConfiguration();
		GameMode = new Dictionary<string, PlayerAccountTitleDataGameMode>();

		PrivacyPolicy = new PlayerAccountPrivacyPolicy();
		PrivacyPolicy.Text = string.Empty;
		PrivacyPolicy.Version = "0";
	}

	/// <summary>
	/// Called once the server's title data is in.
	/// </summary>
	public void OnTitleDataReceived()
	{
		UpdateResetTimes();
	}

	/// <summary>
	/// Asks the server for the next reset of every tournament's leaderboard; the header and the
	/// leaderboards count down to it.
	/// </summary>
	public void UpdateResetTimes()
	{
		if (Tournaments == null)
		{
			return;
		}

		foreach (FieldInfo field in typeof(PlayerAccountTitleDataTournamentsConfiguration).GetFields())
		{
			PlayerAccountTitleDataTournamentConfiguration tournament = field.GetValue(Tournaments) as PlayerAccountTitleDataTournamentConfiguration;
			if (tournament == null || string.IsNullOrEmpty(tournament.StatisticName))
			{
				continue;
			}

			GameEngineSingleton<PlayerAccount>.Instance.GetResetTime(tournament.StatisticName, delegate (DateTime? resetTime)
			{
				tournament.resetTime = resetTime;
			}, null);
		}
	}
}

public class PlayerAccountTitleDataNetwork
{
	/// <summary>
	/// Seconds between checks for expired event collections.
	/// </summary>
	public float EventsUpdateRate = 60f;
	/// <summary>
	/// Seconds a fetched leaderboard is used before it is fetched again.
	/// </summary>
	public int LeaderboardMaxAge = 60;
	public bool ShowPlayerCount = true;
	public float PhotonBackgroundTimeout = 60f;
}

public class PlayerAccountTitleDataVersion
{
	public GameEnginePlayerAccountAppSpecificData<string> MinimumRequiredGameVersion;
	public GameEnginePlayerAccountAppSpecificData<string> RecommendedGameVersion;
}

public class PlayerAccountTitleDataDivision
{
	public int Prize;
	public int XP;
	public int VideoLockCount;
	public int VideoLockCountPerTeam;
	public int VTD;
}

/// <summary>
/// A base amount scaled by the difference of the teams' strength and by the difficulty
/// (FactorDifficulty, one per difficulty level from easy to pro).
/// </summary>
public class PlayerAccountTitleDataPrizeCalculationQuickGame
{
	public float InitialPrizeMoney = 100f;
	public int Rounder = 10;
	public float MinStatsDifference = -30f;
	public float MaxStatsDifference = 30f;
	public float MinStatsDifferenceFactor = 2f;
	public float MaxStatsDifferenceFactor = 0.5f;
	public float[] FactorDifficulty = { 0.5f, 1f, 1.5f, 2f };
}

/// <summary>
/// A division's base amount scaled by the strength of the player's team and by the difficulty.
/// </summary>
public class PlayerAccountTitleDataPrizeCalculationDivision
{
	public float InitialPrizeMoney = 200f;
	public int Rounder = 10;
	public float MinStats = 40f;
	public float MaxStats = 90f;
	public float MinStatsFactor = 2f;
	public float MaxStatsFactor = 0.5f;
	public float[] FactorDifficulty = { 0.5f, 1f, 1.5f, 2f };
}

public class PlayerAccountTitleDataPrizeCalculation
{
	public PlayerAccountTitleDataPrizeCalculationQuickGame QuickGame = new PlayerAccountTitleDataPrizeCalculationQuickGame();
	public PlayerAccountTitleDataPrizeCalculationDivision Division = new PlayerAccountTitleDataPrizeCalculationDivision();
}

public class PlayerAccountTitleDataXPCalculationQuickGame
{
	public float InitialXP = 20f;
	public float MinStatsDifference = -30f;
	public float MaxStatsDifference = 30f;
	public float MinStatsDifferenceFactor = 2f;
	public float MaxStatsDifferenceFactor = 0.5f;
	public float[] FactorDifficulty = { 0.5f, 1f, 1.5f, 2f };
}

public class PlayerAccountTitleDataXPCalculationDivision
{
	public float InitialXP = 30f;
	public float MinStats = 40f;
	public float MaxStats = 90f;
	public float MinStatsFactor = 2f;
	public float MaxStatsFactor = 0.5f;
	public float[] FactorDifficulty = { 0.5f, 1f, 1.5f, 2f };
}

public class PlayerAccountTitleDataXPCalculationOnline
{
	public float InitialXP = 40f;
}

public class PlayerAccountTitleDataXPCalculation
{
	public PlayerAccountTitleDataXPCalculationQuickGame QuickGame = new PlayerAccountTitleDataXPCalculationQuickGame();
	public PlayerAccountTitleDataXPCalculationDivision Division = new PlayerAccountTitleDataXPCalculationDivision();
	public PlayerAccountTitleDataXPCalculationOnline Online = new PlayerAccountTitleDataXPCalculationOnline();
}

/// <summary>
/// Settings of the match and the modes; a zero number means the game's own default.
/// </summary>
public class PlayerAccountTitleDataGameConfiguration
{
	/// <summary>
	/// The rank from which online battles are open.
	/// </summary>
	public int BattleLockRank;
	public bool ForceFirstTutorial = true;
	public bool AllowSkipFirstTutorial;
	public bool DisableEnergySystem;
	public int ShowEnergyItems = 5;
	public float SeasonIncreaseDifficultyScale;
	public PlayerAccountTitleDataGameConfigurationSlideFoulLimit SlideFoulLimit = new PlayerAccountTitleDataGameConfigurationSlideFoulLimit();
	public PlayerAccountTitleDataGameConfigurationDefendTimeScale DefendTimeScale = new PlayerAccountTitleDataGameConfigurationDefendTimeScale();
	public PlayerAccountTitleDataGameConfigurationRandomSpecialCharactersAmount RandomSpecialCharactersAmount = new PlayerAccountTitleDataGameConfigurationRandomSpecialCharactersAmount();
	public PlayerAccountTitleDataGameConfigurationGameSpeedShift GameSpeedShift = new PlayerAccountTitleDataGameConfigurationGameSpeedShift();
}
