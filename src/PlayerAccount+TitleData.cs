/*
 * Declares plain data shapes for title-wide configuration: online bet choices, tournament and
 * league settings, ranking statistics, matchmaking rules, event, mode and level pricing, offers,
 * privacy policy text, per-level game tuning and rank-gated video rewards. Only the matchmaking
 * rule and the game-speed table set default values; every other field starts at its type default.
 * PlayerAccount reads the video rewards list when it picks a reward for the player's rank.
 */
using System;
using System.Collections.Generic;


public class PlayerAccountTitleDataOnlineBattles
{
    public int[] PossibleBets;
    public bool AllowEditBet;
    public int MinEditBet;
    public int MaxEditBet;
}

public class PlayerAccountTitleDataTournamentConfiguration
{
    public int[] Ranks;
    public string StatisticName;
    /// <summary>
    /// Nullable, so a missing reset time can be told apart from a real DateTime value.
    /// </summary>
    public DateTime? resetTime;
    public string ShortName;
    public bool ShowInHeader;
}

/// <summary>
/// Holds one configuration per tournament slot, each under a fixed field name: two periodic
/// tournaments and ten leagues, with no keyed collection.
/// </summary>
public class PlayerAccountTitleDataTournamentsConfiguration
{
    public PlayerAccountTitleDataTournamentConfiguration WeeklyTournament;
    public PlayerAccountTitleDataTournamentConfiguration DailyTournament;
    public PlayerAccountTitleDataTournamentConfiguration LeagueRookie;
    public PlayerAccountTitleDataTournamentConfiguration LeagueTalented;
    public PlayerAccountTitleDataTournamentConfiguration LeagueSkilled;
    public PlayerAccountTitleDataTournamentConfiguration LeagueIntermediate;
    public PlayerAccountTitleDataTournamentConfiguration LeagueSeasoned;
    public PlayerAccountTitleDataTournamentConfiguration LeagueProficient;
    public PlayerAccountTitleDataTournamentConfiguration LeagueExperienced;
    public PlayerAccountTitleDataTournamentConfiguration LeagueAdvanced;
    public PlayerAccountTitleDataTournamentConfiguration LeagueSenior;
    public PlayerAccountTitleDataTournamentConfiguration LeagueExpert;
}

public class PlayerAccountTitleDataRanking
{
    public string StatisticName;
    public string Name;
    public string Type;
    public string Info;
    public string Header;
}

public class PlayerAccountTitleDataRankings 
{
    public List<PlayerAccountTitleDataRanking> Statistics;
}

public class PlayerAccountTitleDataMatchMakerRule
{
    public string Type;
    public int[] Range;
    public int Time;
    public bool isHosting;
    public float hostingTime;
    /// <summary>
    /// The defaults give an empty type, a two-element range of zeros and a time of -1; isHosting
    /// and hostingTime stay at false and zero.
    /// </summary>
    public PlayerAccountTitleDataMatchMakerRule()
    {
        Type = string.Empty;
        // Exactly two slots are allocated, so indexing Range[0] and Range[1] on a rule built with
        // this constructor does not fail.
        Range = new int[2];
        Range[0] = 0;
        Range[1] = 0;
        Time = -1;
    }
}

public class PlayerAccountTitleDataMatchMaker
{
    public List<PlayerAccountTitleDataMatchMakerRule> Rules;
}

public class PlayerAccountTitleDataEvent
{
	public int prize;
	public int fee;
	public int xpWin;
    public int xpLose;
    public int rank;
    public bool disabled;
    public string promotionText;
    public string promotionTime;
}

public class PlayerAccountTitleDataGameMode
{
    public string promotionText;
    public string promotionTime;
}

public class PlayerAccountTitleDataLevel
{
    public int rank;
    public bool disabled;
    public int fee;
}

public class PlayerAccountTitleDataOffers
{
    public int OfferButtonSwitchDelay;
}

public class PlayerAccountPrivacyPolicy
{
    public string Text;
    public string Version;
    public bool ShowHint;
    public bool MustAccept;
    public bool Show;
}

public class PlayerAccountTitleDataGameConfigurationSlideFoulLimit
{
    public int TimeSetting0;
    public int TimeSetting1;
    public int TimeSetting2;
    public int TimeSetting3;
    public int TimeSetting4;
}

public class PlayerAccountTitleDataGameConfigurationDefendTimeScale
{
    public float Level0;
    public float Level1;
    public float Level2;
    public float Level3;
}

public class PlayerAccountTitleDataGameConfigurationRandomSpecialCharactersAmount
{
    public int Level0;
    public int Level1;
    public int Level2;
    public int Level3;
}

/// <summary>
/// Each difficulty starts at its matching Defs constant, so a table that never assigns a field
/// keeps the built-in speed.
/// </summary>
public class PlayerAccountTitleDataGameConfigurationGameSpeedShift
{
    public float Easy = Defs.kDefaultGameSpeedEasy;
    public float Medium = Defs.kDefaultGameSpeedMedium;
    public float Hard = Defs.kDefaultGameSpeedHard;
    public float Pro = Defs.kDefaultGameSpeedPro;
}

public class VideoReward
{
    /// <summary>
    /// GetVideoReward picks, among entries whose MinRank does not exceed the player's rank, the one
    /// with the highest MinRank.
    /// </summary>
    public int MinRank;
    public string Reward;
    public string Text;
}
