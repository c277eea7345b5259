using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A trophy category of the hall of fame: its name and picture, the won / total trophies
/// (labelState, written by the menu) and whether it is the selected category.
/// </summary>
public class TrophyOverviewNode : MonoBehaviour
{
	public Image imageTrophy;
	public Text labelName;
	public Text labelState;
	public RectTransform panelSelected;

	[System.NonSerialized]
	public TrophyOverviewDefinition trophyOverviewDefinition;
	[System.NonSerialized]
	public int count;
	[System.NonSerialized]
	public int unlocked;

	public event Action<TrophyOverviewNode> onClicked;

	bool isSelected_;

	public bool isSelected
	{
		get
		{
			return isSelected_;
		}
		set
		{
			isSelected_ = value;
			if (panelSelected != null)
			{
				panelSelected.gameObject.SetActive(value);
			}
		}
	}

	/// <summary>
	/// A division's category shows the division's season name and logo.
	/// </summary>
	public void SetTrophyOverviewDefinition(TrophyOverviewDefinition trophyOverviewDefinition_)
	{
		trophyOverviewDefinition = trophyOverviewDefinition_;

		string categoryName = trophyOverviewDefinition.categoryName;
		Sprite sprite = trophyOverviewDefinition.spriteTrophy;
		if (trophyOverviewDefinition.divisionDefinition != null)
		{
			categoryName = trophyOverviewDefinition.divisionDefinition.seasonName;
			if (sprite == null)
			{
				sprite = trophyOverviewDefinition.divisionDefinition.logo;
			}
		}

		labelName.text = categoryName != null ? categoryName.ToUpper() : string.Empty;
		if (imageTrophy != null && sprite != null)
		{
			imageTrophy.sprite = sprite;
		}
	}

	public void OnClicked()
	{
		if (onClicked != null)
		{
			onClicked(this);
		}
	}
}
