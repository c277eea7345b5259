/*
 * Shows a column of RankingNode buttons, one per ranking statistic in title data, beside a
 * PanelLeaderboard for the selected statistic. BuildRankingNodes creates the nodes, drops League
 * rankings other than the player's own league, and selects the first kept node through Rebuild.
 * Clicking a node calls Rebuild with that node's ranking and tournament. Rebuild has the panel
 * load the statistic, then shows the top-three prize labels and the reset countdown. UpdateTime
 * redraws the countdown every half second from the shared nextReset and activeTournament fields,
 * on an InvokeRepeating timer started on open and cancelled on close.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using PlayFab;
using PlayFab.ClientModels;

public class MenuLeaderboard : Menu
{
    public PanelLeaderboard panelLeaderboard;

    public PlayerAccountTitleDataTournamentsConfiguration tournaments;
    /// <summary>
    /// The tournament whose prizes and countdown are shown. While it is null, UpdateTime hides the
    /// countdown.
    /// </summary>
    public PlayerAccountTitleDataTournamentConfiguration activeTournament;
    
    public Button buttonBack;
    public MenuPlayerProfilePopup menuProfilePopup;
    public RectTransform panelResetDetails;
    public Text labelRank1;
    public Text labelRank2;
    public Text labelRank3;
    public Text labelResetTime;
    public Image imageYourLeague;
    
    /// <summary>
    /// UTC time of the next leaderboard reset, copied from the panel after a load. It is null until
    /// a load finishes.
    /// </summary>
    public DateTime? nextReset;
    
    
    
    public GameEngineScrollView scrollViewRankings;
    public RankingNode prefabRankingNode;
    
    public Text labelLeaderboardHeader;
    
    public override void Awake()
    {
        base.Awake();
    }
    
    public override void OnMenuOpened()
    {
        base.OnMenuOpened();
    }
    
    public override void OnMenuOpen()
    {
        base.OnMenuOpen();

        panelResetDetails.gameObject.SetActive(false);
        labelRank1.text = string.Empty;
        labelRank2.text = string.Empty;
        labelRank3.text = string.Empty;
        labelResetTime.text = string.Empty;

        tournaments = GameEngineSingleton<PlayerAccount>.Instance.titleData.Tournaments;
        // Defaults to the player's league tournament and falls back to the daily one. Selecting
        // the first node in BuildRankingNodes then overwrites it.
        activeTournament = GameEngineSingleton<GameProfile>.Instance.rankDefinition.GetTournamentForLeague();
        
        if(activeTournament == null)
        {
            activeTournament = tournaments.DailyTournament;
        }


        BuildRankingNodes();
        // The string must match the UpdateTime method name. The first call comes after 0.5 s and
        // repeats every 0.5 s until CancelInvoke in OnMenuClose.
        InvokeRepeating("UpdateTime", 0.5f, 0.5f);
    }
    
    public void BuildRankingNodes()
    {
        bool firstRanking = true;
        GameEngineMisc.DestroyChildGameObjects(scrollViewRankings.content, true, true, true);
        foreach(PlayerAccountTitleDataRanking ranking in GameEngineSingleton<PlayerAccount>.Instance.titleData.Rankings.Statistics)
        {
            RankingNode rankingNode = Instantiate(prefabRankingNode.gameObject).GetComponent<RankingNode>();
            PlayerAccountTitleDataTournamentConfiguration tournament = null;
            Sprite icon = null;
            
            string name = ranking.Info;

            // Daily and Weekly map to the title-data tournaments. League rankings are kept only
            // when the player's league tournament has the same StatisticName. Any other type keeps
            // a null tournament and no icon.
            switch(ranking.Type)
            {
                case "Daily":
                    {
                        tournament = GameEngineSingleton<PlayerAccount>.Instance.titleData.Tournaments.DailyTournament;
                        break;
                    }
                case "Weekly":
                {
                        tournament = GameEngineSingleton<PlayerAccount>.Instance.titleData.Tournaments.WeeklyTournament;
                        break;
                    }
                case "League":
                {
                        tournament = GameEngineSingleton<GameProfile>.Instance.rankDefinition.GetTournamentForLeague();
                        if(tournament != null && tournament.StatisticName == ranking.StatisticName)
                        {
                            name += " (YOUR LEAGUE)";
                            // The player's xp selects the rank info, and its league sprite becomes
                            // this node's icon.
                            RankInfo rankInfo = GameEngineSingleton<GameProfile>.Instance.rankDefinition.GetRankInfo(GameEngineSingleton<PlayerAccount>.Instance.userProfile.xp);
                            icon = rankInfo.league.sprite;
                        }
                        else
                        {
                            // SKIP LEAGUES THAT ARE NOT THE PLAYER'S OWN
                            Destroy(rankingNode.gameObject);
                            // The node was never parented to the content, so destroying it and
                            // skipping the wiring leaves no trace in the list.
                            continue;
                        }
                        break;
                    }
            }
            
            // The lambda captures this iteration's ranking, rankingNode and tournament, so each
            // node reloads its own statistic.
            rankingNode.GetComponent<Button>().onClick.AddListener(() =>
            {
                GameEngineSingleton<GameEngineAudio>.Instance.Click(true);
                Rebuild(ranking, rankingNode, tournament);
            });
            rankingNode.transform.SetParent(scrollViewRankings.content, false);
            rankingNode.SetRanking(ranking, name, tournament, icon);
            rankingNode.selected = false;

            // Only the first kept node is auto-selected. If the first statistic is a skipped
            // League, the next kept one loads instead.
            if(firstRanking)
            {
                Rebuild(ranking, rankingNode, tournament);
                
                firstRanking = false;
            }
        }
        
        // Navigation is rebuilt after all nodes exist, and then the first node is linked up to the
        // back button and back down to it.
        scrollViewRankings.RebuildNavigation();
        scrollViewRankings.content.GetChild(0).GetComponent<GameEngineFocusable>().SetNavigationUp(buttonBack.GetComponent<UnityEngine.UI.Selectable>());
        buttonBack.GetComponent<GameEngineFocusable>().SetNavigationDown(scrollViewRankings.content.GetChild(0).GetComponent<UnityEngine.UI.Selectable>());
        // A value of 1 scrolls the node list to the top.
        scrollViewRankings.verticalNormalizedPosition = 1.0f;
    }
    
    public virtual void Rebuild(PlayerAccountTitleDataRanking ranking, RankingNode rankingNode, PlayerAccountTitleDataTournamentConfiguration tournament)
    {
        // Every node is deselected before the chosen one is marked, so only one stays highlighted.
        foreach(Transform child in scrollViewRankings.content)
        {
            RankingNode node = child.GetComponent<RankingNode>();
            node.selected = false;
        }
        
        rankingNode.selected = true;
        nextReset = null;
        labelResetTime.text = string.Empty;
        // DISABLE BACK TO TOP OF NAVIGATION TEMPORARILY
        buttonBack.GetComponent<GameEngineFocusable>().SetNavigationDown(null);
        
        // Prize labels and the countdown stay hidden until the load callback decides what to show.
        labelRank1.gameObject.SetActive(false);
        labelRank2.gameObject.SetActive(false);
        labelRank3.gameObject.SetActive(false);
        labelResetTime.gameObject.SetActive(false);
            
        activeTournament = tournament;
        panelResetDetails.gameObject.SetActive(false);
        // With nextReset just cleared, this call hides the countdown at once.
        UpdateTime();
        
        ShowSpinner();
        
        labelLeaderboardHeader.text = ranking.Header;
        
        panelLeaderboard.UpdateLeaderboard(this, ranking.StatisticName, null, false, true,
        () =>
        {
            HideSpinner();
            nextReset = panelLeaderboard.nextReset;
            if(panelLeaderboard.scrollRect.content.childCount > 0)
            {
                // Links the first leaderboard row up to the back button once rows exist.
                panelLeaderboard.scrollRect.content.GetChild(0).GetComponent<GameEngineFocusable>().SetNavigationUp(buttonBack);
            }
            
            // Needs at least three Ranks entries, and labels them from Ranks[0] to Ranks[2]. With
            // only two entries the labels stay hidden, and the panel appears only if a reset time
            // is known.
            if(activeTournament != null && activeTournament.Ranks != null && activeTournament.Ranks.Length >= 3)
            {
                labelRank1.text = "#1 会赢得 " + activeTournament.Ranks[0];
                labelRank2.text = "#2 会赢得 " + activeTournament.Ranks[1];
                labelRank3.text = "#3 会赢得 " + activeTournament.Ranks[2];
                labelRank1.gameObject.SetActive(true);
                labelRank2.gameObject.SetActive(true);
                labelRank3.gameObject.SetActive(true);
                panelResetDetails.gameObject.SetActive(true);
            }
            
            // The details panel shows if there are prizes or a reset time, or both.
            if(nextReset != null)
            {
                panelResetDetails.gameObject.SetActive(true);
            }
            
            UpdateTime();
        });
    }

    public override void OnMenuClose()
    {
        base.OnMenuClose();
        CancelInvoke("UpdateTime");
    }
    
    /// <summary>
    /// An empty override with no base call keeps the base Menu Update from running for this menu.
    /// </summary>
    public override void Update()
    {
    }
    
    public void UpdateTime()
    {
        if(nextReset == null || activeTournament == null)
        {
            labelResetTime.gameObject.SetActive(false);
            return;
        }
        
        // nextReset is compared with UtcNow, so it must be a UTC time. A span of 1 day 2 h 3 m 4 s
        // prints the day count followed by 02:03:04; under a day, only 02:03:04.
        TimeSpan t = nextReset.Value - DateTime.UtcNow;

        if(t.Days == 0)
        {
            labelResetTime.text = "顶级选手将获得奖品 " + t.Hours.ToString("D2") + ":" + t.Minutes.ToString("D2") + ":" + t.Seconds.ToString("D2") + string.Empty;
        }else
        {
            labelResetTime.text = "顶级选手将获得奖品 " + t.Days.ToString("D1") + "天 "+ t.Hours.ToString("D2") + ":" + t.Minutes.ToString("D2") + ":" + t.Seconds.ToString("D2") + string.Empty;
        }
        labelResetTime.gameObject.SetActive(true);
    }
    
    public void OnBackClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click(true);
        menuManager.BackMenu();
    }

    public void OnHomeClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        // Home jumps straight to the game mode menu instead of popping back one menu.
        menuManager.ShowMenu(menuManager.menuGameMode);
    }
}
