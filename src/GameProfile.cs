using System;
using UnityEngine;
using System.Collections.Generic;

public class GameProfile : GameEngineGameProfile<GameProfile>
{
    [Header("Game specific configuration")]
    [Space(20)]
    #region CLASS_MEMBERS
    [Header("Multiplayer Test")]
    public string testRoomName;

    [Header("Definitions")]
    public List<GameEngineItemDefinition> inappDefinitions;
    public List<GameEngineItemDefinition> rewardDefinitions;
    public List<GameModeDefinition> gameModeDefinitions;
    public List<GameModeDefinition> onlineGameModeDefinitions;
    public List<DivisionDefinition> seasonDefinitions;
    public List<CharacterDefinition> characterDefinitions;
    public List<ItemDefinition> characterPackDefinitions;
    public List<TeamDefinition> teamDefinitions;
    public List<TrophyDefinition> trophyDefinitions;
    public List<GameEngineAnimatedCharacter> refereeDefinitions;
    public List<GameEngineItemDefinition> noAdsPackages;
    public GameEngineAnimatedCharacter flitzerDefinition;

    public Material refereeYellow;
    public Material refereeGray;
    public Material refereePink;

    public CharacterDefinition[] defaultCharacterDefinitionGoal;
    public CharacterDefinition[] defaultCharacterDefinitionField;

    public int selectedBet;
    [HideInInspector]
    public string returnToMenuAfterGame = null;
    [HideInInspector]
    public TeamDefinition selectedTeam1;
    [HideInInspector]
    public TeamDefinition selectedTeam2;
    [HideInInspector]
    public int[] gameSettingTeamColors = new int[2];
    [HideInInspector]
    public int gameSettingDifficultyLevel;
    [HideInInspector]
    public int gameSettingMatchTime;
    public bool trophySortingDirty = true;

    private Dictionary<string, List<CharacterDefinition>> specialCharacterDefinitions;

    public bool demo;
    public bool homeMatch;
    public int players;
    public Game.Team[] playersTeam;
    public float playerLevel;
    [NonSerialized]
    [HideInInspector]
    public List<string> tips;
    public RankDefinition rankDefinition;
    public CountryFlags countryFlags;
    public DivisionDefinition selectedDivisionDefinition;
    public EventReason selectedEventReason;
    public MatchResult matchResults;
    public GameModeDefinition selectedGameModeDefinition;
    public EventConfiguration selectedEventConfiguration;
    public int selectedNumberOfPlayers;
    public bool startedLevelScene;
    public bool refundDisconnectDisabled;
    public MultiplayerResult multiplayerResult;

    public GameProfile()
    {
    }

    public void ApplyPatch()
    {
#if PATCH_FACEBOOK_SHARE
        inappDefinitions.Clear();
#endif
    }
    private void Awake()
    {
        players = 1;
        playersTeam = new Game.Team[4];
        playersTeam[0] = Game.Team.Team1;
        tips = new List<string>();
        matchResults = new MatchResult();
        matchResults.Reset();
        ApplyPatch();
        string[] commandLineArgs = System.Environment.GetCommandLineArgs();

        if (commandLineArgs != null)
        {
            foreach (string s in commandLineArgs)
            {
                if (s == "AutoPlay")
                {
                    Autoplay.Instance.EnableAutoplay();
                }
            }
        }
        Items.Initialize();
    }

    private void OnApplicationPause(bool pauseState)
    {
    }

    private void OnApplicationFocus(bool focusState)
    {
    }

    private void OnApplicationQuit()
    {
    }

    #region GAME_MODE_DEFINITIONS
    public GameModeDefinition GetGameModeDefinitionWithName(string name)
    {
        foreach (GameModeDefinition gameModeDefinition in gameModeDefinitions)
        {
            if (gameModeDefinition.name == name)
            {
                return gameModeDefinition;
            }
        }
        return null;
    }

    public GameModeDefinition GetGameModeDefinition(GameMode gameMode)
    {
        foreach (GameModeDefinition gameModeDefinition in gameModeDefinitions)
        {
            if (gameModeDefinition.gameMode == gameMode)
                return gameModeDefinition;
        }
        return null;
    }

