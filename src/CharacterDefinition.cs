using System;
using UnityEngine;

/// <summary>
/// A player character: its model and particles, position type and the Speed, Skill and Shoot
/// attributes (0..100) that raise a player's match attributes. Bought characters are counted in
/// PlayerPrefs under the item ID; deploying one into a team takes one from that count.
/// </summary>
[CreateAssetMenu(fileName = "New Character Definition", menuName = "Zendator/Create Character Definition")]
[Serializable]
public class CharacterDefinition : ItemDefinition
{
	[Header("Character")]
	public CharacterType playerType;
	public GameEngineAnimatedCharacter prefabAnimatedCharacter;
	public ParticleSystem prefabRunParticle;
	public ParticleSystem prefabKickParticle;

	/// <summary>
	/// Teams this character is deployed in, rebuilt from the rosters by PlayerAccount.
	/// </summary>
	[NonSerialized]
	public int deployedInstances;

	/// <summary>
	/// Copies that can still be deployed: the bought count not yet deployed, plus inventory uses
	/// not yet taken by a team.
	/// </summary>
	public int myDeployableCount
	{
		get
		{
			return PlayerPrefs.GetInt(itemID, 0) + Mathf.Max(0, RemainingUses() - deployedInstances);
		}
	}

	public GameEngineItemAttribute attributeSpeed
	{
		get
		{
			return GetAttribute("Speed");
		}
	}

	public GameEngineItemAttribute attributeSkill
	{
		get
		{
			return GetAttribute("Skill");
		}
	}

	public GameEngineItemAttribute attributeShoot
	{
		get
		{
			return GetAttribute("Shoot");
		}
	}

	/// <summary>
	/// The attribute of that name; a character without it gets a value of 0.
	/// </summary>
	private GameEngineItemAttribute GetAttribute(string attributeName)
	{
		if (attributes != null)
		{
			foreach (GameEngineItemAttribute attribute in attributes)
			{
				if (attribute.name == attributeName)
				{
					return attribute;
				}
			}
		}

		GameEngineItemAttribute empty = new GameEngineItemAttribute();
		empty.name = attributeName;
		empty.display = false;
		return empty;
	}
}
