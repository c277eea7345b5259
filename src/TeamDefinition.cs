using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// A team: names, strength (goal, defense, offense 0..100), the 11 players and the kits
/// ([0] home, [1] away). Names, the logo and the kits can be customised; the table fields are
/// filled by SeasonManager.sortSeason for the division shown.
/// </summary>
[CreateAssetMenu(fileName = "New Team Definition", menuName = "Zendator/Create Team Definition")]
[Serializable]
public class TeamDefinition : ScriptableObject
{
	[Header("Team")]
	public string uniqueID;
	public string nameTeam_;
	public string nameShort_;
	public int no;
	public string logoDefaultPath;
	public bool isAlwaysUnlocked;
	public bool isWoman;

	[Header("Strength")]
	public int goal;
	public int defense;
	public int offense;

	[Header("Players")]
	public PlayerDefinition[] players;

	[Header("Kits")]
	public Material[] materialDresses;
	public bool yellowUsedForHome;
	public bool yellowUsedForAway;
	public bool darkUsedForHome;
	public bool darkUsedForAway;

	[NonSerialized]
	public string nameTeamEdited_;
	[NonSerialized]
	public string nameShortEdited_;
	[NonSerialized]
	public Sprite customLogo;
	[NonSerialized]
	public Material selectedMaterialTeam1;
	[NonSerialized]
	public Material selectedMaterialTeam2;
	[NonSerialized]
	public int videosWatched;

	[NonSerialized]
	public int games;
	[NonSerialized]
	public int won;
	[NonSerialized]
	public int draws;
	[NonSerialized]
	public int lost;
	[NonSerialized]
	public int points;
	[NonSerialized]
	public int rankRelative;

	[NonSerialized]
	private Dictionary<Material, Texture> defaultDressTextures;

	/// <summary>
	/// The edited name when there is one, else the team's own.
	/// </summary>
	public string nameTeam
	{
		get
		{
			return string.IsNullOrEmpty(nameTeamEdited_) ? nameTeam_ : nameTeamEdited_;
		}

		set
		{
			nameTeamEdited_ = (value == nameTeam_) ? null : value;
		}
	}

	public string nameShort
	{
		get
		{
			return string.IsNullOrEmpty(nameShortEdited_) ? nameShort_ : nameShortEdited_;
		}

		set
		{
			nameShortEdited_ = (value == nameShort_) ? null : value;
		}
	}

	public string customLogoPath
	{
		get
		{
			return Application.persistentDataPath + "/TeamLogoPath_" + no + ".png";
		}
	}

	/// <summary>
	/// Names, player names and numbers, the logo or a kit differ from the team's own.
	/// </summary>
	public bool isCustomized
	{
		get
		{
			if (!string.IsNullOrEmpty(nameTeamEdited_) || !string.IsNullOrEmpty(nameShortEdited_) || customLogo != null)
			{
				return true;
			}

			foreach (PlayerDefinition player in players)
			{
				if (!string.IsNullOrEmpty(player.playerName_) || player.no_ != 0)
				{
					return true;
				}
			}

			for (int i = 0; i < materialDresses.Length && i < 2; i++)
			{
				if (materialDresses[i] != null && File.Exists(DressPath(materialDresses[i])))
				{
					return true;
				}
			}

			return false;
		}
	}

	/// <summary>
	/// Gives every player its team and slot; Unity calls this once the asset's fields are loaded.
	/// </summary>
	private void OnEnable()
	{
		LinkPlayers();
	}

	public void LinkPlayers()
	{
		if (players == null)
		{
			return;
		}

		for (int i = 0; i < players.Length; i++)
		{
			if (players[i] != null)
			{
				players[i].teamDefinition = this;
				players[i].index = i;
			}
		}
	}

	/// <summary>
	/// A downloaded logo is shown as is; otherwise the resource loads the team's default logo.
	/// </summary>
	public void SetTeamLogo(GameEngineSpriteResource spriteResource)
	{
		if (spriteResource == null)
		{
			return;
		}

		if (customLogo != null)
		{
			spriteResource.image.sprite = customLogo;
		}
		else
		{
			spriteResource.spritePath = logoDefaultPath;
		}
	}