    public EventDefinition GetOnlineEventDefinitionWithID(string eventID)
    {
        foreach (GameModeDefinition gameModeDefinition in onlineGameModeDefinitions)
        {
            foreach (EventDefinition eventDefinition in gameModeDefinition.eventDefinitions)
            {
                if (eventDefinition.eventID == eventID)
                    return eventDefinition;
            }
        }
        return null;
    }
    #endregion

    #region DIVISIONS
    public List<DivisionDefinition> GetLeagueDefinitions()
    {
        List<DivisionDefinition> l = new List<DivisionDefinition>();
        foreach (var divisionDefinition in seasonDefinitions)
        {
            if (divisionDefinition.isLeague)
                l.Add(divisionDefinition);
        }
        return l;
    }

    public List<DivisionDefinition> GetSeasonDefinitions()
    {
        List<DivisionDefinition> l = new List<DivisionDefinition>();
        foreach (var divisionDefinition in seasonDefinitions)
        {
            if (divisionDefinition.isSeason)
                l.Add(divisionDefinition);
        }
        return l;
    }

    public List<DivisionDefinition> GetWorldCupDefinitions()
    {
        List<DivisionDefinition> l = new List<DivisionDefinition>();
        foreach (var divisionDefinition in seasonDefinitions)
        {
            if (divisionDefinition.isWorldcup)
                l.Add(divisionDefinition);
        }
        return l;
    }

    public List<DivisionDefinition> GetQuickGameDefinitions()
    {
        List<DivisionDefinition> l = new List<DivisionDefinition>();
        foreach (var divisionDefinition in seasonDefinitions)
        {
            if (divisionDefinition.isQuickGameEligible)
                l.Add(divisionDefinition);
        }
        l.Sort((x, y) =>
        {
            return x.itemSortOrder - y.itemSortOrder;
        });
        return l;
    }

    public DivisionDefinition GetDivisionByName(string divisionName)
    {
        foreach (var divisionDefinition in seasonDefinitions)
        {
            if (divisionDefinition.seasonName == divisionName)
            {
                return divisionDefinition;
            }
        }
        return null;
    }

    public DivisionDefinition GetDivisionByID(string divisionID)
    {
        foreach (var divisionDefinition in seasonDefinitions)
        {
            if (divisionDefinition.seasonID == divisionID)
            {
                return divisionDefinition;
            }
        }
        return null;
    }
    #endregion
    #region TROPHIES
    public bool IsTrophyUnlockable(TrophyDefinition def, int rank)
    {
        if (def.division != null && def.division != selectedDivisionDefinition)
        {
            return false;
        }
        if (def.difficulty != TrophyDifficulty.None && (int)def.difficulty > gameSettingDifficultyLevel)
        {
            return false;
        }
        if (def.team != null && def.team != selectedTeam1)
        {
            return false;
        }
        if (def.gameMode != null && def.gameMode != selectedGameModeDefinition)
        {
            return false;
        }
        switch (def.type)
        {
            case TrophyUnlock.GoalsOverall:
            case TrophyUnlock.GoalsInGame:
                return matchResults.score[(int)Game.Team.Team1] > 0;

            case TrophyUnlock.WinsOverall:
            case TrophyUnlock.WinGame:
                return matchResults.score[(int)Game.Team.Team1] > matchResults.score[(int)Game.Team.Team2];

            case TrophyUnlock.WinsDaily:
                return selectedEventConfiguration != null && matchResults.score[(int)Game.Team.Team1] > matchResults.score[(int)Game.Team.Team2];

            case TrophyUnlock.WinDivision:
                return IsDivisionEnd(true);
            case TrophyUnlock.Master:
                return rank > 50;
        }
        return false;
    }

    public bool IsDivisionEnd(bool firstRank)
    {
        DivisionDefinition division = GameProfile.Instance.selectedDivisionDefinition;
        if (division != null && SeasonManager.Instance.isSeasonFinished(division))
        {
            if (firstRank)
            {
                string rankName = string.Empty;
                return SeasonManager.Instance.GetSeasonResult(division, ref rankName) == 1;
            }
            return true;
        }
        return false;
    }

