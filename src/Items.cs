using System.Collections.Generic;

public class Items : GameEngineItems<Items>
{
	public List<GameEngineItemDefinition> characterItems;

	public override void Awake()
	{
		// Definitions are registered in this fixed order: in-app purchases, rewards, game modes,
		// trophies, seasons, characters, character packs.
		base.Awake();
		this.characterItems = new List<GameEngineItemDefinition>();
		foreach (GameEngineItemDefinition definition in GameEngineSingleton<GameProfile>.Instance.inappDefinitions)
		{
			this.AddItem(definition);
		}
		foreach (GameEngineItemDefinition definition2 in GameEngineSingleton<GameProfile>.Instance.rewardDefinitions)
		{
			this.AddItem(definition2);
		}
		foreach (GameModeDefinition definition3 in GameEngineSingleton<GameProfile>.Instance.gameModeDefinitions)
		{
			this.AddItem(definition3);
		}
		foreach (TrophyDefinition definition4 in GameEngineSingleton<GameProfile>.Instance.trophyDefinitions)
		{
			this.AddItem(definition4);
		}
		foreach (DivisionDefinition definition5 in GameEngineSingleton<GameProfile>.Instance.seasonDefinitions)
		{
			this.AddItem(definition5);
		}
		foreach (CharacterDefinition characterDefinition in GameEngineSingleton<GameProfile>.Instance.characterDefinitions)
		{
			this.AddItem(characterDefinition);
			// Characters are also kept in characterItems, so they can be listed without searching
			// every registered item.
			this.characterItems.Add(characterDefinition);
		}
		foreach (GameEngineItemDefinition definition6 in GameEngineSingleton<GameProfile>.Instance.characterPackDefinitions)
		{
			this.AddItem(definition6);
		}
	}
}
