using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A trophy in the hall of fame: its picture, header and what wins it; a trophy not yet won is
/// dimmed and shows its lock.
/// </summary>
public class NodeTrophy : MonoBehaviour
{
	public Image imageTrophy;
	public Text labelHeader;
	public Text labelDescription;
	public RectTransform panelLocked;
	public CanvasGroup canvasGroup;
	public float alphaLocked = 0.5f;

	[System.NonSerialized]
	public TrophyDefinition trophyDefinition;

	public event Action<NodeTrophy> onTrophyClicked;

	public void SetTrophy(TrophyDefinition trophyDefinition_)
	{
		trophyDefinition = trophyDefinition_;

		if (imageTrophy != null && trophyDefinition.itemSprite != null)
		{
			imageTrophy.sprite = trophyDefinition.itemSprite;
		}
		labelHeader.text = trophyDefinition.GetHeader();
		labelDescription.text = trophyDefinition.GetTrophyDescription(true, true);

		bool unlocked = trophyDefinition.unlocked;
		if (panelLocked != null)
		{
			panelLocked.gameObject.SetActive(!unlocked);
		}
		if (canvasGroup != null)
		{
			canvasGroup.alpha = unlocked ? 1f : alphaLocked;
		}
	}

	public void OnClicked()
	{
		if (onTrophyClicked != null)
		{
			onTrophyClicked(this);
		}
	}
}