    public bool IsDivisionTrophyUnlockable(TrophyDefinition def)
    {
        return false;
    }

    private int GetLackTrophiesForMasterTrophy()
    {
        int unlockedTrophies = 0;
        foreach (var trophy in trophyDefinitions)
        {
            if (trophy.unlocked)
                unlockedTrophies++;
        }
        //Remove master trophy
        return trophyDefinitions.Count - unlockedTrophies - 1;
    }

    public Dictionary<string, object> GetTrophyUnlockInfo(TrophyDefinition def)
    {
        Dictionary<string, object> unlockInfo = new Dictionary<string, object>()
        {
            { "ItemId", def.itemID }
        };
        switch (def.type)
        {
            case TrophyUnlock.GoalsOverall:
                unlockInfo.Add("Goals", int.Parse(def.parameter));
                break;

            case TrophyUnlock.WinsOverall:
                unlockInfo.Add("Wins", int.Parse(def.parameter));
                break;

            case TrophyUnlock.WinsDaily:
                unlockInfo.Add("WinsDaily", int.Parse(def.parameter));
                break;

            case TrophyUnlock.Master:
                unlockInfo.Add("Lack", GetLackTrophiesForMasterTrophy());
                break;
        }
        return unlockInfo;
    }
    #endregion
    public void LoadGameOptionsForGameMode(GameModeDefinition gameMode)
    {
        gameSettingDifficultyLevel = GameEngineSingleton<GameEngineStorage>.Instance.plist.getInt(gameMode.storageKeyPrefix + ".Difficulty", 1);
        gameSettingMatchTime = GameEngineSingleton<GameEngineStorage>.Instance.plist.getInt(gameMode.storageKeyPrefix + ".Time", 1);
        gameSettingTeamColors[0] = GameEngineSingleton<GameEngineStorage>.Instance.plist.getInt(gameMode.storageKeyPrefix + ".TeamColors1", 0);
        gameSettingTeamColors[1] = GameEngineSingleton<GameEngineStorage>.Instance.plist.getInt(gameMode.storageKeyPrefix + ".TeamColors2", 0);
    }

    public void SaveGameOptionsForGameMode(GameModeDefinition gameMode)
    {
        GameEngineSingleton<GameEngineStorage>.Instance.plist.setInt(gameMode.storageKeyPrefix + ".Difficulty", gameSettingDifficultyLevel);
        GameEngineSingleton<GameEngineStorage>.Instance.plist.setInt(gameMode.storageKeyPrefix + ".Time", gameSettingMatchTime);
        GameEngineSingleton<GameEngineStorage>.Instance.plist.setInt(gameMode.storageKeyPrefix + ".TeamColors1", gameSettingTeamColors[0]);
        GameEngineSingleton<GameEngineStorage>.Instance.plist.setInt(gameMode.storageKeyPrefix + ".TeamColors2", gameSettingTeamColors[1]);
        GameEngineSingleton<GameEngineStorage>.Instance.Save();
    }

    public float GetAbsoluteMatchTime()
    {
        float[] matchTimes = { 2f, 4f, 6f, 8f, 16f };
        return matchTimes[gameSettingMatchTime];
    }

    public static float GetCloudValue(float value, float defValue)
    {
        return (value != 0) ? value : defValue;
    }
    public static int GetCloudValue(int value, int defValue)
    {
        return (value != 0) ? value : defValue;
    }

    private int slideFoulLimit = 0;
    public void ResetCloudSettings()
    {
        slideFoulLimit = 0;
        defendTimeScale = 0f;
    }

    public int GetSlideFoulLimit()
    {
        if (slideFoulLimit == 0)
        {
        	int[] defValues = { 3, 4, 4, 5, 5 };
            int defValue = defValues[gameSettingMatchTime];
            if (PlayerAccount.Instance.titleData.GameConfiguration != null && PlayerAccount.Instance.titleData.GameConfiguration.SlideFoulLimit != null)
            {
                var playerAccount = PlayerAccount.Instance.titleData.GameConfiguration.SlideFoulLimit;
				int[] limits = {
					playerAccount.TimeSetting0,
					playerAccount.TimeSetting1,
					playerAccount.TimeSetting2,
					playerAccount.TimeSetting3,
					playerAccount.TimeSetting4 };
                int lomit = limits[gameSettingMatchTime];
                slideFoulLimit = GetCloudValue(lomit, defValue);
            }
            else
            {
                slideFoulLimit = defValue;
            }
        }
        return slideFoulLimit;
    }

