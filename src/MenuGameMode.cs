/*
 * Game-mode selection menu that drives a set of MenuButtons: it refreshes them on open, closes
 * them on close, and in autoplay clicks one at random by weight. Opening clears the post-game
 * return menu and switches the background music to the standard clip. Once fully opened, it
 * subscribes to the re-login event and re-logs in when needed. RemoveCallbacks removes that
 * subscription again; it runs on OnMenuClosing and from the tutorial button. Awake replaces
 * several label texts found by path under this menu.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MenuGameMode : Menu
{
    public Menu menuMain;
    public AudioClip audioClipStandard;
    public MenuButton[] menuButtons;
    public Dialog prefabDialog;
    private bool isOpened;

    public override void Awake()
    {
        base.Awake();
        OnChinesization();
    }

    public override void OnMenuOpen()
    {
        Debug.Log("lordetec--MenuGameMode--打开主界面游戏模式界面：没网络时按钮不能点击隐藏没有网络提示");
        base.OnMenuOpen();
        isOpened = false;
        GameEngineSingleton<GameProfile>.Instance.returnToMenuAfterGame = null;
        // The music restarts only when the clip differs, so reopening the menu leaves a track that
        // is already playing alone.
        if (GameEngineSingleton<GameEngineAudio>.Instance.audioSourceBackground.clip != audioClipStandard)
        {
            GameEngineSingleton<GameEngineAudio>.Instance.audioSourceBackground.clip = audioClipStandard;
            GameEngineSingleton<GameEngineAudio>.Instance.audioSourceBackground.Play();
        }
        UpdateButtons();
    }

    public override void OnMenuClose()
    {
        isOpened = false;
        base.OnMenuClose();
        foreach (MenuButton menuButton in menuButtons)
        {
            menuButton.OnClose();
        }
    }

    public void UpdateButtons()
    {
        foreach (MenuButton menuButton in menuButtons)
        {
            menuButton.OnUpdate();
        }
    }

    public override void Update()
    {
        base.Update();
    }

    public override void UpdateAutoplay()
    {
        base.UpdateAutoplay();
        // Random.Range with ints excludes the upper bound, so this fires on about 1 call in 100.
        // Once it fires, 95 of 100 draws click a button and the rest go back to the main menu.
        if (UnityEngine.Random.Range(0, 100) == 1)
        {
            if (UnityEngine.Random.Range(0, 100) < 95)
            {
                List<MenuButton> weightedButtons = new List<MenuButton>();
                foreach (MenuButton menuButton in menuButtons)
                {
                    bool pickable = true;
                    // Each enabled button other than MenuButtonFreeCoins is added autoPlayWeight
                    // times, so the weights act as odds: a button of weight 30 next to one of
                    // weight 10 is picked 30 times in 40.
                    if (menuButton.isEnabled)
                    {
                        if (menuButton.GetType() == typeof(MenuButtonFreeCoins))
                        {
                            pickable = false;
                        }
                        if (pickable)
                        {
                            for (int j = 0; j < menuButton.autoPlayWeight; j++)
                            {
                                weightedButtons.Add(menuButton);
                            }
                        }
                    }
                }
                int index = UnityEngine.Random.Range(0, weightedButtons.Count);
                weightedButtons[index].OnClicked();
            }
            else
            {
                OnBackClicked();
            }
        }
    }

    public void OnBackClicked()
    {
        Debug.Log("lordetec--MenuGameMode--OnBackClicked");
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
        menuManager.ShowMenu(menuMain);
    }

    public void OnHomeClicked()
    {
        Debug.Log("lordetec--MenuGameMode--OnHomeClicked");
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
        menuManager.ShowMenu(menuMain);
    }

    public void OnOptionsClicked()
    {
        Debug.Log("lordetec--MenuGameMode--OnOptionsClicked");
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
    }

    public override void OnMenuOpened()
    {
        base.OnMenuOpened();
        isOpened = true;
        // The handler is attached before the re-login check, so it stays attached after the early
        // return; RemoveCallbacks detaches it on closing.
        GameEnginePlayerAccount<PlayerAccount>.onReLoginRequired += OnReLoginRequired;
        if (GameEngineSingleton<PlayerAccount>.Instance.IsReLoginRequired())
        {
            GameEngineSingleton<PlayerAccount>.Instance.Relogin(menuManager, menuMain);
            return;
        }
        if (GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn())
        {
            // A logged-in player who has the tutorial reward but not the training-teams reward
            // returns here, with notificationsEnabled left as it was.
            if (menuManager.rewardPlayedTutorial.unlocked && !menuManager.rewardTrainingTeams.unlocked)
            {
                Debug.Log("lordetec--MenuGameMode--是否锁定1");
                return;
            }
            Debug.Log("lordetec--MenuGameMode--是否锁定2");
            notificationsEnabled = true;
        }

    }

    public void RemoveCallbacks()
    {
        // CancelInvoke stops every pending Invoke on this component, not only one.
        CancelInvoke();
        GameEnginePlayerAccount<PlayerAccount>.onReLoginRequired -= OnReLoginRequired;
    }

    public override void OnMenuClosing()
    {
        base.OnMenuClosing();
        RemoveCallbacks();
    }

    public override void OnNetworkRoomJoined()
    {
        Debug.Log("MenuGameMode::OnNetworkRoomJoined");
    }

    public void OnReLoginRequired()
    {
        // Runs whenever PlayerAccount raises onReLoginRequired while attached, but re-logs in only
        // while this menu is open and current and the user is still logged in.
        if (IsOpen && menuManager.CurrentMenu == this && GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn())
        {
            GameEngineSingleton<PlayerAccount>.Instance.Relogin(menuManager, menuMain);
        }
    }

    public override bool NotificationCanShow(GameEnginePlayerAccountNotification.NotificationType notificationType)
    {
        // Notifications show only when the base allows them and the player is either logged out or
        // has unlocked the training-teams reward.
        return base.NotificationCanShow(notificationType) && (!GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn() || menuManager.rewardTrainingTeams.unlocked);
    }

    private void OnChinesization()
    {
        string[] trans = new string[]
        {
        "Content/MaximumContentArea/Content/Vertical/Bottom/Bottom/NodeTutorial/Content/LabelNodeTitle/LabelTitleSub",
        "MenuHeader/TopPanel/PanelLeft/PanelUser/Panel/Panel/Panel/LabelUserName",
        "Content/MaximumContentArea/Content/Vertical/Bottom/Bottom/NodeQuickGame/Content/LabelNodeTitle/LabelTitleSub",
        "Content/MaximumContentArea/Content/Vertical/Top/Panel/Top/Empty/Divisions/NodeWorldcup/LabelNodeTitle/LabelTitleSub"
        };
        string[] text = new string[]{
        "学习如何踢足球","玩家","在一场快速比赛中发挥你的最佳水平，或者使用2个控制器进行比赛","足球萌将"
        };
        // Paths and texts pair by index and trans drives the loop, so text needs at least as many
        // entries; a path that finds nothing is skipped.
        for (int i = 0; i < trans.Length; i++)
        {
            if (transform.Find(trans[i]) != null)
            {
                transform.Find(trans[i]).GetComponent<Text>().text = text[i];
            }
        }
    }
}
