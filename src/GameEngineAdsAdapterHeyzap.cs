/*
 * Adapter that sends rewarded-video availability, offerwall fetch and availability, and
 * currency-delta requests to the Heyzap SDK, and turns Escape key releases into back presses
 * during Update. Interstitial, rewarded-show and banner calls return the same inert values as the
 * base, and ShowOfferwall reports true without calling the SDK.
 */
using Heyzap;
using UnityEngine;

public class GameEngineAdsAdapterHeyzap : GameEngineAdsAdapter
{

	public bool bannerVisible;
	HZBannerShowOptions showOptions;
	/// <summary>
	/// -1 means "not muted". PauseAudioListener saves and mutes only at -1, and ResumeAudioListener
	/// restores the saved volume and resets to -1, so a repeated pause keeps the first saved level.
	/// For example, at volume 0.8 a pause stores 0.8 and sets 0, a second pause changes nothing,
	/// and a resume sets 0.8 again.
	/// </summary>
	public float previousAudioVolume = -1f;
	public GameEngineAdsAdapterHeyzap()
	{
		previousAudioVolume = -1f;
	}

	public void PauseAudioListener()
	{
		if (previousAudioVolume == -1f)
		{
			previousAudioVolume = AudioListener.volume;
			AudioListener.volume = 0f;
		}
	}

	public void ResumeAudioListener()
	{
		if (previousAudioVolume != -1f)
		{
			AudioListener.volume = previousAudioVolume;
			previousAudioVolume = -1f;
		}
	}

	public void Fetch()
	{
	}

	public override bool ShowInterstitial()
	{
		return false;
	}

    public override bool ShowRewardedVideo()
    {
        Debug.Log("dev--GameEngineAdsAdapterHeyzap--弹出视频广告");
        return false;
    }

	public override void ShowBanner(bool showOnTop = true, bool forceReload = false)
	{
	}

	public override void HideBanner(bool destroy = false)
	{
	}

	public override bool GetCurrentBannerDimensions(out Rect banner)
	{
		banner = new Rect(0f, 0f, 0f, 0f);
		return false;
	}

	public override bool IsRewardedVideAvailable()
	{
        Debug.Log("dev--检查视频广告是否可用");
        return HZIncentivizedAd.IsAvailable();
	}

	/// <summary>
	/// Runs the base method and then Fetch, both of which are empty bodies here.
	/// </summary>
	public override void FetchRewardedVideo()
	{
		base.FetchRewardedVideo();
		Fetch();
	}

	public override void FetchOfferwall()
	{
		HZOfferWallAd.Fetch();
	}

	public override bool IsOfferwallAvailable()
	{
		return HZOfferWallAd.IsAvailable();
	}

	public override bool ShowOfferwall(string location)
	{
		return true;
	}

	public override void CheckOfferwall(string currency)
	{
		HZOfferWallAd.RequestDeltaOfCurrency(currency);
	}

	/// <summary>
	/// Checked on every frame that GameEngineAds.Update runs; an Escape key-up is passed to
	/// HeyzapAds.OnBackPressed.
	/// </summary>
	public override void Update()
	{
		base.Update();
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			HeyzapAds.OnBackPressed();
			return;
        }
	}
}