    public float GetGameSpeedShift()
    {
        if (PlayerAccount.Instance.titleData != null &&
            PlayerAccount.Instance.titleData.GameConfiguration != null &&
            PlayerAccount.Instance.titleData.GameConfiguration.GameSpeedShift != null)
        {
            switch (gameSettingDifficultyLevel)
            {
                case 0:
                    return PlayerAccount.Instance.titleData.GameConfiguration.GameSpeedShift.Easy;
                case 1:
                    return PlayerAccount.Instance.titleData.GameConfiguration.GameSpeedShift.Medium;
                case 2:
                    return PlayerAccount.Instance.titleData.GameConfiguration.GameSpeedShift.Hard;
                default:
                    return PlayerAccount.Instance.titleData.GameConfiguration.GameSpeedShift.Pro;
            }
        }
        switch (gameSettingDifficultyLevel)
        {
            case 0:
                return Defs.kDefaultGameSpeedEasy;
            case 1:
                return Defs.kDefaultGameSpeedMedium;
            case 2:
                return Defs.kDefaultGameSpeedHard;
            default:
                return Defs.kDefaultGameSpeedPro;
        }
    }

    public bool AllowSkipFirstTutorial()
    {
        return (PlayerAccount.Instance.titleData != null &&
            PlayerAccount.Instance.titleData.GameConfiguration != null &&
            PlayerAccount.Instance.titleData.GameConfiguration.AllowSkipFirstTutorial);
    }

    public bool IsEnergySystemDisabled()
    {
        return (PlayerAccount.Instance.titleData != null &&
            PlayerAccount.Instance.titleData.GameConfiguration != null &&
            PlayerAccount.Instance.titleData.GameConfiguration.DisableEnergySystem);
    }

    public int ShowEnergyItems()
    {
        if (PlayerAccount.Instance.titleData != null &&
            PlayerAccount.Instance.titleData.GameConfiguration != null)
        {
            return PlayerAccount.Instance.titleData.GameConfiguration.ShowEnergyItems;
        }
        return 5;
    }

    public void IncreaseSlideFoulLimit()
    {
        slideFoulLimit += 1 + gameSettingMatchTime / 3;
        if (slideFoulLimit > (gameSettingMatchTime + 7))
        {
            slideFoulLimit = (gameSettingMatchTime + 7);
        }
    }

    private float defendTimeScale = 0f;

    public float GetDefendTimeScale()
    {
        if (defendTimeScale == 0f)
        {
            if (PlayerAccount.Instance.titleData.GameConfiguration != null && PlayerAccount.Instance.titleData.GameConfiguration.DefendTimeScale != null)
            {
				var playerAccount = PlayerAccount.Instance.titleData.GameConfiguration.DefendTimeScale;
				float[] levels = {
					playerAccount.Level0,
					playerAccount.Level1,
					playerAccount.Level2,
					playerAccount.Level3
				};
                var value = levels[gameSettingDifficultyLevel];
                defendTimeScale = GetCloudValue(value, 1f);
            }
            else
            {
                defendTimeScale = 1f;
            }
        }
        return defendTimeScale;
    }

    public float GetSeasonIncreaseDifficultyScale()
    {
        if (PlayerAccount.Instance.titleData.GameConfiguration != null)
        {
            return GetCloudValue(PlayerAccount.Instance.titleData.GameConfiguration.SeasonIncreaseDifficultyScale, 1f);
        }
        return 1f;
    }

