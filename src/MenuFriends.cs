/*
 * Shows the player's friends as a scrollable column of FriendEntry rows fetched through
 * PlayerAccount.GetFriendsList. From here the player can add a friend by typed ID, remove a
 * non-Facebook friend, open a friend's profile popup, or connect to and invite through Facebook.
 * Rebuild is the hub: opening the menu, a successful add, a remove, resuming the app and returning
 * from the Facebook login all call it. Each time it clears the rows, refetches the list and
 * rewires gamepad navigation. The fetched list is cached in friendsListResult for the local
 * duplicate check in OnAddNewFriendSearch.
 */
using UnityEngine;
using UnityEngine.UI;
using PlayFab;
using PlayFab.ClientModels;

public class MenuFriends : Menu
{
    public Button buttonBack;
    public Button buttonAdd;
    public Button buttonBackAddFriendPanel;
    public RectTransform panelAddFriend;
    public InputField inputUsername;
    public Text labelMessage;
    public MenuLoginZendator menuLogin;
    
    /// <summary>
    /// Result of the last successful fetch. It is null while a fetch is pending or after one
    /// failed, and in that case the duplicate check in OnAddNewFriendSearch is skipped.
    /// </summary>
    GameEnginePlayerAccountFriendsListResults friendsListResult;
    
    public FriendEntry prefabFriendEntry;
    public GameEngineScrollView scrollView;
    public ScrollRect scrollRect;
    public MenuPlayerProfilePopup menuProfilePopup;
    public RectTransform panelFacebook;
    public RectTransform panelFacebookInvite;
    public RectTransform panelSeperator;
    public Text textNoFriends;
    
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
        
        // Paired with RemoveListener in OnMenuClose, so the menu stays registered with
        // NetworkManager only while it is open.
        GameEngineSingleton<NetworkManager>.Instance.AddListener(this);
        labelMessage.text = string.Empty;
        
        panelAddFriend.gameObject.SetActive(false);
        
