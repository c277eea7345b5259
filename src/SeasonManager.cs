using System;
using System.Collections.Generic;
using UnityEngine;
using PlayFab.ClientModels;
using PlayFab.Json;

/// <summary>
/// Runs the seasons of leagues, seasons and cups. A season plays division.rounds round robin
/// rounds (a cup within groups of 4 consecutive teams), 3 points for a win and 1 for a draw; the
/// best KoTeams (8 or 16; in a cup the group winners and runners-up) then play knock-out stages,
/// each tie going to the first side with 1 + KoBestof / 2 wins. The player's match of each round
/// is reported, the other matches are simulated from the teams' strengths. Once the player is out
/// or did not qualify, the rest of the knock-out is played out at once. Each season is saved under
/// "Division_&lt;seasonID&gt;" in local storage and sent to the account (UpdateDivision); the
/// newer copy wins when the account's comes in.
/// </summary>
public class SeasonManager : GameEngineSingleton<SeasonManager>
{
	/// <summary>
	/// The seasons by seasonID; a division not stored yet, or whose teams changed, gets a new one.
	/// </summary>
	public class DivisionStorage
	{
		public Dictionary<string, DivisionStats> divisions = new Dictionary<string, DivisionStats>();

		public DivisionStats Division(DivisionDefinition division)
		{
			DivisionStats stats;
			if (!divisions.TryGetValue(division.seasonID, out stats) || !Fits(division, stats))
			{
				stats = NewSeason(division);
				divisions[division.seasonID] = stats;
			}
			return stats;
		}
	}

	/// <summary>
	/// The player's changes to a division: its name.
	/// </summary>
	public class DivisionConfiguration
	{
		public long Saved;
		public string Name;
	}

	public DivisionStorage storage = new DivisionStorage();

	private Dictionary<string, long> configurationTimes = new Dictionary<string, long>();

	/// <summary>
	/// Loads every division's season and configuration from local storage, and its downloaded logo
	/// and ball.
	/// </summary>
	public void Awake()
	{
		GameEnginePropertyList plist = GameEngineSingleton<GameEngineStorage>.Instance.plist;
		foreach (DivisionDefinition division in GameEngineSingleton<GameProfile>.Instance.seasonDefinitions)
		{
			DivisionStats stats = ParseStats(division, plist.getString(StatsKey(division), null));
			if (stats != null)
			{
				storage.divisions[division.seasonID] = stats;
			}

			ApplyConfiguration(division, plist.getString(ConfigurationKey(division), null), false);
			division.LoadCustomLogo(division.customLogoPath);
			division.LoadCustomBall(division.customBallPath);
		}
	}

	#region STATE
	public bool isSeasonRunning(DivisionDefinition division)
	{
		return storage.Division(division).Running;
	}

	/// <summary>
	/// Starting a season that does not run begins it anew (keeping the team and difficulty set for
	/// it); a division without round robin draws its knock-out at once.
	/// </summary>
	public void SetSeasonRunning(DivisionDefinition division, bool running)
	{
		DivisionStats stats = storage.Division(division);
		if (running && !stats.Running)
		{
			DivisionStats season = NewSeason(division);
			season.UserTeam = stats.UserTeam;
			season.Difficulty = stats.Difficulty;
			season.Running = true;
			storage.divisions[division.seasonID] = season;

			if (!hasSeasonGotRoundRobin(division) && hasSeasonGotKOphase(division))
			{
				StartKnockout(division, season);
			}
		}
		else
		{
			stats.Running = running;
		}
	}

	public void SetSeasonTeam(DivisionDefinition division, GameModeDefinition gameModeDefinition, TeamDefinition team)
	{
		storage.Division(division).UserTeam = team != null ? team.uniqueID : null;
	}

	/// <summary>
	/// The uniqueID of the player's team in the division's season.
	/// </summary>
	public string GetSeasonTeam(DivisionDefinition division, GameModeDefinition gameModeDefinition)
	{
		return storage.Division(division).UserTeam;
	}

	public void SetSeasonDifficulty(DivisionDefinition division, int difficulty)
	{
		storage.Division(division).Difficulty = difficulty;
	}

	public int getSeasonDifficulty(DivisionDefinition division)
	{
		return storage.Division(division).Difficulty;
	}

	public void ResetSeason(DivisionDefinition division)
	{
		storage.divisions[division.seasonID] = NewSeason(division);
	}

