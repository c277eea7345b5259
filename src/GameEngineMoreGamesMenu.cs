using UnityEngine;

/// <summary>
/// Popup advertising the maker's other games; its button opens their store page, taken from the
/// app configuration ("MoreGames/URL") when it has one.
/// </summary>
public class GameEngineMoreGamesMenu : Menu
{
	public string moreGamesURL;

	public void OnMoreGamesClicked()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click();
		string url = moreGamesURL;
		GameEnginePropertyList appConfig = GameEngineSingleton<GameEngineAppConfig>.Instance.appConfig;
		if (appConfig != null)
		{
			url = appConfig.getString("MoreGames/URL", url);
		}
		if (!string.IsNullOrEmpty(url))
		{
			Application.OpenURL(GameEngineSingleton<GameEngine>.Instance.MakeAffiliateLink(url));
		}
		menuManager.PopMenu();
	}

	public void OnBackClicked()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click(true);
		menuManager.PopMenu();
	}
}