        Rebuild();
    }

    public virtual void Rebuild()
    {
        // Clearing the cache first means a search made before the new fetch completes skips the
        // duplicate check instead of comparing against a stale list.
        friendsListResult = null;
        textNoFriends.gameObject.SetActive(true);
        textNoFriends.text = "寻找好友...";
        GameEngineMisc.DestroyChildGameObjects(scrollRect.content.transform, true, true, true);
        // Until any rows exist, back and add navigate straight to each other. The success callback
        // re-links them through the first and last rows.
        buttonBack.GetComponent<GameEngineFocusable>().SetNavigationDown(buttonAdd);
        buttonAdd.GetComponent<GameEngineFocusable>().SetNavigationUp(buttonBack);
        
        ShowSpinner();
        // The fetch is asynchronous, so the Facebook panel switch at the end of Rebuild runs right
        // away, without waiting for this callback.
        GameEngineSingleton<PlayerAccount>.Instance.GetFriendsList((result) =>
        {
            int count = 0;
            HideSpinner();
            foreach(GameEnginePlayerAccountFriendsListEntry friendEntry in result.entries)
            {
                FriendEntry entry = null;
                count ++;
                entry = Instantiate(prefabFriendEntry.gameObject, Vector3.zero, Quaternion.identity).GetComponent<FriendEntry>();
                entry.facebookID = friendEntry.facebookID;
                entry.playerID = friendEntry.playerID;
                entry.labelName.text = string.Empty + friendEntry.userDisplayName;
                // worldPositionStays false lets the row take its layout from the content container
                // instead of keeping its spawn position.
                entry.transform.SetParent(scrollRect.content, worldPositionStays: false);
                // Links the row to the chat friend that NetworkManager returns for this playerID.
                entry.chatFriend = GameEngineSingleton<NetworkManager>.Instance.AddChatFriend(entry.playerID);
                entry.UpdateProfile();
                // The lambda captures this iteration's friendEntry, so each row's button opens its
                // own friend's profile.
                entry.buttonViewProfile.onClick.AddListener(() =>
                {
                    GameEngineSingleton<GameEngineAudio>.Instance.Click();
                    menuProfilePopup.playerID = friendEntry.playerID;
                    menuManager.PushMenu(menuProfilePopup);
                });


                // Only friends without a facebookID get a remove handler. Both the success and
                // error paths rebuild, so the list is refetched either way.
                if(string.IsNullOrEmpty(entry.facebookID))
                {
                    entry.buttonRemove.onClick.AddListener(() =>
                    {
                        GameEngineSingleton<GameEngineAudio>.Instance.Click();
                        ShowSpinner();
                        
                        GameEngineSingleton<PlayerAccount>.Instance.RemoveFriend(entry.playerID, () =>
                        {
                            HideSpinner();
                            Rebuild();
                        },
                        (error) =>
                        {
                            HideSpinner();
                            Rebuild();
                        });
                    });
                }
                else
                {
                    // HIDE REMOVE BUTTON - THIS IS A FACEBOOK FRIEND
                    entry.buttonRemove.gameObject.SetActive(false);
                }

                entry.UpdateProfile();
            }
            // Cached only after every row is built, so the duplicate check sees the complete list.
            this.friendsListResult = result;
            
            // SETUP THE NAVIGATION
            if(scrollRect.content.childCount > 0)
            {
                // Back links down to the first row's profile button, and add links up to the last
                // row's. With three rows, back goes to row 0 and add to row 2; with one row, both
                // meet the same button.
                buttonBack.GetComponent<GameEngineFocusable>().SetNavigationDown(scrollRect.content.GetChild(0).GetComponent<FriendEntry>().buttonViewProfile.GetComponent<UnityEngine.UI.Selectable>());
                scrollRect.content.GetChild(0).GetComponent<FriendEntry>().buttonViewProfile.GetComponent<GameEngineFocusable>().SetNavigationUp(buttonBack);
                buttonAdd.GetComponent<GameEngineFocusable>().SetNavigationUp(scrollRect.content.GetChild(scrollRect.content.childCount - 1).GetComponent<FriendEntry>().buttonViewProfile.GetComponent<UnityEngine.UI.Selectable>());
                scrollRect.content.GetChild(scrollRect.content.childCount - 1).GetComponent<FriendEntry>().buttonViewProfile.GetComponent<GameEngineFocusable>().SetNavigationDown(buttonAdd);
            }else
            {
                buttonAdd.GetComponent<GameEngineFocusable>().SetNavigationUp(buttonBack);
            }
            
            scrollView.Scroll(GameEngineScrollView.ScrollTo.Beginning, true);
            
            // count equals the number of entries. Zero keeps the label visible with the
            // add-or-invite prompt; otherwise the label is hidden.
            if(count == 0)
            {
                textNoFriends.text = "在任何情况下，首先添加或邀请朋友直接挑战他们";
            }else
            {
                textNoFriends.gameObject.SetActive(false);
            }
        },
        (error) =>
        {
            // On failure no rows are built and the label stays visible with the same prompt as an
            // empty list.
            textNoFriends.text = "在任何情况下，首先添加或邀请朋友直接挑战他们";
            HideSpinner();
        });
        
        // Facebook accounts see the invite panel and non-Facebook accounts see the connect panel.
        // The separator is shown in both cases.
        if(GameEngineSingleton<PlayerAccount>.Instance.userProfile.IsFacebookAccount())
        {
            panelFacebook.gameObject.SetActive(false);
            panelFacebookInvite.gameObject.SetActive(true);
            panelSeperator.gameObject.SetActive(true);
        }else
        {
            panelFacebook.gameObject.SetActive(true);
            panelSeperator.gameObject.SetActive(true);
            panelFacebookInvite.gameObject.SetActive(false);
        }
    }
    
    // BUTTON CALLBACK
    public void OnAddNewFriend()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        
        panelAddFriend.gameObject.SetActive(true);
        // Moves input focus to the add panel's close button so a gamepad user lands inside the
        // panel.
        GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = buttonBackAddFriendPanel.gameObject;
    }
    
    // BUTTON CALLBACK
    public void OnAddNewFriendSearch()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        // CHECK IF ALREADY A FRIEND:

        if(friendsListResult != null)
        {
            // Compares the typed text against each cached playerID with exact, case-sensitive
            // string equality. A match on a display name does not count.
            foreach(GameEnginePlayerAccountFriendsListEntry f in friendsListResult.entries)
            {
                if(f.playerID == inputUsername.text)
                {
                    labelMessage.text = "已经是好友";
                    return;
                }
            }
        }
        
        
        ShowSpinner();
        // On success the panel closes and the list is rebuilt. Any error shows the user-not-found
        // message and leaves the panel open for another try.
        GameEngineSingleton<PlayerAccount>.Instance.AddFriend(inputUsername.text,
        () =>
        {
            HideSpinner();
            labelMessage.text = string.Empty;
            panelAddFriend.gameObject.SetActive(false);
            Rebuild();
        },
        (error) =>
        {
            HideSpinner();
            labelMessage.text = "未找到用户";
        });
    }
    
    // BUTTON CALLBACK
    public void OnAddNewFriendClose()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        panelAddFriend.gameObject.SetActive(false);
    }

    public override void OnMenuClose()
    {
        base.OnMenuClose();
        GameEngineSingleton<NetworkManager>.Instance.RemoveListener(this);
    }
    
    public void OnBackClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click(true);

        // The first back press closes the add panel if it is open; only a press with the panel
        // closed leaves the menu.
        if(panelAddFriend.gameObject.activeSelf)
        {
            panelAddFriend.gameObject.SetActive(false);
        }else
        {
            menuManager.BackMenu();
        }
    }

    public override void OnChatOnlineStatusChanged(GameEngineChatFriend friend)
    {
        // Refreshes every row, whichever friend changed, and relies on every content child having
        // a FriendEntry.
        foreach(Transform child in scrollRect.content)
        {
            FriendEntry entry = child.GetComponent<FriendEntry>();
            entry.UpdateOnlineStatus();
        }
    }
    
    public void OnConnectFacebook()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        
        // The lambda passed third starts the Facebook login on the pushed login menu. The last
        // lambda closes the add panel if it is open before rebuilding.
        menuManager.PushMenu(menuLogin, null, () =>
        {
            menuLogin.OnLoginFacebook();
        }
        ,null,
        () => // WHEN FRIEND REBUILD()(get friends again)
        {
            if(panelAddFriend.gameObject.activeSelf)
            {
                panelAddFriend.gameObject.SetActive(false);
            }
            Rebuild();
        });
    }
    
    public void OnApplicationPause(bool pause)
    {
        // Unity calls this with false on resume. The list is refetched only if this menu is open
        // at that moment.
        if(!pause && IsOpen)
        {
            Rebuild();
        }
    }

    public void OnInviteFacebookFriends()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        GameEngineSingleton<PlayerAccount>.Instance.InviteFacebookFriends();
    }
}