	public void SaveDivision(DivisionDefinition division)
	{
		DivisionStats stats = storage.Division(division);
		stats.Saved = DateTime.UtcNow.Ticks;
		GameEngineSingleton<GameEngineStorage>.Instance.plist.setString(StatsKey(division), JsonWrapper.SerializeObject(stats));
		GameEngineSingleton<GameEngineStorage>.Instance.Save();
		GameEngineSingleton<PlayerAccount>.Instance.UpdateDivision(division, stats);
	}

	public void SaveDivisionConfiguration(DivisionDefinition division)
	{
		DivisionConfiguration configuration = new DivisionConfiguration();
		configuration.Saved = DateTime.UtcNow.Ticks;
		configuration.Name = division.seasonNameEdited_;
		configurationTimes[division.seasonID] = configuration.Saved;

		string json = JsonWrapper.SerializeObject(configuration);
		GameEngineSingleton<GameEngineStorage>.Instance.plist.setString(ConfigurationKey(division), json);
		GameEngineSingleton<GameEngineStorage>.Instance.Save();
		GameEngineSingleton<PlayerAccount>.Instance.UpdatePlayerData(new Dictionary<string, string>() { { ConfigurationKey(division), json } });
	}

	/// <summary>
	/// The account's seasons ("Division_&lt;seasonID&gt;" in read-only or user data),
	/// configurations and videos watched replace the local ones when newer.
	/// </summary>
	public void OnUserDataReceived(Dictionary<string, UserDataRecord> userData, Dictionary<string, UserDataRecord> userReadOnlyData)
	{
		GameEnginePropertyList plist = GameEngineSingleton<GameEngineStorage>.Instance.plist;
		foreach (DivisionDefinition division in GameEngineSingleton<GameProfile>.Instance.seasonDefinitions)
		{
			string json = RecordValue(userReadOnlyData, StatsKey(division)) ?? RecordValue(userData, StatsKey(division));
			DivisionStats stats = ParseStats(division, json);
			if (stats != null && stats.Saved > storage.Division(division).Saved)
			{
				storage.divisions[division.seasonID] = stats;
				plist.setString(StatsKey(division), json);
			}

			json = RecordValue(userData, ConfigurationKey(division));
			if (ApplyConfiguration(division, json, true))
			{
				plist.setString(ConfigurationKey(division), json);
			}

			int videos;
			if (int.TryParse(RecordValue(userData, VideosKey(division)), out videos) && videos > plist.getInt(VideosKey(division), 0))
			{
				plist.setInt(VideosKey(division), videos);
			}
		}
		GameEngineSingleton<GameEngineStorage>.Instance.Save();
	}
	#endregion

	#region LOCKS
	/// <summary>
	/// A division is locked until the player has watched the videos it asks for (title data
	/// Divisions VideoLockCount); the seasons pass (NoAdsSeasons) unlocks all.
	/// </summary>
	public bool isSeasonLocked(DivisionDefinition division)
	{
		return VideosToUnlock(division) > 0;
	}

	public string getUnlockString(DivisionDefinition division)
	{
		return "观看 " + VideosToUnlock(division) + " 个视频解锁";
	}

	public void WatchedVideo(DivisionDefinition division)
	{
		GameEnginePropertyList plist = GameEngineSingleton<GameEngineStorage>.Instance.plist;
		plist.addInt(VideosKey(division), 1);
		GameEngineSingleton<GameEngineStorage>.Instance.Save();
		GameEngineSingleton<PlayerAccount>.Instance.UpdatePlayerData(new Dictionary<string, string>() { { VideosKey(division), plist.getInt(VideosKey(division), 0).ToString() } });
	}

	private int VideosToUnlock(DivisionDefinition division)
	{
		PlayerAccount playerAccount = GameEngineSingleton<PlayerAccount>.Instance;
		if (playerAccount.HasNoAdsSeasons() || playerAccount.titleData == null || playerAccount.titleData.Divisions == null)
		{
			return 0;
		}
		int watched = GameEngineSingleton<GameEngineStorage>.Instance.plist.getInt(VideosKey(division), 0);
		return Mathf.Max(0, playerAccount.GetDivisionVideoLockCount(division) - watched);
	}
	#endregion

	#region FORMAT
	public bool hasSeasonGotRoundRobin(DivisionDefinition division)
	{
		return division.rounds > 0;
	}

