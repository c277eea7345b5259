using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A scroll view over a list of nodes (the children of content): scrolling to either end or to a
/// node, and the navigation between the nodes that can take focus.
/// </summary>
public class GameEngineScrollView : ScrollRect
{
	public enum ScrollTo
	{
		Beginning,
		End
	}

	// Entries side by side: navigation runs left and right instead of up and down.
	public bool horizontalList;

	protected List<Transform> focusableNodes = new List<Transform>();

	public virtual void Scroll(ScrollTo scrollTo, bool animated = true)
	{
		bool beginning = scrollTo == ScrollTo.Beginning;
		// The beginning is the top of a vertical list and the left of a horizontal one.
		verticalNormalizedPosition = beginning ? 1f : 0f;
		horizontalNormalizedPosition = beginning ? 0f : 1f;
	}

	/// <summary>
	/// Scrolls so that the node (or the list entry holding it) is in view.
	/// </summary>
	public void EnsureVisible(GameObject node)
	{
		Transform entry = ContentChildOf(node != null ? node.transform : null);
		if (entry == null)
		{
			return;
		}
		int count = content.childCount;
		float t = count > 1 ? (float)entry.GetSiblingIndex() / (count - 1) : 0f;
		verticalNormalizedPosition = 1f - t;
		horizontalNormalizedPosition = t;
	}

	/// <summary>
	/// The list entries that can take focus: the active children of content with a Selectable.
	/// </summary>
	public void RebuildFocusableNodesList()
	{
		focusableNodes.Clear();
		foreach (Transform child in content)
		{
			if (child.gameObject.activeSelf && child.GetComponent<Selectable>() != null)
			{
				focusableNodes.Add(child);
			}
		}
	}

	/// <summary>
	/// Links each focusable entry to the one before and after it, along the scroll direction.
	/// </summary>
	public void RebuildNavigation()
	{
		RebuildFocusableNodesList();
		for (int i = 0; i < focusableNodes.Count; i++)
		{
			Selectable prev = i > 0 ? focusableNodes[i - 1].GetComponent<Selectable>() : null;
			Selectable next = i < focusableNodes.Count - 1 ? focusableNodes[i + 1].GetComponent<Selectable>() : null;
			if (!horizontalList)
			{
				SetNavigationUp(focusableNodes[i], prev);
				SetNavigationDown(focusableNodes[i], next);
			}
			else
			{
				SetNavigationLeft(focusableNodes[i], prev);
				SetNavigationRight(focusableNodes[i], next);
			}
		}
	}

	public void SetNavigationUp(Transform node, Selectable target)
	{
		SetNavigation(node, 0, target);
	}

	public void SetNavigationDown(Transform node, Selectable target)
	{
		SetNavigation(node, 1, target);
	}

	/// <summary>
	/// Down from the node leads to the list's focusable entry at index.
	/// </summary>
	public void SetNavigationDown(Transform node, int index)
	{
		if (focusableNodes.Count == 0)
		{
			RebuildFocusableNodesList();
		}
		SetNavigation(node, 1, index >= 0 && index < focusableNodes.Count ? focusableNodes[index].GetComponent<Selectable>() : null);
	}

	public void SetNavigationLeft(Transform node, Selectable target)
	{
		SetNavigation(node, 2, target);
	}

	public void SetNavigationRight(Transform node, Selectable target)
	{
		SetNavigation(node, 3, target);
	}

	/// <summary>
	/// Through the node's GameEngineFocusable when it has one, else straight into its Selectable.
	/// </summary>
	static void SetNavigation(Transform node, int direction, Selectable target)
	{
		if (node == null)
		{
			return;
		}
		GameEngineFocusable focusable = node.GetComponent<GameEngineFocusable>();
		if (focusable != null)
		{
			switch (direction)
			{
			case 0: focusable.SetNavigationUp(target); break;
			case 1: focusable.SetNavigationDown(target); break;
			case 2: focusable.SetNavigationLeft(target); break;
			default: focusable.SetNavigationRight(target); break;
			}
			return;
		}
		Selectable selectable = node.GetComponent<Selectable>();
		if (selectable == null)
		{
			return;
		}
		Navigation navigation = selectable.navigation;
		navigation.mode = Navigation.Mode.Explicit;
		switch (direction)
		{
		case 0: navigation.selectOnUp = target; break;
		case 1: navigation.selectOnDown = target; break;
		case 2: navigation.selectOnLeft = target; break;
		default: navigation.selectOnRight = target; break;
		}
		selectable.navigation = navigation;
	}

	/// <summary>
	/// The child of content that is the node or holds it, or null.
	/// </summary>
	protected Transform ContentChildOf(Transform node)
	{
		while (node != null && node.parent != content)
		{
			node = node.parent;
		}
		return node;
	}
}