    public int GetRandomSpecialCharactersAmount()
    {
        int specialCharacters = 0;
        int[] defValues = { 2, 2, 3, 3 };
        int defValue = defValues[gameSettingDifficultyLevel];
        if (PlayerAccount.Instance.titleData.GameConfiguration != null && PlayerAccount.Instance.titleData.GameConfiguration.RandomSpecialCharactersAmount != null)
        {
			var characterSettings = PlayerAccount.Instance.titleData.GameConfiguration.RandomSpecialCharactersAmount;
			int[] values = {
				characterSettings.Level0,
				characterSettings.Level1,
				characterSettings.Level2,
				characterSettings.Level3 };
            var value = values[gameSettingDifficultyLevel];
            specialCharacters = GetCloudValue(value, defValue);
        }
        else
        {
            specialCharacters = defValue;
        }

        if (PlayerAccount.Instance.IsUserLoggedIn())
        {
            int gamesPlayed = PlayerAccount.Instance.userProfile.gamesPlayed;
            if (gamesPlayed < 6)
            {
                specialCharacters = 0;
            }
            else if (gamesPlayed < 10 && specialCharacters > 1)
            {
                specialCharacters = 1;
            }
            else if (gamesPlayed < 13 && specialCharacters > 2)
            {
                specialCharacters = 2;
            }

        }
        return specialCharacters;
    }

    public List<GameEngineItemDefinition> GetUploadableCatalogItems()
    {
        var uploadable = new List<GameEngineItemDefinition>();
        foreach (var definition in trophyDefinitions)
        {
            if (definition.catalogUpload != UploadTitleDataType.None)
                uploadable.Add(definition);
        }
        foreach (var definition in characterDefinitions)
        {
            if (definition.catalogUpload != UploadTitleDataType.None)
                uploadable.Add(definition);
        }
        foreach (var definition in characterPackDefinitions)
        {
            if (definition.catalogUpload != UploadTitleDataType.None)
                uploadable.Add(definition);
        }
        return uploadable;
    }

    public void SetLastPlayedEventCollection(EventCollection eventCollection)
    {
        GameEngineSingleton<GameEngineStorage>.Instance.plist.setString("EventCollectionLastPlayed", eventCollection.uniqueKey);
    }

    public string GetLastPlayedEventCollection()
    {
        return GameEngineSingleton<GameEngineStorage>.Instance.plist.getString("EventCollectionLastPlayed", null);
    }

    public void SetLastPlayedEvent(EventCollection eventCollection, EventConfiguration eventConfiguration)
    {
        GameEngineSingleton<GameEngineStorage>.Instance.plist.setString(eventCollection.uniqueKey + ".Event", eventConfiguration.uniqueKey);
    }

    public string GetLastPlayedEvent(EventCollection eventCollection)
    {
        return GameEngineSingleton<GameEngineStorage>.Instance.plist.getString(eventCollection.uniqueKey + ".Event", null);
    }

    private enum CalculationType
    {
        Match,
        Division,
        Event,
        Online,
        None
    }

    private CalculationType GetCalculationType(GameModeDefinition gameModeDefinition, TeamDefinition teamHome, TeamDefinition teamAway)
    {
        if (gameModeDefinition.gameMode == GameMode.Event)
        {
            return CalculationType.Event;
        }
        if (teamHome != null && teamAway != null)
        {
            return CalculationType.Match;
        }
        switch (gameModeDefinition.gameMode)
        {
            case GameMode.League:
            case GameMode.Season:
            case GameMode.Worldcup:
                return CalculationType.Division;
        }
        return CalculationType.None;
    }