	/// <summary>
	/// A knock-out of 2, 4, 8 or 16 teams that the division has enough teams for.
	/// </summary>
	public bool hasSeasonGotKOphase(DivisionDefinition division)
	{
		int count = division.KoTeams;
		return count >= 2 && count <= 16 && (count & (count - 1)) == 0 && division.teams != null && division.teams.Count >= count;
	}

	/// <summary>
	/// The round robin is over and the knock-out drawn.
	/// </summary>
	public bool isKOPhase(DivisionDefinition division, TeamDefinition team)
	{
		if (division == null)
		{
			return false;
		}
		DivisionStats stats = storage.Division(division);
		return stats.Running && hasSeasonGotKOphase(division) && RoundRobinDone(division, stats) && stats.KO.Count > 0;
	}

	public bool isSeasonFinished(DivisionDefinition division)
	{
		DivisionStats stats = storage.Division(division);
		if (!stats.Running || !RoundRobinDone(division, stats))
		{
			return false;
		}
		if (!hasSeasonGotKOphase(division))
		{
			return true;
		}
		DivisionMatchStats final = FinalMatch(stats);
		return final != null && final.Winner >= 0;
	}

	public bool DidWinSeason(DivisionDefinition division)
	{
		string message = string.Empty;
		return isSeasonFinished(division) && GetSeasonResult(division, ref message) == 1;
	}

	/// <summary>
	/// The player's final rank (1 = champion). In a knock-out the losers of a stage share the rank
	/// after its winners (final 2, semi-finals 3, quarter-finals 5, last 16 9); teams that did not
	/// qualify follow by table; without a knock-out the table decides.
	/// </summary>
	public int GetSeasonResult(DivisionDefinition division, ref string message)
	{
		DivisionStats stats = storage.Division(division);
		int me = stats.Teams.FindIndex(t => t.ID == stats.UserTeam);
		List<int> table = Order(stats, AllTeams(stats));
		int rank = table.IndexOf(me) + 1;

		if (hasSeasonGotKOphase(division) && stats.KO.Count > 0 && me >= 0)
		{
			DivisionMatchStats last = null;
			foreach (DivisionMatchStats match in stats.KO)
			{
				if ((match.Left == me || match.Right == me) && (last == null || match.Stage > last.Stage))
				{
					last = match;
				}
			}

			if (last != null)
			{
				rank = (last.Winner == me && last == FinalMatch(stats)) ? 1 : MatchesInStage(division, last.Stage) + 1;
			}
			else
			{
				List<int> qualified = new List<int>();
				foreach (DivisionMatchStats match in stats.KO)
				{
					if (match.Stage == 0)
					{
						qualified.Add(match.Left);
						qualified.Add(match.Right);
					}
				}
				table.RemoveAll(index => qualified.Contains(index));
				rank = division.KoTeams + table.IndexOf(me) + 1;
			}
		}

		message = rank == 1 ? "冠军" : "第 " + rank + " 名";
		return rank;
	}
	#endregion

	#region ROUNDS
	/// <summary>
	/// The player's next opponent, null on a bye or when the season is over. home tells whether the
	/// player plays at home (in a knock-out tie the sides swap every game), final whether the game
	/// is the knock-out final.
	/// </summary>
	public TeamDefinition getOpponent(DivisionDefinition division, TeamDefinition team, ref bool home, ref bool final)
	{
		final = false;
		DivisionStats stats = storage.Division(division);
		int me = stats.IndexOf(team);
		if (me < 0 || isSeasonFinished(division))
		{
			return null;
		}

		if (!RoundRobinDone(division, stats))
		{
			foreach (int[] fixture in RoundFixtures(division, stats, stats.Round - 1))
			{
				if (fixture[0] == me || fixture[1] == me)
				{
					home = fixture[0] == me;
					return TeamAt(division, stats, home ? fixture[1] : fixture[0]);
				}
			}
			return null;
		}

		DivisionMatchStats match = stats.KO.Find(m => m.Winner < 0 && m.Left >= 0 && m.Right >= 0 && (m.Left == me || m.Right == me));
		if (match == null)
		{
			return null;
		}

		bool userLeft = match.Left == me;
		home = (match.Games % 2 == 0) == userLeft;
		final = match == FinalMatch(stats);
		return TeamAt(division, stats, userLeft ? match.Right : match.Left);
	}

