/*
 * Lists the player's message-center notifications from PlayerAccount as NewsEntry rows. Clicking a
 * row pushes the shared notification popup and shows that notification in it. Rebuild runs on
 * every open: it clears the rows, rebuilds them and links the back button down to the first row.
 * When a menu is popped back to this one, every row re-applies its own notification.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PlayFab;
using PlayFab.ClientModels;

public class MenuMessageCenter : Menu
{
    public NewsEntry prefabNewsEntry;
    public GameEngineScrollView scrollView;
    public ScrollRect scrollRect;
    public Button buttonBack;
    public Text labelNoNews;
    
    public override void Awake()
    {
        base.Awake();
    }
    
    public override void OnMenuOpened()
    {
        base.OnMenuOpened();
    }
    
    public override void OnMenuOpen()
    {
        base.OnMenuOpen();
        
        Rebuild();
    }

    public virtual void Rebuild()
    {
        labelNoNews.gameObject.SetActive(true);
        // Navigation is cleared while there are no rows and restored below once the first row
        // exists.
        buttonBack.GetComponent<GameEngineFocusable>().SetNavigationDown(null);
        GameEngineMisc.DestroyChildGameObjects(scrollRect.content.transform, true, true, true);
        List<GameEnginePlayerAccountNotification> messageCenterNotifications = GameEngineSingleton<PlayerAccount>.Instance.GetMessageCenterNotifications();
        foreach(GameEnginePlayerAccountNotification notification in messageCenterNotifications)
        {
            NewsEntry newsEntry = null;
            newsEntry = Instantiate(prefabNewsEntry.gameObject, Vector3.zero, Quaternion.identity).GetComponent<NewsEntry>();
            
            // Rows are handed the shared popup from menuManager, the same one their click handler
            // pushes.
            newsEntry.SetNotification(notification, menuManager.menuNotificationPopup);
            
            newsEntry.transform.SetParent(scrollRect.content, worldPositionStays: false);
            // The handler captures this iteration's notification. It pushes the popup before
            // filling it through ShowNotification.
            newsEntry.onClicked += () =>
            {
                menuManager.PushMenu(menuManager.menuNotificationPopup);
                menuManager.menuNotificationPopup.ShowNotification(notification);
            };
        }
        
        scrollView.Scroll(GameEngineScrollView.ScrollTo.Beginning, true);
        
        // With at least one row, back links down to the first row and that row links up to back,
        // and the empty-state label is hidden.
        if(scrollRect.content.childCount > 0)
        {
            buttonBack.GetComponent<GameEngineFocusable>().SetNavigationDown(scrollRect.content.GetChild(0).GetComponent<UnityEngine.UI.Selectable>());
            scrollRect.content.GetChild(0).GetComponent<GameEngineFocusable>().SetNavigationUp(buttonBack);
            labelNoNews.gameObject.SetActive(false);
        }else
        {
            labelNoNews.gameObject.SetActive(true);
        }
    }

    public override void OnMenuClose()
    {
        base.OnMenuClose();
    }
    
    public override void Update()
    {
    }

    public override void OnMenuPoped(GameEngineMenu menu)
    {
        base.OnMenuPoped(menu);
        // Relies on every content child having a NewsEntry, and passes each row its stored
        // notification again.
        foreach(Transform child in scrollRect.content)
        {
            NewsEntry entry = child.GetComponent<NewsEntry>();
            entry.SetNotification(entry.notification, menuManager.menuNotificationPopup);
        }
    }

    public void OnBackClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click(true);
        menuManager.BackMenu();
    }

    public void OnHomeClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        menuManager.ShowMenu(menuManager.menuGameMode);
    }
}