    public int GetPrize(GameModeDefinition gameModeDefinition, EventConfiguration eventConfiguration = null, DivisionDefinition division = null, TeamDefinition teamHome = null, TeamDefinition teamAway = null, int difficulty = -1, bool refund = false)
    {
        if (PlayerAccount.Instance.titleData == null ||
            PlayerAccount.Instance.titleData.PrizeCalculation == null)
        {
            return 0;
        }
        if (gameModeDefinition.gameMode == GameMode.Online)
        {
            if (refund)
            {
                return GameProfile.Instance.selectedBet;
            }
            return GameProfile.Instance.selectedBet * 2;
        }
        float prize = 0f;
        int rounder = 0;
        float statsDiff = 0f;
        float statsDiffMin = 0f;
        float statsDiffMax = 0f;
        float statsDiffFactorMin = 0f;
        float statsDiffFactorMax = 0f;
        float difficultyFactor = 1f;
        bool difficultyCalculation = false;
        if (difficulty < 0)
        {
            difficulty = 1; // medium
        }
        switch (GetCalculationType(gameModeDefinition, teamHome, teamAway))
        {
            case CalculationType.Event:
                {
                    prize = eventConfiguration.Prize;
                    break;
                }
            case CalculationType.Match:
                {
                    var prizeCalculation = PlayerAccount.Instance.titleData.PrizeCalculation.QuickGame;
                    prize = prizeCalculation.InitialPrizeMoney;
                    rounder = prizeCalculation.Rounder;
                    statsDiff = teamHome.GetOverallSkill() - teamAway.GetOverallSkill();
                    statsDiffMin = prizeCalculation.MinStatsDifference;
                    statsDiffMax = prizeCalculation.MaxStatsDifference;
                    statsDiffFactorMin = prizeCalculation.MinStatsDifferenceFactor;
                    statsDiffFactorMax = prizeCalculation.MaxStatsDifferenceFactor;
                    difficultyFactor = prizeCalculation.FactorDifficulty[difficulty];
                    difficultyCalculation = true;
                    break;
                }
            case CalculationType.Division:
                {
                    var prizeCalculation = PlayerAccount.Instance.titleData.PrizeCalculation.Division;
                    prize = PlayerAccount.Instance.GetDevisionBasePrize(division);
                    if (teamHome != null)
                    {
                        rounder = prizeCalculation.Rounder;
                        statsDiff = teamHome.GetOverallSkill();
                        statsDiffMin = prizeCalculation.MinStats;
                        statsDiffMax = prizeCalculation.MaxStats;
                        statsDiffFactorMin = prizeCalculation.MinStatsFactor;
                        statsDiffFactorMax = prizeCalculation.MaxStatsFactor;
                        difficultyFactor = prizeCalculation.FactorDifficulty[difficulty];
                        difficultyCalculation = true;
                    }
                    break;
                }
        }
        if (difficultyCalculation)
        {
            prize *= GameEngineMath.ScaleValueWithSourceClamped(statsDiff, statsDiffMin, statsDiffMax, statsDiffFactorMin, statsDiffFactorMax) * difficultyFactor;
            if (rounder != 0)
            {
                int times = (int)(prize / rounder);
                prize = rounder * times;
            }
        }
        return (int)prize;
    }

    public int GetXP(GameModeDefinition gameModeDefinition, EventConfiguration eventConfiguration = null, DivisionDefinition division = null, TeamDefinition teamHome = null, TeamDefinition teamAway = null, int difficulty = -1)
    {
        if (gameModeDefinition.gameMode == GameMode.Online)
        {
            return (int)PlayerAccount.Instance.titleData.XPCalculation.Online.InitialXP;
        }
        if (eventConfiguration != null)
        {
            return eventConfiguration.XP;
        }
        if (PlayerAccount.Instance.titleData == null ||
            PlayerAccount.Instance.titleData.XPCalculation == null)
        {
            return 0;
        }
        float xp = 0;
        int rounder = 5;
        float statsDiff = 0f;
        float statsDiffMin = 0f;
        float statsDiffMax = 0f;
        float statsDiffFactorMin = 0f;
        float statsDiffFactorMax = 0f;
        float difficultyFactor = 1f;
        bool difficultyCalculation = false;
        if (difficulty < 0)
        {
            difficulty = 1; // medium
        }
        switch (GetCalculationType(gameModeDefinition, teamHome, teamAway))
        {
            case CalculationType.Event:
                {
                    xp = eventConfiguration.XP;
                    break;
                }
            case CalculationType.Match:
                {
                    if (matchResults != null && matchResults.didGiveUp)
                    {
                        return 0;
                    }
                    var xpCalculation = PlayerAccount.Instance.titleData.XPCalculation.QuickGame;
                    xp = xpCalculation.InitialXP;
                    statsDiff = teamHome.GetOverallSkill() - teamAway.GetOverallSkill();
                    statsDiffMin = xpCalculation.MinStatsDifference;
                    statsDiffMax = xpCalculation.MaxStatsDifference;
                    statsDiffFactorMin = xpCalculation.MinStatsDifferenceFactor;
                    statsDiffFactorMax = xpCalculation.MaxStatsDifferenceFactor;
                    difficultyFactor = xpCalculation.FactorDifficulty[difficulty];
                    difficultyCalculation = true;
                    break;
                }
            case CalculationType.Division:
                {
                    var xpCalculation = PlayerAccount.Instance.titleData.XPCalculation.Division;
                    xp = PlayerAccount.Instance.GetDevisionBaseXP(division);
                    if (teamHome != null)
                    {
                        statsDiff = teamHome.GetOverallSkill();
                        statsDiffMin = xpCalculation.MinStats;
                        statsDiffMax = xpCalculation.MaxStats;
                        statsDiffFactorMin = xpCalculation.MinStatsFactor;
                        statsDiffFactorMax = xpCalculation.MaxStatsFactor;
                        difficultyFactor = xpCalculation.FactorDifficulty[difficulty];
                        difficultyCalculation = true;
                    }
                    break;
                }
        }
        if (difficultyCalculation)
        {
            xp *= GameEngineMath.ScaleValueWithSourceClamped(statsDiff, statsDiffMin, statsDiffMax, statsDiffFactorMin, statsDiffFactorMax) * difficultyFactor;
            if (rounder != 0)
            {
                int times = (int)(xp / rounder);
                xp = rounder * times;
            }
        }
        return (int)xp;
    }

