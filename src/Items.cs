/*
 * Builds the item registry on Awake by adding each definition list from the GameProfile singleton
 * in a fixed order. The lists run in-app, reward, game mode, trophy, season, character, then
 * character pack. Character definitions are also copied into characterItems, so that subset can be
 * reached without searching the whole registry. base.Awake runs first, and GameProfile's
 * definitions must already exist when it does.
 */
using System.Collections.Generic;

public class Items : GameEngineItems<Items>
{
	public List<GameEngineItemDefinition> characterItems;

	public override void Awake()
	{
		base.Awake();
		// A new list is made on each Awake, so characters are not added twice if Awake runs again.
		this.characterItems = new List<GameEngineItemDefinition>();
		foreach (GameEngineItemDefinition inAppDefinition in GameEngineSingleton<GameProfile>.Instance.inappDefinitions)
		{
			this.AddItem(inAppDefinition);
		}
		foreach (GameEngineItemDefinition rewardDefinition in GameEngineSingleton<GameProfile>.Instance.rewardDefinitions)
		{
			this.AddItem(rewardDefinition);
		}
		foreach (GameModeDefinition gameModeDefinition in GameEngineSingleton<GameProfile>.Instance.gameModeDefinitions)
		{
			this.AddItem(gameModeDefinition);
		}
		foreach (TrophyDefinition trophyDefinition in GameEngineSingleton<GameProfile>.Instance.trophyDefinitions)
		{
			this.AddItem(trophyDefinition);
		}
		foreach (DivisionDefinition divisionDefinition in GameEngineSingleton<GameProfile>.Instance.seasonDefinitions)
		{
			this.AddItem(divisionDefinition);
		}
		foreach (CharacterDefinition characterDefinition in GameEngineSingleton<GameProfile>.Instance.characterDefinitions)
		{
			this.AddItem(characterDefinition);
			this.characterItems.Add(characterDefinition);
		}
		foreach (GameEngineItemDefinition characterPackDefinition in GameEngineSingleton<GameProfile>.Instance.characterPackDefinitions)
		{
			this.AddItem(characterPackDefinition);
		}
	}
}