	/// <summary>
	/// Plays the current round: the player's match against opponent takes the given result
	/// (winner Team1 = the player won, Team2 = the opponent won, NotSet = draw; the goals are the
	/// player's and the opponent's), every other match is simulated; then the table or bracket is
	/// updated and Round goes up. A null opponent only simulates the round.
	/// </summary>
	public void simuRound(DivisionDefinition division, TeamDefinition userTeam, TeamDefinition opponent, Game.Team winner, int goalsUser, int goalsOpponent)
	{
		DivisionStats stats = storage.Division(division);
		if (isSeasonFinished(division))
		{
			return;
		}

		int me = stats.IndexOf(userTeam);
		int other = stats.IndexOf(opponent);
		int outcome = winner == Game.Team.Team1 ? 1 : (winner == Game.Team.Team2 ? -1 : 0);

		if (!RoundRobinDone(division, stats))
		{
			foreach (int[] fixture in RoundFixtures(division, stats, stats.Round - 1))
			{
				int home = fixture[0];
				int away = fixture[1];
				if (other >= 0 && ((home == me && away == other) || (home == other && away == me)))
				{
					bool userHome = home == me;
					Play(stats, home, away, userHome ? goalsUser : goalsOpponent, userHome ? goalsOpponent : goalsUser, userHome ? outcome : -outcome);
				}
				else
				{
					int goalsHome = SimulateGoals(TeamAt(division, stats, home), TeamAt(division, stats, away));
					int goalsAway = SimulateGoals(TeamAt(division, stats, away), TeamAt(division, stats, home));
					Play(stats, home, away, goalsHome, goalsAway, Math.Sign(goalsHome - goalsAway));
				}
			}
			UpdateRanks(division, stats);
			stats.Round++;

			if (RoundRobinDone(division, stats) && hasSeasonGotKOphase(division))
			{
				StartKnockout(division, stats);
				if (!InKnockout(stats, me))
				{
					FinishKnockout(division, stats);
				}
			}
			return;
		}

		int stage = CurrentStage(stats);
		if (stage < 0)
		{
			return;
		}

		foreach (DivisionMatchStats match in stats.KO)
		{
			if (match.Stage != stage || match.Winner >= 0)
			{
				continue;
			}

			if (other >= 0 && ((match.Left == me && match.Right == other) || (match.Left == other && match.Right == me)))
			{
				bool userLeft = match.Left == me;
				int side = outcome == 0 ? 0 : ((outcome > 0) == userLeft ? 1 : 2);
				PlayKnockoutGame(division, match, userLeft ? goalsUser : goalsOpponent, userLeft ? goalsOpponent : goalsUser, side);
			}
			else
			{
				SimulateKnockoutGame(division, stats, match);
			}
		}

		// Once the player's tie is over, or the player has none, the stage's other ties are played
		// out, so the player never waits for a round without a game.
		DivisionMatchStats userMatch = stats.KO.Find(m => m.Stage == stage && (m.Left == me || m.Right == me));
		if (userMatch == null || userMatch.Winner >= 0)
		{
			PlayOutStage(division, stats, stage);
		}
		AdvanceStage(stats, stage);
		stats.Round++;

		if (!InKnockout(stats, me))
		{
			FinishKnockout(division, stats);
		}
	}
	#endregion

	#region TABLE
	/// <summary>
	/// All teams ranked by points, goal difference, goals scored, wins, then fixture order; the
	/// teams' table fields are filled in.
	/// </summary>
	public List<TeamDefinition> sortSeason(DivisionDefinition division, TeamDefinition team)
	{
		DivisionStats stats = storage.Division(division);
		List<TeamDefinition> ranking = new List<TeamDefinition>();
		foreach (int index in Order(stats, AllTeams(stats)))
		{
			ranking.Add(FillTable(division, stats, index));
		}
		return ranking;
	}

	/// <summary>
	/// The cup table: each group of 4 consecutive teams ranked on its own, group after group; idx
	/// is the group of team (-1 when it has none).
	/// </summary>
	public List<TeamDefinition> sortSeason_WMEM(DivisionDefinition division, TeamDefinition team, ref int idx)
	{
		DivisionStats stats = storage.Division(division);
		int me = stats.IndexOf(team);
		idx = -1;

		List<TeamDefinition> ranking = new List<TeamDefinition>();
		List<List<int>> groups = Groups(division, stats);
		for (int g = 0; g < groups.Count; g++)
		{
			if (groups[g].Contains(me))
			{
				idx = g;
			}
			foreach (int index in Order(stats, groups[g]))
			{
				ranking.Add(FillTable(division, stats, index));
			}
		}
		return ranking;
	}
	#endregion

