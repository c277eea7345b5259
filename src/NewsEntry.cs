using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One message in the message center: title, text, date, its picture and whether it is still
/// unread; clicking it raises onClicked.
/// </summary>
public class NewsEntry : MonoBehaviour
{
	public Text labelTitle;
	public Text labelMessage;
	public Text labelDate;
	public Image imageIcon;
	public RectTransform panelUnread;

	public GameEnginePlayerAccountNotification notification;

	public event Action onClicked;

	/// <summary>
	/// The picture is the notification's item, or the popup's image of the notification's name.
	/// </summary>
	public void SetNotification(GameEnginePlayerAccountNotification notification_, MenuNotificationPopup popup)
	{
		notification = notification_;

		labelTitle.text = notification.Title;
		labelMessage.text = notification.Message;
		labelDate.text = notification.Timestamp != DateTime.MinValue ? notification.Timestamp.ToLocalTime().ToString("d") : string.Empty;
		panelUnread.gameObject.SetActive(!notification.IsRead());

		Sprite icon = null;
		if (notification.ItemDefinition != null)
		{
			icon = notification.ItemDefinition.itemSprite;
		}
		else if (!string.IsNullOrEmpty(notification.Image) && popup != null && popup.images != null)
		{
			foreach (MenuTitleNewsImages image in popup.images)
			{
				if (image.name == notification.Image)
				{
					icon = image.sprite;
					break;
				}
			}
		}
		imageIcon.sprite = icon;
		imageIcon.gameObject.SetActive(icon != null);
	}

	public void OnClicked()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click();
		if (onClicked != null)
		{
			onClicked();
		}
	}
}