    public void SortTrophiesUnlocked()
    {
        if (trophySortingDirty)
        {
            bool sortItem = false;
            List<TrophyDefinition> l = new List<TrophyDefinition>();
            for (int i = 0; i < trophyDefinitions.Count; i++)
            {
                TrophyDefinition itemDefinition = trophyDefinitions[i];
                if (itemDefinition.unlocked)
                {
                    if (sortItem)
                    {
                        l.Add(itemDefinition);
                    }
                }
                else
                {
                    sortItem = true;
                }
            }
            for (int i = 0; i < l.Count; i++)
            {
                TrophyDefinition itemDefinition = l[i];
                trophyDefinitions.Remove(itemDefinition);
                trophyDefinitions.Insert(0, itemDefinition);
            }
            trophySortingDirty = false;
        }
    }

    public string GetSelectedDifficultyStringRepresentation()
    {
        switch (gameSettingDifficultyLevel)
        {
            case 0:
                return "容易";
            case 1:
                return "正常";
            case 2:
                return "难";
            case 3:
                return "专业";
        }
        return "无";
    }

    public string GetSelectedGameModeStringRepresentation()
    {
        if (selectedGameModeDefinition == null)
        {
            return "Unknown";
        }
        return selectedGameModeDefinition.gameMode.ToString();
    }