	#region KNOCKOUT
	/// <summary>
	/// The tie at node i of bracket column col (columns left to right: last 16, quarter-finals and
	/// semi-finals of the left half, final, then the right half's semi-finals, quarter-finals and
	/// last 16). Teams not known yet stay null; playedLeft and playedRight are the sides' wins.
	/// </summary>
	public void loadSeasonKO(DivisionDefinition division, int col, int i, ref TeamDefinition teamLeft, ref TeamDefinition teamRight, ref int playedLeft, ref int playedRight)
	{
		DivisionStats stats = storage.Division(division);
		DivisionMatchStats match = BracketMatch(division, stats, col, i);
		if (match == null)
		{
			return;
		}

		teamLeft = match.Left >= 0 ? TeamAt(division, stats, match.Left) : null;
		teamRight = match.Right >= 0 ? TeamAt(division, stats, match.Right) : null;
		playedLeft = match.WinsLeft;
		playedRight = match.WinsRight;
	}

	/// <summary>
	/// The games of the tie at the bracket node, "left:right" each, separated by commas.
	/// </summary>
	public string loadSeasonKOscores(DivisionDefinition division, int col, int i)
	{
		DivisionStats stats = storage.Division(division);
		DivisionMatchStats match = BracketMatch(division, stats, col, i);
		return match != null ? match.Scores : string.Empty;
	}

	private DivisionMatchStats BracketMatch(DivisionDefinition division, DivisionStats stats, int col, int i)
	{
		int level = Math.Abs(3 - col);
		int stage = KnockoutStages(division) - 1 - level;
		if (stage < 0 || col < 0 || col > 6)
		{
			return null;
		}

		int index = 0;
		if (level > 0)
		{
			int perSide = MatchesInStage(division, stage) / 2;
			if (i >= perSide)
			{
				return null;
			}
			index = col < 3 ? i : perSide + i;
		}
		else if (i > 0)
		{
			return null;
		}
		return stats.KO.Find(m => m.Stage == stage && m.Index == index);
	}

	/// <summary>
	/// Draws the bracket: a cup pairs each group winner with the runner-up of the neighbouring
	/// group, the two halves meeting only in the final; a league seeds the table's best (1 v 8,
	/// 4 v 5 | 2 v 7, 3 v 6); without round robin the division's first teams play, the player's
	/// team among them.
	/// </summary>
	private void StartKnockout(DivisionDefinition division, DivisionStats stats)
	{
		int count = division.KoTeams;
		List<int> slots = new List<int>();
		List<List<int>> groups = Groups(division, stats);

		if (!hasSeasonGotRoundRobin(division))
		{
			for (int i = 0; i < count; i++)
			{
				slots.Add(i);
			}
			int me = stats.Teams.FindIndex(t => t.ID == stats.UserTeam);
			if (me >= count)
			{
				slots[count - 1] = me;
			}
		}
		else if (IsCup(division) && groups.Count * 2 == count && groups.Count % 2 == 0)
		{
			List<int> left = new List<int>();
			List<int> right = new List<int>();
			for (int p = 0; p < groups.Count; p += 2)
			{
				List<int> a = Order(stats, groups[p]);
				List<int> b = Order(stats, groups[p + 1]);
				left.Add(a[0]);
				left.Add(b[1]);
				right.Add(b[0]);
				right.Add(a[1]);
			}
			slots.AddRange(left);
			slots.AddRange(right);
		}
		else
		{
			List<int> table = Order(stats, AllTeams(stats));
			List<int> seeds = new List<int>() { 1, 2 };
			while (seeds.Count < count)
			{
				List<int> next = new List<int>();
				foreach (int seed in seeds)
				{
					next.Add(seed);
					next.Add(seeds.Count * 2 + 1 - seed);
				}
				seeds = next;
			}
			foreach (int seed in seeds)
			{
				slots.Add(table[seed - 1]);
			}
		}

		stats.KO = new List<DivisionMatchStats>();
		for (int stage = 0; stage < KnockoutStages(division); stage++)
		{
			for (int i = 0; i < MatchesInStage(division, stage); i++)
			{
				DivisionMatchStats match = new DivisionMatchStats();
				match.Stage = stage;
				match.Index = i;
				if (stage == 0)
				{
					match.Left = slots[i * 2];
					match.Right = slots[i * 2 + 1];
				}
				stats.KO.Add(match);
			}
		}
	}

