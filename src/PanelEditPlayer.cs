using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The team editor's player tab: the selected player's name and shirt number, edited in place and
/// reported to the menu, which saves the team.
/// </summary>
public class PanelEditPlayer : MonoBehaviour
{
	public InputField inputName;
	public InputField inputNumber;
	public Image imagePreview;

	[NonSerialized]
	public PlayerDefinition playerDefinition;

	public Action<PlayerDefinition> onPlayerEdited;

	public void SetPlayer(PlayerDefinition playerDefinition_)
	{
		playerDefinition = playerDefinition_;
		inputName.text = playerDefinition.playerName;
		inputNumber.text = string.Empty + playerDefinition.no;
		imagePreview.sprite = playerDefinition.characterDefinition.itemSprite;
	}

	/// <summary>
	/// The name typed into inputName becomes the player's name; an empty name is refused.
	/// </summary>
	public void OnNameEdited()
	{
		if (playerDefinition == null)
		{
			return;
		}

		string name = inputName.text.Trim();

		if (name.Length == 0 || name == playerDefinition.playerName)
		{
			inputName.text = playerDefinition.playerName;
			return;
		}

		playerDefinition.playerName = name;
		Edited();
	}

	/// <summary>
	/// The number typed into inputNumber (1..99) becomes the player's shirt number; the team's
	/// own number is kept as no override.
	/// </summary>
	public void OnNumberEdited()
	{
		if (playerDefinition == null)
		{
			return;
		}

		int no;

		if (!int.TryParse(inputNumber.text.Trim(), out no) || no < 1 || no > 99 || no == playerDefinition.no)
		{
			inputNumber.text = string.Empty + playerDefinition.no;
			return;
		}

		playerDefinition.no = (no == playerDefinition.defaultNo) ? 0 : no;
		Edited();
	}

	/// <summary>
	/// Back to the player's own name and number.
	/// </summary>
	public void OnResetClicked()
	{
		if (playerDefinition == null)
		{
			return;
		}

		GameEngineSingleton<GameEngineAudio>.Instance.Click();
		playerDefinition.SetNameDefaults();
		Edited();
	}

	private void Edited()
	{
		SetPlayer(playerDefinition);

		if (onPlayerEdited != null)
		{
			onPlayerEdited(playerDefinition);
		}
	}
}
