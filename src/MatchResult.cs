using System;
using UnityEngine;

/// <summary>
/// Statistics of the match being played or just finished. The per-team arrays are indexed by
/// Game.Team (1 = Team1, 2 = Team2); playerResult holds Team1's 11 players, then Team2's.
/// </summary>
[Serializable]
public class MatchResult
{
	public enum MatchResultReason
	{
		Win,
		Draw,
		Lose
	}

	public int[] score;
	public int[] ballPossession;
	public int[] corners;
	public int[] throwin;
	public int[] passes;
	public int[] passesCompleted;
	public int[] shotsOnGoal;
	public int[] freekicks;
	public int[] penalties;
	public PlayerResult[] playerResult;

	public bool didGiveUp;
	public bool didGiveUpRemote;
	public bool didAccount;
	public MatchResultReason matchResultReason;

	public string remotePlayerName;
	public int remotePlayerRank;
	public Sprite remotePlayerProfileImage;
	public string remotePlayerCountry;

	/// <summary>
	/// Clears everything for a new match; the arrays are made anew, so references held to the old
	/// ones keep the old values.
	/// </summary>
	public void Reset()
	{
		score = new int[3];
		ballPossession = new int[3];
		corners = new int[3];
		throwin = new int[3];
		passes = new int[3];
		passesCompleted = new int[3];
		shotsOnGoal = new int[3];
		freekicks = new int[3];
		penalties = new int[3];
		playerResult = new PlayerResult[22];
		for (int i = 0; i < playerResult.Length; i++)
		{
			playerResult[i] = new PlayerResult();
		}

		didGiveUp = false;
		didGiveUpRemote = false;
		didAccount = false;
		matchResultReason = MatchResultReason.Lose;
	}

	/// <summary>
	/// Keeps the opponent's name, rank, picture and country for the result screen, which is shown
	/// after the network player is gone.
	/// </summary>
	public void SetRemotePlayer(NetworkPlayer player)
	{
		remotePlayerName = player.name;
		remotePlayerRank = player.rank;
		remotePlayerProfileImage = player.spriteProfilePicture;
		remotePlayerCountry = player.location;
	}
}