	private void PlayKnockoutGame(DivisionDefinition division, DivisionMatchStats match, int goalsLeft, int goalsRight, int winnerSide)
	{
		match.Games++;
		match.Scores += (match.Scores.Length > 0 ? ", " : string.Empty) + goalsLeft + ":" + goalsRight;
		if (winnerSide == 1)
		{
			match.WinsLeft++;
		}
		else if (winnerSide == 2)
		{
			match.WinsRight++;
		}

		int winsNeeded = 1 + Mathf.Max(1, division.KoBestof) / 2;
		if (match.WinsLeft >= winsNeeded)
		{
			match.Winner = match.Left;
		}
		else if (match.WinsRight >= winsNeeded)
		{
			match.Winner = match.Right;
		}
	}

	/// <summary>
	/// A simulated knock-out game always has a winner: a draw goes to extra time, won by one goal
	/// with odds by the teams' overall skill.
	/// </summary>
	private void SimulateKnockoutGame(DivisionDefinition division, DivisionStats stats, DivisionMatchStats match)
	{
		TeamDefinition left = TeamAt(division, stats, match.Left);
		TeamDefinition right = TeamAt(division, stats, match.Right);
		int goalsLeft = SimulateGoals(left, right);
		int goalsRight = SimulateGoals(right, left);
		if (goalsLeft == goalsRight)
		{
			float chanceLeft = Mathf.Clamp(0.5f + (left.GetOverallSkill() - right.GetOverallSkill()) / 200f, 0.1f, 0.9f);
			if (UnityEngine.Random.value < chanceLeft)
			{
				goalsLeft++;
			}
			else
			{
				goalsRight++;
			}
		}
		PlayKnockoutGame(division, match, goalsLeft, goalsRight, goalsLeft > goalsRight ? 1 : 2);
	}

	private void PlayOutStage(DivisionDefinition division, DivisionStats stats, int stage)
	{
		foreach (DivisionMatchStats match in stats.KO)
		{
			while (match.Stage == stage && match.Winner < 0)
			{
				SimulateKnockoutGame(division, stats, match);
			}
		}
	}

	/// <summary>
	/// When every tie of the stage is decided, its winners move on: the winners of ties 2k and
	/// 2k + 1 meet in tie k of the next stage.
	/// </summary>
	private void AdvanceStage(DivisionStats stats, int stage)
	{
		if (stats.KO.Exists(m => m.Stage == stage && m.Winner < 0))
		{
			return;
		}

		foreach (DivisionMatchStats match in stats.KO)
		{
			if (match.Stage != stage)
			{
				continue;
			}

			DivisionMatchStats next = stats.KO.Find(m => m.Stage == stage + 1 && m.Index == match.Index / 2);
			if (next != null)
			{
				if (match.Index % 2 == 0)
				{
					next.Left = match.Winner;
				}
				else
				{
					next.Right = match.Winner;
				}
			}
		}
	}

	private void FinishKnockout(DivisionDefinition division, DivisionStats stats)
	{
		int stage = CurrentStage(stats);
		while (stage >= 0)
		{
			PlayOutStage(division, stats, stage);
			AdvanceStage(stats, stage);
			stage = CurrentStage(stats);
		}
	}

	/// <summary>
	/// The first stage with a tie to play; -1 when the knock-out is decided.
	/// </summary>
	private int CurrentStage(DivisionStats stats)
	{
		int stage = -1;
		foreach (DivisionMatchStats match in stats.KO)
		{
			if (match.Winner < 0 && (stage < 0 || match.Stage < stage))
			{
				stage = match.Stage;
			}
		}
		return stage;
	}

	/// <summary>
	/// The team has a tie still to be decided.
	/// </summary>
	private bool InKnockout(DivisionStats stats, int team)
	{
		return team >= 0 && stats.KO.Exists(m => m.Winner < 0 && (m.Left == team || m.Right == team));
	}

	private DivisionMatchStats FinalMatch(DivisionStats stats)
	{
		DivisionMatchStats final = null;
		foreach (DivisionMatchStats match in stats.KO)
		{
			if (final == null || match.Stage > final.Stage)
			{
				final = match;
			}
		}
		return final;
	}

	private int KnockoutStages(DivisionDefinition division)
	{
		int stages = 0;
		for (int count = division.KoTeams; count > 1; count /= 2)
		{
			stages++;
		}
		return stages;
	}

