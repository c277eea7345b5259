/*
 * Friend list row showing a name, an avatar and online state taken from a chat friend record.
 * UpdateProfile starts an asynchronous avatar fetch, then calls UpdateOnlineStatus.
 * UpdateOnlineStatus colors the status icon, sets the challenge label text and plays a sound when
 * the friend becomes available to play.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class FriendEntry : MonoBehaviour
{
	public Text labelName;
	public Image imageProfile;
	public string facebookID;
	public string playerID;
	public Button buttonRemove;
	public Button buttonViewProfile;
	public Button buttonChallenge;
	public Text labelChallenge;
	public Image imageOnlineStatus;
	public bool invited;
	public bool wasOffline;
	public bool wasPlaying;
	public AudioClip audioClipCameOnline;

	public GameEngineChatFriend chatFriend;

		
	public void UpdateProfile()
	{
		// Fetch profile picture if we have got a facebookId
		if (facebookID != null)
		{
			
			
			// The callback can run later, so it checks both the sprite and the image before
			// assigning.
			GameEnginePlayerAccount<PlayerAccount>.GetUserFacebookAvatar(facebookID, delegate (Sprite result) 
			{
				if (result != null && imageProfile != null) {
					imageProfile.sprite = result;
				}
			});
		}

		UpdateOnlineStatus();
	}

	public void UpdateOnlineStatus()
	{
		bool didCameOnline = false;
		// Without a status image the method returns early, so neither the label nor the sound is
		// updated.
		if (imageOnlineStatus == null) return;
		if (chatFriend != null)
		{
			// Red is the default for offline. It becomes yellow while playing and green when
			// online and idle.
			imageOnlineStatus.color = Color.red;
			if (IsOnline())
			{
				if (IsPlaying())
				{
					wasPlaying = true;
					imageOnlineStatus.color = Color.yellow;
				}
				else
				{
					// Leaving a game counts as coming online, so the sound plays.
					if (wasPlaying)
					{
						wasPlaying = false;
						didCameOnline = true;
					}
					imageOnlineStatus.color = Color.green;
				}
				if (labelChallenge != null) labelChallenge.text = "挑战";
				// An invited friend who shows up online also triggers the sound, and the invite is
				// cleared.
				if (invited) 
				{
					didCameOnline = true;
					invited = false;
				}
			}
			else
			{
				wasOffline = true;
				if (labelChallenge != null) labelChallenge.text = "邀请";
				// A pending invite overrides the offline label text.
				if (invited && labelChallenge != null) labelChallenge.text = "等待...";
			}
		}
		if (didCameOnline) GameEngineSingleton<GameEngineAudio>.Instance.PlayOneShot(audioClipCameOnline, true, 1f);
	}

	public bool IsOnline()
	{
		if (chatFriend == null) return false;
		// Any status above 0 counts as online.
		return chatFriend.onlineStatus > 0;
	}

	public bool IsPlaying()
	{
		if (chatFriend == null) return false;
		// Status 3 means the friend is in a game.
		return chatFriend.onlineStatus == 3;
	}
}