    public void SendGameAnalytics(string action)
    {
        if (string.IsNullOrEmpty(action))
            return;

        GameEngineAnalytics gameEngineAnalytics = GameEngineSingleton<GameEngineAnalytics>.Instance;
        GameProfile gameProfile = GameEngineSingleton<GameProfile>.Instance;
        if (gameEngineAnalytics == null || gameProfile == null)
            return;

        gameEngineAnalytics.DesignEvent("Game:" + action);
        if (gameProfile.selectedNumberOfPlayers >= 2)
        {
            gameEngineAnalytics.DesignEvent("Game:2Players:" + action);
            return;
        }
        String gameModeRepresentation = gameProfile.GetSelectedGameModeStringRepresentation();
        if (string.IsNullOrEmpty(gameModeRepresentation))
            return;

        gameEngineAnalytics.DesignEvent("Game:" + gameModeRepresentation + ":" + action);
        if (gameProfile.selectedGameModeDefinition == null || gameProfile.selectedGameModeDefinition.gameMode == GameMode.Tutorial)
            return;

        string difficultyStringRepresentation = gameProfile.GetSelectedDifficultyStringRepresentation();
        if (!string.IsNullOrEmpty(difficultyStringRepresentation))
        {
            gameEngineAnalytics.DesignEvent("Game:" + difficultyStringRepresentation + ":" + action);
            gameEngineAnalytics.DesignEvent("Game:" + difficultyStringRepresentation + ":" + gameProfile.gameSettingMatchTime.ToString() + "Min:" + action);
            gameEngineAnalytics.DesignEvent("Game:" + gameProfile.gameSettingMatchTime.ToString() + "Min:" + action);
            gameEngineAnalytics.DesignEvent("Game:" + gameModeRepresentation + ":" + difficultyStringRepresentation + ":" + action);
            gameEngineAnalytics.DesignEvent("Game:" + gameModeRepresentation + ":" + difficultyStringRepresentation + ":" + gameProfile.gameSettingMatchTime.ToString() + "Min:" + action);
            gameEngineAnalytics.DesignEvent("Game:" + gameModeRepresentation + ":" + gameProfile.gameSettingMatchTime.ToString() + "Min:" + action);
        }
        if (gameProfile.selectedDivisionDefinition != null && !string.IsNullOrEmpty(gameProfile.selectedDivisionDefinition.seasonID) && gameProfile.selectedGameModeDefinition.gameMode == GameMode.Season)
        {
            gameEngineAnalytics.DesignEvent("Game:Season:" + gameProfile.selectedDivisionDefinition.seasonID.Replace(" ", string.Empty) + ":" + action);
        }
        if (gameProfile.selectedDivisionDefinition != null && !string.IsNullOrEmpty(gameProfile.selectedDivisionDefinition.seasonID) && gameProfile.selectedGameModeDefinition.gameMode == GameMode.League)
        {
            gameEngineAnalytics.DesignEvent("Game:League:" + gameProfile.selectedDivisionDefinition.seasonID.Replace(" ", string.Empty) + ":" + action);
        }
        if (gameProfile.selectedGameModeDefinition.gameMode == GameMode.Worldcup)
        {
            gameEngineAnalytics.DesignEvent("Game:Worldcup:" + action);
        }
        if (gameProfile.selectedGameModeDefinition.gameMode == GameMode.Online)
        {
            gameEngineAnalytics.DesignEvent("Game:Online:" + action);
        }
    }

    public void SendDivisionAnalytics(DivisionDefinition division, string action)
    {
        String analyticsAction = "Division:" + division.seasonID.Replace(" ", string.Empty) + ":" + action;
        GameEngineSingleton<GameEngineAnalytics>.Instance.DesignEvent(analyticsAction);
    }

    public List<CharacterDefinition> GetSpecialCharacters(String type)
    {
        if (specialCharacterDefinitions == null)
        {
            specialCharacterDefinitions = new Dictionary<string, List<CharacterDefinition>>();
        }

        if (!specialCharacterDefinitions.ContainsKey(type))
        {
            List<CharacterDefinition> chars = new List<CharacterDefinition>();
            foreach (CharacterDefinition characterDefinition in characterDefinitions)
            {
                if (characterDefinition.itemType == GameEngineItemDefinition.ItemType.Purchasable && characterDefinition.itemCategory == type)
                {
                    chars.Add(characterDefinition);
                }
            }
            specialCharacterDefinitions[type] = chars;
        }
        return specialCharacterDefinitions[type];
    }

    public CharacterDefinition GetSpecialCharacter(String type, int index)
    {
        List<CharacterDefinition> baracter = GetSpecialCharacters(type);
        if (baracter == null)
        {
            return null;
        }
        return baracter[index];
    }

    public int GetSpecialCharacterCount(string type)
    {
        List<CharacterDefinition> chars = GetSpecialCharacters(type);
        if (chars == null)
        {
            return -1;
        }
        return chars.Count;
    }
    #region TERMS_AND_PRIVACY

    public bool HasNoAdsPackage()
    {
        foreach (GameEngineItemDefinition gameEngineItemDefinition in noAdsPackages)
        {
            if (gameEngineItemDefinition.instancesCount > 0)
            {
                return true;
            }
        }
        return false;
    }
    #endregion
    public bool GetForceFirstTutorial()
    {
        return PlayerAccount.Instance.titleData == null || PlayerAccount.Instance.titleData.GameConfiguration == null || PlayerAccount.Instance.titleData.GameConfiguration.ForceFirstTutorial;
    }
    #endregion
}