	private int MatchesInStage(DivisionDefinition division, int stage)
	{
		return division.KoTeams >> (stage + 1);
	}
	#endregion

	#region HELPERS
	private static DivisionStats NewSeason(DivisionDefinition division)
	{
		DivisionStats stats = new DivisionStats();
		for (int i = 0; i < division.teams.Count; i++)
		{
			DivisionTeamStats team = new DivisionTeamStats();
			team.ID = division.teams[i].uniqueID;
			team.R = IsCup(division) ? i % 4 + 1 : i + 1;
			team.LR = team.R;
			stats.Teams.Add(team);
		}
		return stats;
	}

	/// <summary>
	/// The stored season is of the division's current teams, in their order.
	/// </summary>
	private static bool Fits(DivisionDefinition division, DivisionStats stats)
	{
		if (stats.Teams == null || stats.KO == null || stats.Teams.Count != division.teams.Count)
		{
			return false;
		}
		for (int i = 0; i < stats.Teams.Count; i++)
		{
			if (stats.Teams[i].ID != division.teams[i].uniqueID)
			{
				return false;
			}
		}
		return true;
	}

	private static bool IsCup(DivisionDefinition division)
	{
		return division.isWorldcup || division.isEuro;
	}

	private bool RoundRobinDone(DivisionDefinition division, DivisionStats stats)
	{
		return stats.Round - 1 >= division.rounds;
	}

	private TeamDefinition TeamAt(DivisionDefinition division, DivisionStats stats, int index)
	{
		string id = stats.Teams[index].ID;
		return division.teams.Find(t => t.uniqueID == id);
	}

	private List<int> AllTeams(DivisionStats stats)
	{
		List<int> all = new List<int>();
		for (int i = 0; i < stats.Teams.Count; i++)
		{
			all.Add(i);
		}
		return all;
	}

	/// <summary>
	/// A cup's groups of 4 consecutive teams; any other division is one group.
	/// </summary>
	private List<List<int>> Groups(DivisionDefinition division, DivisionStats stats)
	{
		List<List<int>> groups = new List<List<int>>();
		if (!IsCup(division))
		{
			groups.Add(AllTeams(stats));
			return groups;
		}

		for (int i = 0; i < stats.Teams.Count; i++)
		{
			if (i % 4 == 0)
			{
				groups.Add(new List<int>());
			}
			groups[groups.Count - 1].Add(i);
		}
		return groups;
	}

	/// <summary>
	/// Round robin pairings of round (from 0) by the circle method, per group; an odd group gives
	/// one team a bye. Each pass through all pairings swaps home and away.
	/// </summary>
	private List<int[]> RoundFixtures(DivisionDefinition division, DivisionStats stats, int round)
	{
		List<int[]> fixtures = new List<int[]>();
		foreach (List<int> group in Groups(division, stats))
		{
			List<int> circle = new List<int>(group);
			if (circle.Count % 2 == 1)
			{
				circle.Add(-1);
			}
			int n = circle.Count;
			if (n < 2)
			{
				continue;
			}

			int pass = round / (n - 1);
			int turn = round % (n - 1);
			int[] arranged = new int[n];
			arranged[0] = circle[0];
			for (int j = 1; j < n; j++)
			{
				arranged[j] = circle[1 + (j - 1 + turn) % (n - 1)];
			}

			for (int i = 0; i < n / 2; i++)
			{
				int home = arranged[i];
				int away = arranged[n - 1 - i];
				if ((i == 0 && turn % 2 == 1) != (pass % 2 == 1))
				{
					int swap = home;
					home = away;
					away = swap;
				}
				if (home >= 0 && away >= 0)
				{
					fixtures.Add(new int[] { home, away });
				}
			}
		}
		return fixtures;
	}

	/// <summary>
	/// Enters a result; outcome is the home side's: 1 won, 0 draw, -1 lost.
	/// </summary>
	private void Play(DivisionStats stats, int home, int away, int goalsHome, int goalsAway, int outcome)
	{
		DivisionTeamStats h = stats.Teams[home];
		DivisionTeamStats a = stats.Teams[away];
		h.G++;
		a.G++;
		h.GF += goalsHome;
		h.GA += goalsAway;
		a.GF += goalsAway;
		a.GA += goalsHome;
		if (outcome > 0)
		{
			h.W++;
			a.L++;
			h.P += 3;
		}
		else if (outcome < 0)
		{
			a.W++;
			h.L++;
			a.P += 3;
		}
		else
		{
			h.D++;
			a.D++;
			h.P++;
			a.P++;
		}
	}

