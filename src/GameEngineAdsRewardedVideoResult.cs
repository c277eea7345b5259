/// <summary>
/// What the server answers to a watched rewarded video (the second callback of
/// GameEngineAds.ShowRewardedVideo, which no one calls in this build).
/// </summary>
public class GameEngineAdsRewardedVideoResult
{
}
