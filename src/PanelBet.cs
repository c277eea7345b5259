using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The stake of an online battle: one of the title data's possible bets, stepped through with the
/// arrow buttons, or, where the title data allows it, any amount typed in between its minimum and
/// maximum.
/// </summary>
public class PanelBet : MonoBehaviour
{
	public InputField inputBet;

	private int selectedBet;

	public int bet
	{
		get
		{
			PlayerAccountTitleDataOnlineBattles onlineBattles = GameEngineSingleton<PlayerAccount>.Instance.titleData.OnlineBattles;
			int value;
			if (onlineBattles.AllowEditBet && int.TryParse(inputBet.text, out value))
			{
				return Mathf.Clamp(value, onlineBattles.MinEditBet, onlineBattles.MaxEditBet);
			}
			return selectedBet;
		}
	}

	int[] PossibleBets()
	{
		int[] possibleBets = GameEngineSingleton<PlayerAccount>.Instance.titleData.OnlineBattles.PossibleBets;
		return possibleBets != null && possibleBets.Length > 0 ? possibleBets : new int[] { GameEngineSingleton<PlayerAccount>.Instance.titleData.OnlineBattles.MinEditBet };
	}

	/// <summary>
	/// The bet of the last battle when it is still a possible bet, else the smallest one.
	/// </summary>
	public void SetDefaultBet()
	{
		int[] possibleBets = PossibleBets();
		int lastBet = GameEngineSingleton<GameProfile>.Instance.selectedBet;
		SetBet(Array.IndexOf(possibleBets, lastBet) >= 0 ? lastBet : possibleBets[0]);
	}

	public void SetBet(int value)
	{
		selectedBet = value;
		inputBet.text = value.ToString();
	}

	public void OnNextBetClicked()
	{
		StepBet(1);
	}

	public void OnPrevBetClicked()
	{
		StepBet(-1);
	}

	/// <summary>
	/// Moves to the possible bet above or below the current one, stopping at the ends.
	/// </summary>
	void StepBet(int direction)
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click();

		int[] possibleBets = PossibleBets();
		int current = bet;
		int index = direction > 0 ? possibleBets.Length - 1 : 0;
		for (int i = 0; i < possibleBets.Length; i++)
		{
			int candidate = direction > 0 ? i : possibleBets.Length - 1 - i;
			if ((direction > 0 && possibleBets[candidate] > current) || (direction < 0 && possibleBets[candidate] < current))
			{
				index = candidate;
				break;
			}
		}
		SetBet(possibleBets[index]);
	}

	/// <summary>
	/// Shows the typed amount as the bet it stands for.
	/// </summary>
	public void OnBetEndEdit()
	{
		SetBet(bet);
	}
}