	/// <summary>
	/// Goals of a simulated match: the attack against the defence and goalkeeper sets the
	/// expected goals (1.3 between equal teams).
	/// </summary>
	private int SimulateGoals(TeamDefinition attacker, TeamDefinition defender)
	{
		float strength = (attacker.offense - (defender.defense + defender.goal) * 0.5f) / 100f;
		float expected = Mathf.Clamp(1.3f + strength * 3f, 0.2f, 4f);
		int goals = 0;
		for (int i = 0; i < 8; i++)
		{
			if (UnityEngine.Random.value < expected / 8f)
			{
				goals++;
			}
		}
		return goals;
	}

	private List<int> Order(DivisionStats stats, List<int> indices)
	{
		List<int> ordered = new List<int>(indices);
		ordered.Sort((x, y) =>
		{
			DivisionTeamStats a = stats.Teams[x];
			DivisionTeamStats b = stats.Teams[y];
			if (a.P != b.P)
			{
				return b.P - a.P;
			}
			if (a.GF - a.GA != b.GF - b.GA)
			{
				return (b.GF - b.GA) - (a.GF - a.GA);
			}
			if (a.GF != b.GF)
			{
				return b.GF - a.GF;
			}
			if (a.W != b.W)
			{
				return b.W - a.W;
			}
			return x - y;
		});
		return ordered;
	}

	/// <summary>
	/// Each team keeps its rank before the round and gets its new one (within its group in a cup).
	/// </summary>
	private void UpdateRanks(DivisionDefinition division, DivisionStats stats)
	{
		foreach (List<int> group in Groups(division, stats))
		{
			List<int> ordered = Order(stats, group);
			for (int k = 0; k < ordered.Count; k++)
			{
				DivisionTeamStats team = stats.Teams[ordered[k]];
				team.LR = team.R;
				team.R = k + 1;
			}
		}
	}

	private TeamDefinition FillTable(DivisionDefinition division, DivisionStats stats, int index)
	{
		DivisionTeamStats entry = stats.Teams[index];
		TeamDefinition team = TeamAt(division, stats, index);
		team.games = entry.G;
		team.won = entry.W;
		team.draws = entry.D;
		team.lost = entry.L;
		team.points = entry.P;
		team.rankRelative = entry.LR - entry.R;
		return team;
	}

	private DivisionStats ParseStats(DivisionDefinition division, string json)
	{
		if (string.IsNullOrEmpty(json))
		{
			return null;
		}

		try
		{
			DivisionStats stats = JsonWrapper.DeserializeObject<DivisionStats>(json);
			return (stats != null && Fits(division, stats)) ? stats : null;
		}
		catch (Exception e)
		{
			Debug.LogWarning("SeasonManager: invalid season of " + division.seasonID + ": " + e.Message);
			return null;
		}
	}

	/// <summary>
	/// Puts a saved configuration on the division; with onlyNewer one not newer than the applied
	/// one is skipped.
	/// </summary>
	private bool ApplyConfiguration(DivisionDefinition division, string json, bool onlyNewer)
	{
		if (string.IsNullOrEmpty(json))
		{
			return false;
		}

		DivisionConfiguration configuration;
		try
		{
			configuration = JsonWrapper.DeserializeObject<DivisionConfiguration>(json);
		}
		catch (Exception e)
		{
			Debug.LogWarning("SeasonManager: invalid configuration of " + division.seasonID + ": " + e.Message);
			return false;
		}

		long applied;
		if (configuration == null || (onlyNewer && configurationTimes.TryGetValue(division.seasonID, out applied) && configuration.Saved <= applied))
		{
			return false;
		}
		configurationTimes[division.seasonID] = configuration.Saved;
		division.seasonNameEdited_ = configuration.Name;
		return true;
	}

	private static string RecordValue(Dictionary<string, UserDataRecord> data, string key)
	{
		UserDataRecord record;
		if (data != null && data.TryGetValue(key, out record) && record != null)
		{
			return record.Value;
		}
		return null;
	}

	private string StatsKey(DivisionDefinition division)
	{
		return "Division_" + division.seasonID;
	}

	private string ConfigurationKey(DivisionDefinition division)
	{
		return "DivisionConfiguration_" + division.seasonID;
	}

	private string VideosKey(DivisionDefinition division)
	{
		return "DivisionVideos_" + division.seasonID;
	}
	#endregion
}
