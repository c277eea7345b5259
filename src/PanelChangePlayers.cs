using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The team editor's character shop for one slot: the characters that fit the slot's position
/// (goalkeeper slot 0, defence and midfield 1..7, attack 8..10), the slot's player, and which
/// character is deployed in the slot.
/// </summary>
public class PanelChangePlayers : MonoBehaviour
{
	public GameEngineShopPanel shopPanel;
	public string storeID = "Characters";
	public string categoriesGoal = "Goal";
	public string categoriesMidfield = "Midfield";
	public string categoriesStrike = "Strike";

	public Text labelPlayerName;
	public Text labelPlayerNo;
	public Image imagePreview;

	[NonSerialized]
	public TeamDefinition teamDefinition;
	[NonSerialized]
	public int playerIndex = -1;

	/// <summary>
	/// Fills the shop with the characters for the slot and brings the character the slot plays with
	/// to the front, without reporting a page change.
	/// </summary>
	public void RebuildShop(TeamDefinition teamDefinition_, int playerIndex_)
	{
		teamDefinition = teamDefinition_;
		playerIndex = playerIndex_;

		shopPanel.SelectStore(storeID);
		shopPanel.Rebuild(GetCategoriesForSlot(playerIndex));

		CharacterDefinition current = teamDefinition.players[playerIndex].characterDefinition;

		foreach (ShopItemCharacter character in GetCharacters())
		{
			if (character.storeItem.itemDefinition == current)
			{
				shopPanel.snapScrollView.EnsureFirstVisible(character.transform, false);
				break;
			}
		}
	}

	public string GetCategoriesForSlot(int index)
	{
		if (index == 0)
		{
			return categoriesGoal;
		}

		if (index >= 8)
		{
			return categoriesStrike;
		}

		return categoriesMidfield;
	}

	public void SetPlayer(PlayerDefinition playerDefinition)
	{
		labelPlayerName.text = playerDefinition.playerName;
		labelPlayerNo.text = string.Empty + playerDefinition.no;
		imagePreview.sprite = playerDefinition.characterDefinition.itemSprite;
	}

	/// <summary>
	/// Shows every character's owned count and deployed state for the slot now selected.
	/// </summary>
	public void UpdateAllCharactersButtons()
	{
		foreach (ShopItemCharacter character in GetCharacters())
		{
			character.UpdateButtons();
			character.UpdateContent();
		}
	}

	/// <summary>
	/// The character itemID has been deployed in the player's slot: it is marked deployed there and
	/// any other character deployed in that slot is taken out.
	/// </summary>
	public void UpdateAllCharacters(PlayerDefinition playerDefinition, string itemID)
	{
		foreach (ShopItemCharacter character in GetCharacters())
		{
			if (character.storeItem.itemDefinition.itemID == itemID)
			{
				if (!character.deployed)
				{
					character.deployed = true;
				}
			}
			else if (character.deployed)
			{
				character.deployed = false;
			}
		}

		SetPlayer(playerDefinition);
	}

	private List<ShopItemCharacter> GetCharacters()
	{
		List<ShopItemCharacter> characters = new List<ShopItemCharacter>();

		foreach (Transform t in shopPanel.snapScrollView.content)
		{
			ShopItemCharacter character = t.GetComponent<ShopItemCharacter>();

			if (character != null && character.storeItem != null)
			{
				characters.Add(character);
			}
		}

		return characters;
	}
}
