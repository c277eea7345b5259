/*
 * Main-menu button for free coins. Each refresh resets the coin mover and sets the subtitle from
 * the video reward data. A click adds 1000 coins through MyAdvertisementManager, refreshes the
 * header at once and again six seconds later, and then shows a video ad. A change of application
 * focus also schedules a header refresh after two seconds.
 */
using PlayFab;
using PlayFab.ClientModels;
using System;
using UnityEngine;
using UnityEngine.UI;

public class MenuButtonFreeCoins : MenuButton
{
    public Text labelScrollText;
    public RectTransform imageAvailable;
    public CoinMover coinMover;
    public Text labelTitleSub;
    public override void Start()
    {
        base.Start();
        // Weight 0 overrides the base default of 1.
        this.autoPlayWeight = 0;
    }

    public override void OnUpdate()
    {
        base.OnUpdate();

        this.coinMover.Reset();

        UpdateVideoRewardText();
    }

    private void UpdateVideoRewardText()
    {
        var videoRewardData = GameEngineSingleton<PlayerAccount>.Instance.GetVideoReward();

        // With no reward data, the subtitle keeps its current text.
        if (videoRewardData != null)
        {
            // The coin amount is shown only when the reward text is empty and the reward's bundled
            // currencies include CN; otherwise a fixed prompt is used.
            if (string.IsNullOrEmpty(videoRewardData.Text))
            {
                var itemDefinitionScriptable = GameEngineSingleton<PlayerAccount>.Instance.GetReward(videoRewardData.Reward);

                if (itemDefinitionScriptable.bundledVirtualCurrencies != null && itemDefinitionScriptable.bundledVirtualCurrencies.ContainsKey("CN"))
                {
                    var amount = itemDefinitionScriptable.bundledVirtualCurrencies["CN"];
                    labelTitleSub.text = "看一小段视频，然后领取\n" + amount + " 金币";
                }
                else
                {
                    labelTitleSub.text = "看视频免费领金币";
                }
            }
            else
            {
                labelTitleSub.text = "看视频免费领金币";
            }
        }
    }

    public override void OnClicked()
    {
        // The base plays a click only when menuToOpen is set, so in that case a second click sound
        // follows below.
        base.OnClicked();
        Debug.Log("dbg--点击主界面按钮--MenuButtonFreeCoins=="+ gameObject.name);
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        MyAdvertisementManager.AddMyCoins(1000);
        OnUpdateUserData();
        // A second refresh six seconds later reads the coin count again. Invoke looks up the
        // private method by name, so renaming it would silently stop this call.
        Invoke("OnUpdateUserData", 6f);
        MyAdvertisementManager.OnShowVideoAds();
    }

    public override void OnClose()
    {
        base.OnClose();

        this.coinMover.Reset();
    }

    private void OnAddFreeCoins()
    {
        if (MenuHeader._Instance)
        {
            MenuHeader._Instance.UpdateUserData();
        }
    }
    void toastText(System.Object str)
    {
        AndroidJavaObject unityActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaClass Toast = new AndroidJavaClass("android.widget.Toast");
        var context = unityActivity.Call<AndroidJavaObject>("getApplicationContext");
        unityActivity.Call("runOnUiThread", new AndroidJavaRunnable(() => { AndroidJavaObject javaString = new AndroidJavaObject("java.lang.String", str.ToString()); Toast.CallStatic<AndroidJavaObject>("makeText", context, javaString, Toast.GetStatic<int>("LENGTH_SHORT")).Call("show"); }));

    }

    private void OnUpdateUserData()
    {
        // Does nothing when no MenuHeader instance exists.
        if (MenuHeader._Instance)
        {
            Debug.Log("dbg--金币的数量是："+ MyAdvertisementManager.GetMyCoins());
            MenuHeader._Instance.UpdateUserData();
        }
    }
    private void OnApplicationFocus(bool focus)
    {
        Debug.Log("dbg--获得焦点==" + focus);
        // Runs on both gaining and losing focus, because focus is never checked.
        Invoke("OnUpdateUserData", 2f);
    }
}
