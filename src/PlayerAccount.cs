/*
 * Extends the engine's player account with game rules layered on cloud scripts: it starts and
 * finishes matches and events by sending fees, teams, scores, XP and trophy data to server
 * functions, and it keeps a local spin-wheel configuration refreshed from those replies. Lookups
 * on title data give per-division prizes, XP and video lock counts, with fallbacks when a division
 * has no entry. Inventory checks decide ad and energy behaviour, and received user data triggers a
 * recount of which purchased players each team may field. StartMatch and FinishMatch read their
 * selections from the GameProfile singleton, so those selections must be set before either runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PlayFab;
using PlayFab.ClientModels;

public class PlayerAccount : GameEnginePlayerAccount<PlayerAccount>
{
    /// <summary>
    /// Cleared when the FinishedMatch reply arrives; while it is true, CanSend returns false.
    /// </summary>
    bool sendingActive = false;
    /// <summary>
    /// The spin methods never leave this null: each path that replaces it falls back to a fresh
    /// default whose two entries cannot spin.
    /// </summary>
    public PlayerAccountSpinConfigurations spinConfigurations;

    public override void Awake()
    {
        // Built before base.Awake so the field is already set during any start-up work the base
        // class performs.
        spinConfigurations = new PlayerAccountSpinConfigurations();
        base.Awake();
    }

    public override void OnPlayerLoggedIn(GameEnginePlayerAccountLoginResult loginResult)
    {
        base.OnPlayerLoggedIn(loginResult);
    }

    public override void OnPlayerLogin(GameEnginePlayerAccountLoginResult result)
    {
        base.OnPlayerLogin(result);

        // Fetches the spin configuration after the base login handling has run.
        SpinUpdateConfigurations();
    }

    public override void OnAccountInfoUpdated()
    {
        base.OnAccountInfoUpdated();

        // Analytics dimensions are set only for logged-in users: dimension 1 holds the account
        // type and dimension 2 the league name derived from the current XP.
        if (GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn() == true)
        {
            if (GameEngineSingleton<PlayerAccount>.Instance.IsGuest() == true)
            {
                GameEngineSingleton<GameEngineAnalytics>.Instance.SetCustomDimension(1, "Guest");
            } else
            {
                GameEngineSingleton<GameEngineAnalytics>.Instance.SetCustomDimension(1, "Registered");
            }

            GameEngineSingleton<GameEngineAnalytics>.Instance.SetCustomDimension(2, GameEngineSingleton<GameProfile>.Instance.rankDefinition.GetRankInfo(GameEngineSingleton<PlayerAccount>.Instance.userProfile.xp).league.name);
        }
    }

    public override void OnUserDataReceived(Dictionary<string, UserDataRecord> userData, Dictionary<string, UserDataRecord> userReadOnlyData)
    {
        base.OnUserDataReceived(userData, userReadOnlyData);
        GameEngineSingleton<TeamManager>.Instance.OnUserDataReceived(userData, userReadOnlyData);
        GameEngineSingleton<SeasonManager>.Instance.OnUserDataReceived(userData, userReadOnlyData);

        // Runs last, after the base class and both managers have handled the new data.
        UpdateDeployedPlayers();
    }

    /// <summary>
    /// Sends the event fee in currency CN, with CheckFundsOnly passed through. An InsufficientFunds
    /// key in the reply, or a wallet (the coins shown, which pay the fee) short of the fee, reports
    /// the configured fee and returns, so onReadyToStart is not called in that case.
    /// </summary>
    public void PrepareStartEvent(EventConfiguration eventConfiguration, bool checkFundsOnly, Action onReadyToStart, Action<int> onInsufficientCoins, Action _error)
    {
        ExecuteCloudScript("PrepareStartEvent",
            new Dictionary<string, object> { { "Fee", eventConfiguration.Fee }, { "Currency", "CN" }, { "CheckFundsOnly", checkFundsOnly }, { "Event", eventConfiguration.uniqueKey } },
            delegate (GameEnginePlayerAccountExecuteCloudScriptResult result, Dictionary<string, object> resultArguments) {
                // Because && binds tighter than ||, the wallet check still runs when
                // resultArguments is null; for example, a fee of 100 with 80 CN reports
                // insufficient coins even if the reply carries no flag.
                if (resultArguments != null && resultArguments.ContainsKey("InsufficientFunds") || GameEngineStoreItem.GetWalletBalance("CN") < eventConfiguration.Fee)
                {
                    onInsufficientCoins(eventConfiguration.Fee);
                    return;
                }

                // When the reply carries DisableDisconnectRefunds, its boolean is copied to
                // GameProfile before onReadyToStart runs.
                if (resultArguments != null && resultArguments.ContainsKey("DisableDisconnectRefunds"))
                {
                    GameEngineSingleton<GameProfile>.Instance.refundDisconnectDisabled = (bool)resultArguments["DisableDisconnectRefunds"];
                }

                onReadyToStart();
            },
            delegate (GameEnginePlayerAccountErrorExecuteCloudScript error)
            {
                if (_error != null)
                {
                    _error();
                }                
            }
        );
    }

    public void StartEvent(EventConfiguration eventConfiguration, NetworkPlayer opponentPlayer, EventReason eventReason, Action onReadyToStart, Action<int> onInsufficientCoins, Action _error)
    {

    }

    public void FinishedEvent(EventConfiguration eventConfiguration, MultiplayerResult multiplayerResult, bool doRefund, Action _result, Action _error)
    {

    }

    public override void OnCatalogItemsReceived()
    {
        // The Items singleton processes the catalog before the base class does.
        GameEngineSingleton<Items>.Instance.OnCatalogItemsReceived();
        base.OnCatalogItemsReceived();
    }


    public override void ExecuteCloudScriptParseResultArguments(Dictionary<string, object> dictionary)
    {
        base.ExecuteCloudScriptParseResultArguments(dictionary);
    }

    public virtual void CheckNotifications()
    {
        // In the callback, a player with no available spin but a positive SF balance gets a fresh
        // spin configuration, and the inventory update is raised only if that refresh makes a spin
        // available.
        CheckForNotifications(() => {
            int freeSpins;
            int premiumSpins;
            if (!SpinCanSpin(out freeSpins, out premiumSpins) && GameEngineSingleton<PlayerAccount>.Instance.GetVirtualCurrencyBalance("SF", null) > 0)
            {
                SpinUpdateConfigurations(() =>
                {
                    if (SpinCanSpin(out freeSpins, out premiumSpins))
                    {
                        OnInventoryUpdated();
                    }
                });
            }
        });
    }

    public override void OnItemPurchased(GameEngineItemDefinition item)
    {
        base.OnItemPurchased(item);

        if (item.omitSpinUpdate == false)
        {
            // Refreshes spins after each purchase unless the item opts out; the empty callbacks
            // discard both the result and any error.
            GameEngineSingleton<PlayerAccount>.Instance.SpinUpdateConfigurations(() => { }, (error) => {});
        }
    }

    bool CanSend()
    {
        return sendingActive == false && GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn() == true;
    }

    /// <summary>
    /// Returns the Prize of the division's title-data entry; a null division, an empty itemID or a
    /// missing entry falls back to the initial prize money from PrizeCalculation, cast to int.
    /// </summary>
    public int GetDevisionBasePrize(DivisionDefinition division)
    {
      
        if (division != null && string.IsNullOrEmpty(division.itemID) == false)
        {
            PlayerAccountTitleDataDivision divisionPrice; titleData.Divisions.TryGetValue(division.itemID, out divisionPrice);
            if (divisionPrice != null)
            {
                return divisionPrice.Prize;
            }
        }

        return (int)titleData.PrizeCalculation.Division.InitialPrizeMoney;
    }

    /// <summary>
    /// Uses the same lookup as the prize method but returns XP, falling back to the initial XP from
    /// XPCalculation.
    /// </summary>
    public int GetDevisionBaseXP(DivisionDefinition division)
    {
        if (division != null && string.IsNullOrEmpty(division.itemID) == false)
        {
            PlayerAccountTitleDataDivision divisionXP; titleData.Divisions.TryGetValue(division.itemID, out divisionXP);
            if (divisionXP != null)
            {
                return divisionXP.XP;
            }
        }

        return (int)titleData.XPCalculation.Division.InitialXP;
    }

    /// <summary>
    /// Unlike the prize and XP lookups, this also guards against missing title data or a missing
    /// division table, and returns 0 when nothing matches.
    /// </summary>
    public int GetDivisionVideoLockCount(DivisionDefinition division)
    {
        if (division != null && string.IsNullOrEmpty(division.itemID) == false)
        {
            Debug.Log("mira--PlayAccounnt--ID:"+division.itemID);
            if (titleData != null && titleData.Divisions != null)
            {
                PlayerAccountTitleDataDivision divisionVLC; titleData.Divisions.TryGetValue(division.itemID, out divisionVLC);
                if (divisionVLC != null)
                {
                    Debug.Log("mira--PlayAccounnt:" + divisionVLC.VideoLockCount);
                    return divisionVLC.VideoLockCount;
                }
            }
        }

        Debug.Log("mira--PlayAccounnt:" + 0);
        return 0;
    }

    /// <summary>
    /// Finds the division containing the team by uniqueID and returns that division's per-team
    /// video lock count, or 1 when no division or entry is found.
    /// </summary>
    public int GetDivisionVideoLockCountPerTeam(TeamDefinition team)
    {
        DivisionDefinition division = null;
        foreach(DivisionDefinition divisionDef in GameEngineSingleton<GameProfile>.Instance.seasonDefinitions)
        {
            foreach(TeamDefinition teamDef in divisionDef.teams)
            {
                if(teamDef.uniqueID == team.uniqueID)
                {
                    division = divisionDef;
                    // The break leaves only the inner loop, so scanning continues and a team
                    // listed in several divisions resolves to the last one.
                    break;
                }
            }
        }

        if (division != null)
        {
            
            PlayerAccountTitleDataDivision divisionVLCPer; titleData.Divisions.TryGetValue(division.itemID, out divisionVLCPer);
            if (divisionVLCPer != null)
            {
                return divisionVLCPer.VideoLockCountPerTeam;
            }
        }

        return 1;
    }

    public void UpdateVideoWatchedPerTeam(TeamDefinition teamDefinition)
    {
        GameEngineSingleton<TeamManager>.Instance.SaveTeam(teamDefinition);
    }

    /// <summary>
    /// Returns the division's VTD value, or 0 for a null division, an empty itemID or a missing
    /// entry.
    /// </summary>
    public int GetDivisionVideoLockVTOD(DivisionDefinition division)
    {
        if (division != null && string.IsNullOrEmpty(division.itemID) == false)
        {            
            PlayerAccountTitleDataDivision divisionVTD; titleData.Divisions.TryGetValue(division.itemID, out divisionVTD);
            if (divisionVTD != null)
            {
                return divisionVTD.VTD;
            }
        }

        return 0;
    }

    /// <summary>
    /// Sends StartMatch with the selected teams, difficulty, time, mode, fee and an energy flag,
    /// then routes the reply to at most one of the coin, energy or ready callbacks, or to the
    /// failure callback on a cloud-script error.
    /// </summary>
    public void StartMatch(int bet, Action onReadyToStartMatch, Action<int> onInsufficientCoins, Action<int> onInsufficientEnergy, Action<GameEnginePlayerAccountErrorExecuteCloudScript> onFailedToStartMatch)
    {
        if (ErrorOnInvalidState(onFailedToStartMatch) == true)
        {
            return;
        }

        // The fee comes from the selected event, but online matches replace it with the bet: an
        // event fee of 50 with a bet of 100 in Online mode sends 100.
        var fee = 0;
        if (GameEngineSingleton<GameProfile>.Instance.selectedEventConfiguration != null)
        {
            fee = GameEngineSingleton<GameProfile>.Instance.selectedEventConfiguration.Fee;
        }

        if (GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition.gameMode == GameMode.Online)
        {
            fee = bet;
        }

        // Energy is sent as 1 only when an energy callback is supplied, and only then is an
        // InsufficientEnergy reply acted on.
        Dictionary<string, object> data = new Dictionary<string, object>
        {
            { "Difficulty", GameEngineSingleton<GameProfile>.Instance.gameSettingDifficultyLevel },
            { "Team1", GameEngineSingleton<GameProfile>.Instance.selectedTeam1.nameTeam },
            { "Team2", GameEngineSingleton<GameProfile>.Instance.selectedTeam2.nameTeam },
            { "Time", GameEngineSingleton<GameProfile>.Instance.GetAbsoluteMatchTime() },
            { "GameMode", GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition.itemName },
            { "Fee", fee},
            { "Currency", "CN" },
            { "Energy", onInsufficientEnergy != null ? 1 : 0 }
        };

        GameEngineSingleton<PlayerAccount>.Instance.ExecuteCloudScript(
            "StartMatch",
            data,
            delegate (GameEnginePlayerAccountExecuteCloudScriptResult result, Dictionary<string, object> resultArguments)
            {
                if (resultArguments != null && resultArguments.ContainsKey("PlayerLevel"))
                {
                    GameEngineSingleton<GameProfile>.Instance.playerLevel = float.Parse(resultArguments["PlayerLevel"].ToString());
                }

                // InsufficientFunds takes precedence: a reply carrying both flags reports only
                // coins, with the same fee that was sent.
                if (resultArguments != null && resultArguments.ContainsKey("InsufficientFunds"))
                {
                    onInsufficientCoins(fee);
                }
                else if (onInsufficientEnergy != null && resultArguments != null && resultArguments.ContainsKey("InsufficientEnergy"))
                {
                    onInsufficientEnergy(1);
                }
                else
                {
                    if (onReadyToStartMatch != null)
                    {
                        // The spend is logged to analytics as a negative CN change only on success
                        // and only when a ready callback exists; free matches log nothing.
                        if (fee > 0)
                        {
                            GameEngineSingleton<GameEngineAnalytics>.Instance.VirtualCurrencyChanged(-fee, "CN", null, "Game", GameEngineSingleton<GameProfile>.Instance.GetSelectedGameModeStringRepresentation());
                        }

                        onReadyToStartMatch();
                    }
                }
            },
            delegate (GameEnginePlayerAccountErrorExecuteCloudScript error)
            {
                if (onFailedToStartMatch != null)
                {
                    onFailedToStartMatch(error);
                }
            }
        );
    }

    /// <summary>
    /// Computes the XP and rank change locally, builds the match summary with any newly unlockable
    /// trophies and sends it to FinishedMatch; the reply clears sendingActive and reports prize
    /// money to analytics on a win.
    /// </summary>
    public void FinishMatch(int priceMoney, Action onMatchResultReceived = null, Action<GameEnginePlayerAccountErrorExecuteCloudScript> onMatchResultFailed = null)
    {
        if (ErrorOnInvalidState(onMatchResultFailed) == true)
        {
            return;
        }

        var gameProfile = GameEngineSingleton<GameProfile>.Instance;
        // The pre-match rank is taken from the current XP; both the XP cap and the rank-up flag
        // depend on it.
        var rankBefore = gameProfile.rankDefinition.GetRankInfo(GameEngineSingleton<PlayerAccount>.Instance.userProfile.xp);

        int xp = 0;
        // A player who gave up earns no match XP; otherwise the match XP is capped by LimitXP
        // using the pre-match rank.
        if (gameProfile.matchResults.didGiveUp == false)
        {
            xp += gameProfile.GetXP(gameProfile.selectedGameModeDefinition, gameProfile.selectedEventConfiguration, gameProfile.selectedDivisionDefinition, 
                gameProfile.selectedTeam1, gameProfile.selectedTeam2, gameProfile.gameSettingDifficultyLevel);

            xp = LimitXP(rankBefore.rank, xp);
        }

        // The division-end XP is added after the cap, so it is never limited: with match XP capped
        // at 300 and a 200 bonus, the XP sent is 500.
        if (gameProfile.IsDivisionEnd(true))
        {
            xp += gameProfile.GetXP(gameProfile.selectedGameModeDefinition, null, gameProfile.selectedDivisionDefinition, 
                gameProfile.selectedTeam1, null, GameEngineSingleton<SeasonManager>.Instance.getSeasonDifficulty(gameProfile.selectedDivisionDefinition));
        }

        // The post-match rank uses the current XP plus the gained XP, so RankedUp is true only
        // when that total reaches a higher rank.
        var  rankResult = gameProfile.rankDefinition.GetRankInfo(GameEngineSingleton<PlayerAccount>.Instance.userProfile.xp + xp);

        // This dictionary goes into data before it is filled; the trophy loop below adds to the
        // same object, so its entries appear in what is sent.
        var trophies = new Dictionary<string, Dictionary<string, object>>();

        var data = new Dictionary<string, object>
        {
            { "Difficulty", gameProfile.gameSettingDifficultyLevel },
            { "Team1", gameProfile.selectedTeam1.nameTeam },
            { "Team2", gameProfile.selectedTeam2.nameTeam },
            { "Time", gameProfile.GetAbsoluteMatchTime() },
            { "GameMode", gameProfile.selectedGameModeDefinition.itemName },
            { "Daily", gameProfile.selectedEventConfiguration != null },
            { "GiveUp", gameProfile.matchResults.didGiveUp },
            { "GiveUpRemote", gameProfile.matchResults.didGiveUpRemote },
            { "Result", (int)GameEngineSingleton<GameProfile>.Instance.matchResults.matchResultReason},
            { "Score1", gameProfile.matchResults.score[1] },
            { "Score2", gameProfile.matchResults.score[2] },
            { "Stats1", gameProfile.selectedTeam1.GetOverallSkill() },
            { "Stats2", gameProfile.selectedTeam2.GetOverallSkill() },
            { "Trophies", trophies },
            { "PriceMoney", priceMoney },
            { "LastLeague", rankBefore.league.name },
            { "League", rankResult.league.name },
            { "RankedUp", rankResult.rank > rankBefore.rank },
            { "Rank", rankResult.rank },
            { "LastRank", rankBefore.rank },
            { "XP", xp },
            { "LastXP", GameEngineSingleton<PlayerAccount>.Instance.userProfile.xp }
        };



        // Event matches also send their leaderboard and unique key; Daily is true for any selected
        // event.
        if (gameProfile.selectedEventConfiguration != null)
        {
            data.Add("Leaderboard", gameProfile.selectedEventConfiguration.Leaderboard);
            data.Add("EventUniqueID", gameProfile.selectedEventConfiguration.uniqueKey);
        }

        // When the division finishes, its rank, prize, season name and item ID are added; the
        // prize uses the season difficulty rather than the match setting.
        if (gameProfile.IsDivisionEnd(false) == true)
        {
            string divisionEndMessage = string.Empty;
            var divisionResult = GameEngineSingleton<SeasonManager>.Instance.GetSeasonResult(gameProfile.selectedDivisionDefinition, ref divisionEndMessage);
            data.Add("DivisionFinished", true);
            data.Add("DivisionFinishedRank", divisionResult);
            var divisionPrize = gameProfile.GetPrize(gameProfile.selectedGameModeDefinition, null, gameProfile.selectedDivisionDefinition, gameProfile.selectedTeam1, null, GameEngineSingleton<SeasonManager>.Instance.getSeasonDifficulty(gameProfile.selectedDivisionDefinition), false);
            data.Add("DivisionFinishedPrize", divisionPrize);
            data.Add("DivisionName", gameProfile.selectedDivisionDefinition.seasonID);
            data.Add("DivisionID", gameProfile.selectedDivisionDefinition.itemID);
        }

        foreach (var trophy in gameProfile.trophyDefinitions)
        {
            // Trophies are tested against the post-match rank, so ones reachable only through this
            // match's rank-up are included.
            if (trophy.unlocked == false && gameProfile.IsTrophyUnlockable(trophy, rankResult.rank) == true)
            {
                trophies[trophy.itemID] = gameProfile.GetTrophyUnlockInfo(trophy);
            }
        }

        if (trophies.Count > 0)
        {
            // Flags the trophy list for re-sorting when any new unlock is reported.
            gameProfile.trophySortingDirty = true;
        }

        GameEngineSingleton<PlayerAccount>.Instance.ExecuteCloudScript(
            "FinishedMatch",
            data,
            delegate (GameEnginePlayerAccountExecuteCloudScriptResult result, Dictionary<string, object> resultArguments)
            {
                sendingActive = false;
                // Prize money is reported only for a win, meaning score index 1 is above score
                // index 2.
                if (priceMoney > 0 && gameProfile.matchResults.score[1] > gameProfile.matchResults.score[2])
                {
                    GameEngineSingleton<GameEngineAnalytics>.Instance.VirtualCurrencyChanged(priceMoney, "CN", null, "Game", GameEngineSingleton<GameProfile>.Instance.GetSelectedGameModeStringRepresentation());
                }

                if (onMatchResultReceived != null)
                {
                    onMatchResultReceived();
                }
            },
            delegate (GameEnginePlayerAccountErrorExecuteCloudScript error)
            {
                if (onMatchResultFailed != null)
                {
                    onMatchResultFailed(error);
                }
            }
        );
    }

    /// <summary>
    /// Sends the division's seasonID and stats object to UpdateDivision; both callbacks are
    /// optional and skipped when null.
    /// </summary>
    public void UpdateDivision(DivisionDefinition division, DivisionStats stats, Action onUpdated = null, Action<GameEnginePlayerAccountErrorExecuteCloudScript> onError = null)
    {
        if (ErrorOnInvalidState(onError) == true)
        {
            return;
        }
        var data = new Dictionary<string, object>
        {
            { "DivisionName", division.seasonID },
            { "DivisionData", stats },
        };

        GameEngineSingleton<PlayerAccount>.Instance.ExecuteCloudScript(
            "UpdateDivision",
            data,
            delegate (GameEnginePlayerAccountExecuteCloudScriptResult result, Dictionary<string, object> resultArguments)
            {
                if (onUpdated != null)
                {
                    onUpdated();
                }
            },
            delegate (GameEnginePlayerAccountErrorExecuteCloudScript error)
            {
                if (onError != null )
                {
                    onError(error);
                }
            }
        );
    }

    /// <summary>
    /// Recounts how many teams field each purchased character and clears the instance of players
    /// beyond that character's remaining uses, saving each team that changed.
    /// </summary>
    public void UpdateDeployedPlayers()
    {
        foreach (var character in GameEngineSingleton<GameProfile>.Instance.characterDefinitions)
        {
            // The counts restart from zero on each call so the loop below counts afresh.
            character.deployedInstances = 0;
        }

        foreach (var team in GameEngineSingleton<GameProfile>.Instance.teamDefinitions)
        {
            var changed = false;
            foreach (var player in team.players)
            {
                if (player.IsPurchased() == true)
                {
                    var RemainingUses = player.characterDefinition.RemainingUses();
                    // Teams earlier in teamDefinitions claim uses first: with 2 remaining uses and
                    // the character purchased in three teams, the first two raise the count to 1
                    // and 2 and the third loses its instanceID.
                    if (player.characterDefinition.deployedInstances >= RemainingUses)
                    {
                        player.instanceID = null;
                        changed = true;
                    } else
                    {
                        player.characterDefinition.deployedInstances++;
                    }
                }
            }

            if (changed == true)
            {
                // Only teams that had a player cleared are saved.
                GameEngineSingleton<TeamManager>.Instance.SaveTeam(team);
            }
        }

        foreach (var character in GameEngineSingleton<GameProfile>.Instance.characterDefinitions)
        {
            if (character.deployedInstances <= 0)
            {
                character.RemainingUses();
            }
        }
    }

    /// <summary>
    /// Caps match XP for low ranks: ranks 1 and 2 use titleData.XP[2] and rank 3 uses XP[3], so
    /// rank 2 with 500 XP and an XP[2] of 300 gives 300; other ranks pass through unchanged.
    /// </summary>
    private int LimitXP (int rank , int xp)
    {
        if(rank == 1 || rank == 2)
        {
            if(xp > titleData.XP[2])
            {
                xp = titleData.XP[2];
            }
        }

        if(rank == 3)
        {
            if (xp > titleData.XP[3])
            {
                xp = titleData.XP[3];
            }
        }

        return xp;
    }

    /// <summary>
    /// Picks the reward whose MinRank is closest to the player's rank without exceeding it, with
    /// ties keeping the earlier entry, or null when the list is missing or no entry qualifies.
    /// </summary>
    public VideoReward GetVideoReward()
    {
        VideoReward reward = null;

        List<VideoReward> rewards = titleData.VideoRewards;
        if (rewards != null)
        {
            var rankInfo = GameEngineSingleton<GameProfile>.Instance.rankDefinition.GetRankInfo(userProfile.xp);

            foreach (var r in rewards)
            {
                if (r.MinRank <= rankInfo.rank)
                {
                    if (reward != null)
                    {
                        // With rank 5 and MinRanks 1, 3 and 7, the gaps are 4 and 2 and 7 is
                        // skipped, so the MinRank 3 entry wins.
                        if (rankInfo.rank - r.MinRank < rankInfo.rank - reward.MinRank)
                        {
                            reward = r;
                        }
                    } else
                    {
                        reward = r;
                    }
                }
            }
        }

        return reward;
    }

    /// <summary>
    /// Searches rewardDefinitions in order and returns the first item with a matching itemID, or
    /// null.
    /// </summary>
    public GameEngineItemDefinition GetReward(string id)
    {
        foreach (var reward in GameEngineSingleton<GameProfile>.Instance.rewardDefinitions)
        {
            if (reward.itemID == id)
            {
                return reward;
            }
        }

        return null;
    }

    public bool UseEnergySystem()
    {
        // The energy system applies only to logged-in players while GameProfile has it enabled and
        // the player owns neither an ad-removal item nor NoAdsEnergy.
        return IsUserLoggedIn() == true && GameEngineSingleton<GameProfile>.Instance.IsEnergySystemDisabled() == false && HasNoAds() == false && HasNoAdsEnergy() == false;
    }

    public bool HasNoAds()
    {
        // A missing profile or inventory counts as not owning the item; the same rule holds for
        // the other NoAds checks below.
        if (userProfile != null && userProfile.userInventory != null)
        {
           foreach (var item in userProfile.userInventory)
            {
                // Any item whose ID begins with NoAdsTemporarly also counts, so IDs with suffixes
                // match.
                if (item.ItemId == "NoAds" || item.ItemId.StartsWith("NoAdsTemporarly") == true)
                {
                    return true;
                }
            }

            return false;
        }

        return false;
    }

    public bool HasNoAdsEnergy()
    {
        if (userProfile != null && userProfile.userInventory != null)
        {
            foreach (var item in userProfile.userInventory)
            {
                if (item.ItemId == "NoAdsEnergy")
                {
                    return true;
                }
            }

            return false;
        }

        return false;
    }

    public bool HasNoAdsTeams()
    {
        if (userProfile != null && userProfile.userInventory != null)
        {
            foreach (var item in userProfile.userInventory)
            {
                if (item.ItemId == "NoAdsTeams")
                {
                    return true;
                }
            }

            return false;
        }

        return false;
    }

    public bool HasNoAdsSeasons()
    {
        if (userProfile != null && userProfile.userInventory != null)
        {
            foreach (var item in userProfile.userInventory)
            {
                if (item.ItemId == "NoAdsSeasons")
                {
                    return true;
                }
            }

            return false;
        }

        return false;
    }

    public static event Action onSpinWheelConfigurationReceived;


    /// <summary>
    /// Resets to a default with no spinnable entry before the request, so SpinCanSpin is false
    /// until the reply arrives; when no user is logged in it stays false and no callback runs.
    /// </summary>
    public void SpinUpdateConfigurations(Action _result = null, Action<GameEnginePlayerAccountErrorExecuteCloudScript> _error = null)
    {
        spinConfigurations = new PlayerAccountSpinConfigurations();

        if (IsUserLoggedIn() == true)
        {
            if (ErrorOnInvalidState(_error) == true)
            {
                return;
            }

            GameEngineSingleton<PlayerAccount>.Instance.ExecuteCloudScript("UpdateSpins", null, (GameEnginePlayerAccountExecuteCloudScriptResult result, Dictionary<string, object> resultArguments) =>
            {
                // A reply without a Spins key leaves the default configuration in place.
                if (resultArguments.ContainsKey("Spins"))
                {
                    SpinGotConfiguration(resultArguments["Spins"].ToString());
                }

                if (_result != null)
                {
                    _result();
                }
            },
            (GameEnginePlayerAccountErrorExecuteCloudScript error) =>
            {
                if (_error != null)
                {
                    _error(error);
                }
            });
        }
    }

    /// <summary>
    /// Unlike SpinUpdateConfigurations, this does not check login or invalid state, and it keeps
    /// the current configuration until a Spins value arrives.
    /// </summary>
    public void SpinWatchedVideo(Action _result = null, Action<GameEnginePlayerAccountErrorExecuteCloudScript> _error = null)
    {
        GameEngineSingleton<PlayerAccount>.Instance.ExecuteCloudScript("UpdateSpinsVideoWatched", null, (GameEnginePlayerAccountExecuteCloudScriptResult result, Dictionary<string, object> resultArguments) =>
        {
            if (resultArguments.ContainsKey("Spins"))
            {
                SpinGotConfiguration(resultArguments["Spins"].ToString());
            }

            if (_result != null)
            {
                _result();
            }
        },
        (GameEnginePlayerAccountErrorExecuteCloudScript error) =>
        {
            if (_error != null)
            {
                _error(error);
            }
        });
    }

    /// <summary>
    /// Empty JSON and JSON that deserializes to null both leave a fresh default configuration, so
    /// spinConfigurations is never null afterwards.
    /// </summary>
    public void SpinGotConfiguration(string json)
    {
        if (string.IsNullOrEmpty(json) == true)
        {
            spinConfigurations = null;
        }
        else
        {
            spinConfigurations = PlayFab.Json.JsonWrapper.DeserializeObject<PlayerAccountSpinConfigurations>(json);
        }

        if (spinConfigurations == null)
        {
            spinConfigurations = new PlayerAccountSpinConfigurations();
        }
    }

    /// <summary>
    /// Both counts are always set to 0; the result comes only from the CanSpin flags of the two
    /// entries.
    /// </summary>
    public bool SpinCanSpin(out int freeSpins, out int premiumSpins)
    {
        freeSpins = 0;
        premiumSpins = 0;

        return spinConfigurations.Premium.CanSpin || spinConfigurations.Free.CanSpin;
    }

    /// <summary>
    /// Premium wins when both entries can spin; null means neither can.
    /// </summary>
    public PlayerAccountSpinConfiguration SpinGetSpinnable()
    {
        if (spinConfigurations.Premium.CanSpin)
        {
            return spinConfigurations.Premium;
        }
        else if (spinConfigurations.Free.CanSpin)
        {
            return spinConfigurations.Free;
        }
        return null;
    }
}
