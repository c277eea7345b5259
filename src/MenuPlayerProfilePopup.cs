/*
 * Popup that shows another player's profile, looked up by playerID, which must be set before the
 * popup opens. The profile loads asynchronously behind a loading state, and for other players an
 * add-friend button reflects and changes the friend status.
 */
using PlayFab;
using UnityEngine.Events;
using UnityEngine.UI;

public class MenuPlayerProfilePopup : Menu
{
	public PanelProfile panelProfile;

	public string playerID;

	public Button buttonAddAsFriend;

	public Text labelAddFriends;

	public override void Awake()
	{
		base.Awake();
	}

	public override void OnMenuOpen()
	{
		base.OnMenuOpen();
		UpdateProfile();
	}

	public override void OnMenuClosed()
	{
		base.OnMenuClosed();
	}

	public void OnBackClicked()
	{
		GameEngineAudio.Instance.Click();
		menuManager.PopMenu(false);
	}

	public void UpdateProfile()
	{
		buttonAddAsFriend.gameObject.SetActive(false);
		panelProfile.ShowLoading();
		PlayerAccount.Instance.GetPlayerProfile(playerID, delegate(PlayerAccountProfile result)
		{
			// A null result leaves the panel in the loading state set above; only the error
			// callback shows the not-found view.
			if (result != null)
			{
				panelProfile.ShowProfile(result);
				if (playerID != PlayerAccount.Instance.userProfile.userPlayerAccountID)
				{
					// Friend support controls only whether the button is visible; the label and
					// interactability below are set either way.
					if (GameEngine.buildConfiguration.HasFriendSupport)
					{
						buttonAddAsFriend.gameObject.SetActive(true);
					}
					if (NetworkManager.Instance.GetChatFriend(playerID) != null)
					{
						buttonAddAsFriend.interactable = false;
						labelAddFriends.text = "朋友";
					}
					else
					{
						buttonAddAsFriend.interactable = true;
						labelAddFriends.text = "加为好友";
						// Clearing the listeners first stops handlers from earlier refreshes from
						// stacking up, which would send several friend requests per click.
						buttonAddAsFriend.onClick.RemoveAllListeners();
						buttonAddAsFriend.onClick.AddListener(delegate
						{
							labelAddFriends.text = "添加中...";
							PlayerAccount.Instance.AddFriend(playerID, delegate
							{
								buttonAddAsFriend.interactable = false;
								labelAddFriends.text = "现在的好友";
								NetworkManager.Instance.AddChatFriend(playerID);
							}, delegate
							{
								labelAddFriends.text = "失败";
							});
						});
					}
				}
			}
		}, delegate
		{
			panelProfile.ShowProfileNotFound();
		});
	}
}
