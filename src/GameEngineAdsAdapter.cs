/*
 * Base ad adapter whose virtual methods supply inert defaults. Shows and offerwall availability
 * return false, banner dimensions come back as a zero rect, and rewarded video always reports
 * available. GameEngineAds holds one instance and calls through it, so a subclass overrides only
 * what its network supports.
 */
using UnityEngine;

public class GameEngineAdsAdapter
{
	public virtual bool ShowInterstitial()
	{
		return false;
	}

	public virtual bool ShowRewardedVideo()
	{
		return false;
	}

	public virtual void ShowBanner(bool showOnTop = true, bool forceReload = false)
	{
	}

	public virtual void HideBanner(bool destroy = false)
	{
	}

	public virtual bool GetCurrentBannerDimensions(out Rect banner)
	{
		banner = new Rect(0f, 0f, 0f, 0f);
		return false;
	}

	public virtual bool IsRewardedVideAvailable()
	{
        Debug.Log("dev--视频奖励是否可用");
        return true;
	}

	public virtual void FetchRewardedVideo()
	{
	}

	public virtual void FetchOfferwall()
	{
	}

	public virtual bool IsOfferwallAvailable()
	{
		return false;
	}

	public virtual bool ShowOfferwall(string location)
	{
		return false;
	}

	public virtual void CheckOfferwall(string currency)
	{
	}

	public virtual void Update()
	{
	}
}
