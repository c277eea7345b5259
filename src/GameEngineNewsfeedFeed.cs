/*
 * Holds one newsfeed entry: enabled flag, name, landscape and portrait images as URL, local file
 * name and path, and loaded texture, plus link and analytics URLs.
 */
using UnityEngine;
using UnityEngine.Events;

public class GameEngineNewsfeedFeed
{
    public bool isEnabled;
    public string name;

    public string imageLocalFileNameLandscape;
    public string imageLocalFilePathLandscape;

    public string imageLocalFileNamePortrait;
    public string imageLocalFilePathPortrait;

    public string imageUrlLandscape;
    public string imageUrlPortrait;
    public string linkUrl;
    public string linkAnalyticsUrl;

    public Texture2D imageTextureLandscape;
    public Texture2D imageTexturePortrait;

	public GameEngineNewsfeedFeed()
    {

	}
}
