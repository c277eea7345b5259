using System;
using UnityEngine;

/// <summary>
/// Kit choice for one team: steps through the team's kits and dresses the preview character.
/// </summary>
public class ChangeDress : MonoBehaviour
{
	public TeamDefinition teamDefinition;
	public Material selectedDress;
	public GameEngineAnimatedCharacter animatedCharacter;

	public void SetSelectedDress(Material dress)
	{
		selectedDress = dress;

		if (animatedCharacter != null && animatedCharacter.meshRenderer != null)
		{
			animatedCharacter.meshRenderer.material = dress;
		}
	}

	public void OnNextDressClicked()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click();
		ChangeSelectedDress(1);
	}

	public void OnPrevDressClicked()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click();
		ChangeSelectedDress(-1);
	}

	/// <summary>
	/// Moves to the next (step 1) or previous (step -1) kit of the team, wrapping around and skipping empty entries.
	/// </summary>
	private void ChangeSelectedDress(int step)
	{
		if (teamDefinition == null || teamDefinition.materialDresses == null || teamDefinition.materialDresses.Length == 0)
		{
			return;
		}

		Material[] dresses = teamDefinition.materialDresses;
		int count = dresses.Length;
		int index = Array.IndexOf(dresses, selectedDress);

		if (index < 0)
		{
			index = (step > 0) ? -1 : 0;
		}

		for (int i = 0; i < count; i++)
		{
			index = (index + step + count) % count;

			if (dresses[index] != null)
			{
				SetSelectedDress(dresses[index]);
				return;
			}
		}
	}
}