	/// <summary>
	/// Uses the logo file at path; without the file the default logo is used again.
	/// </summary>
	public void LoadCustomLogo(string path)
	{
		customLogo = null;
		if (string.IsNullOrEmpty(path) || !File.Exists(path))
		{
			return;
		}

		Texture2D texture = new Texture2D(2, 2);
		if (texture.LoadImage(File.ReadAllBytes(path)))
		{
			customLogo = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
		}
	}

	public void LoadDressTextures()
	{
		if (materialDresses == null)
		{
			return;
		}

		foreach (Material material in materialDresses)
		{
			if (material != null)
			{
				LoadDressTexture(material);
			}
		}
	}

	/// <summary>
	/// Puts a downloaded kit texture (named after the material) on the material, or gives the
	/// material its own texture back when there is no such file.
	/// </summary>
	public void LoadDressTexture(Material material)
	{
		if (defaultDressTextures == null)
		{
			defaultDressTextures = new Dictionary<Material, Texture>();
		}

		string path = DressPath(material);
		if (File.Exists(path))
		{
			Texture2D texture = new Texture2D(2, 2);
			if (texture.LoadImage(File.ReadAllBytes(path)))
			{
				if (!defaultDressTextures.ContainsKey(material))
				{
					defaultDressTextures[material] = material.mainTexture;
				}
				material.mainTexture = texture;
			}
		}
		else if (defaultDressTextures.ContainsKey(material))
		{
			material.mainTexture = defaultDressTextures[material];
			defaultDressTextures.Remove(material);
		}
	}

	/// <summary>
	/// Back to the team's own names, player names and numbers, logo and kits; the downloaded files
	/// are deleted. The caller saves the team and reloads the kit textures.
	/// </summary>
	public void ResetCustomize()
	{
		nameTeamEdited_ = null;
		nameShortEdited_ = null;

		foreach (PlayerDefinition player in players)
		{
			player.SetNameDefaults();
		}

		if (File.Exists(customLogoPath))
		{
			File.Delete(customLogoPath);
		}
		customLogo = null;

		for (int i = 0; i < materialDresses.Length && i < 2; i++)
		{
			if (materialDresses[i] != null && File.Exists(DressPath(materialDresses[i])))
			{
				File.Delete(DressPath(materialDresses[i]));
			}
		}
	}

	public int GetStatsDeltaGoal(PlayerDefinition[] playerDefinitions = null)
	{
		return GetStatsDelta(playerDefinitions, 0, 0, goal);
	}

	public int GetStatsDeltaDefense(PlayerDefinition[] playerDefinitions = null)
	{
		return GetStatsDelta(playerDefinitions, 1, 7, defense);
	}

	public int GetStatsDeltaOffense(PlayerDefinition[] playerDefinitions = null)
	{
		return GetStatsDelta(playerDefinitions, 8, 10, offense);
	}

	/// <summary>
	/// Average of goal, defense and offense with the bought characters' deltas.
	/// </summary>
	public int GetOverallSkill()
	{
		return Mathf.RoundToInt((goal + defense + offense + GetStatsDeltaGoal() + GetStatsDeltaDefense() + GetStatsDeltaOffense()) / 3f);
	}

	/// <summary>
	/// What the special (purchasable) characters in the slots first..last (goalkeeper 0, defence
	/// and midfield 1..7, attack 8..10) change a team value by: each one moves it by its share of
	/// the difference between the character's average attribute and the value. Null uses the
	/// team's own players.
	/// </summary>
	private int GetStatsDelta(PlayerDefinition[] playerDefinitions, int first, int last, int value)
	{
		if (playerDefinitions == null)
		{
			playerDefinitions = players;
		}

		float delta = 0;
		for (int i = first; i <= last && i < playerDefinitions.Length; i++)
		{
			PlayerDefinition player = playerDefinitions[i];
			CharacterDefinition character = player != null ? player.characterDefinition : null;
			if (character == null || character.itemType != GameEngineItemDefinition.ItemType.Purchasable)
			{
				continue;
			}

			float characterValue = (character.attributeSpeed.value + character.attributeSkill.value + character.attributeShoot.value) / 3f;
			delta += (characterValue - value) / (last - first + 1);
		}
		return Mathf.RoundToInt(delta);
	}

	private string DressPath(Material material)
	{
		return Application.persistentDataPath + "/TeamLogoDress_" + material.name + ".png";
	}
}
