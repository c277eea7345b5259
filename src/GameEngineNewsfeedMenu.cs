using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a news feed entry's image for the screen's orientation; tapping it opens the entry's
/// link. Either way the feed is told it was closed, so it waits before showing the next.
/// </summary>
public class GameEngineNewsfeedMenu : MonoBehaviour
{
	public RawImage imageLandscape;
	public RawImage imagePortrait;
	[HideInInspector] public GameEngineNewsfeedFeed feed;

	void Start()
	{
		bool portrait = Screen.orientation == ScreenOrientation.Portrait || Screen.orientation == ScreenOrientation.PortraitUpsideDown;
		if (imageLandscape != null)
		{
			imageLandscape.gameObject.SetActive(!portrait);
			imageLandscape.texture = feed != null ? feed.imageTextureLandscape : null;
		}
		if (imagePortrait != null)
		{
			imagePortrait.gameObject.SetActive(portrait);
			imagePortrait.texture = feed != null ? feed.imageTexturePortrait : null;
		}
		GameEngineSingleton<GameEngineAnalytics>.Instance.DesignEvent("Newsfeed:Shown:" + FeedName());
	}

	public void OnImageClicked()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click();
		GameEngineSingleton<GameEngineAnalytics>.Instance.DesignEvent("Newsfeed:Clicked:" + FeedName());
		if (feed != null && !string.IsNullOrEmpty(feed.linkUrl))
		{
			Application.OpenURL(GameEngineSingleton<GameEngine>.Instance.MakeAffiliateLink(feed.linkUrl));
		}
		Close();
	}

	public void OnCloseClicked()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click(true);
		GameEngineSingleton<GameEngineAnalytics>.Instance.DesignEvent("Newsfeed:Closed:" + FeedName());
		Close();
	}

	string FeedName()
	{
		return feed != null ? feed.name : "Unknown";
	}

	void Close()
	{
		GameEngineSingleton<GameEngineNewsfeed>.Instance.OnCloseNewsfeed();
		Destroy(gameObject);
	}
}
