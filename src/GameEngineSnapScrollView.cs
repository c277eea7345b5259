using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A scroll view that snaps to one entry (page) at a time; the pages are the active children of
/// content, collected again whenever they change. Every snap reports the page through
/// onPageChange, even when it is the same page.
/// </summary>
public class GameEngineSnapScrollView : GameEngineScrollView
{
	public delegate void PageSnapChange(int page, Transform selectedTransform);

	public PageSnapChange onPageChange;
	public IGameEngineSnapScrollViewSelection selectionInterface;

	[HideInInspector] public int pages;
	[HideInInspector] public int selectedPage;

	List<Transform> pageNodes = new List<Transform>();

	public Transform selectedTransform
	{
		get
		{
			EnsurePages();
			return selectedPage >= 0 && selectedPage < pageNodes.Count ? pageNodes[selectedPage] : null;
		}
	}

	/// <summary>
	/// Collects the pages again after entries were added, removed, shown or hidden.
	/// </summary>
	public void RebuildContent()
	{
		pageNodes.Clear();
		foreach (Transform child in content)
		{
			if (child.gameObject.activeSelf)
			{
				pageNodes.Add(child);
			}
		}
		pages = pageNodes.Count;
		selectedPage = Mathf.Clamp(selectedPage, 0, Mathf.Max(0, pages - 1));
		RebuildFocusableNodesList();
		UpdatePosition();
	}

	public void ScrollTo(int page, bool animated = true)
	{
		EnsurePages();
		selectedPage = Mathf.Clamp(page, 0, Mathf.Max(0, pages - 1));
		UpdatePosition();
		if (onPageChange != null)
		{
			onPageChange(selectedPage, selectedTransform);
		}
	}

	public void ScrollTo(GameEngineScrollView.ScrollTo scrollTo, bool animated = true)
	{
		ScrollTo(scrollTo == GameEngineScrollView.ScrollTo.Beginning ? 0 : pages - 1, animated);
	}

	public override void Scroll(GameEngineScrollView.ScrollTo scrollTo, bool animated = true)
	{
		ScrollTo(scrollTo, animated);
	}

	public void ScrollNext(bool animated = true)
	{
		ScrollTo(selectedPage + 1, animated);
	}

	public void ScrollPrev(bool animated = true)
	{
		ScrollTo(selectedPage - 1, animated);
	}

	public void ScrollToNode(Transform node, bool animated)
	{
		EnsurePages();
		int page = pageNodes.IndexOf(ContentChildOf(node));
		if (page >= 0)
		{
			ScrollTo(page, animated);
		}
	}

	/// <summary>
	/// Brings the node to the front of the view without reporting a page change; lists whose
	/// selection comes from clicks use it to show the selected entry.
	/// </summary>
	public void EnsureFirstVisible(Transform node, bool animated)
	{
		EnsurePages();
		int page = pageNodes.IndexOf(ContentChildOf(node));
		if (page >= 0)
		{
			selectedPage = page;
			UpdatePosition();
		}
	}

	/// <summary>
	/// Focus that lands on the view itself moves on to the entry the menu has selected, or to the
	/// current page.
	/// </summary>
	void Update()
	{
		EnsurePages();
		GameEngineInput input = GameEngineSingleton<GameEngineInput>.Instance;
		if (input.selectedGameObject != gameObject || pages == 0)
		{
			return;
		}
		int page = selectionInterface != null ? selectionInterface.GameEngineSnapScrollViewGetSelectedIndex(this) : -1;
		if (page < 0 || page >= pages)
		{
			page = selectedPage;
		}
		Selectable selectable = pageNodes[page] != null ? pageNodes[page].GetComponentInChildren<Selectable>() : null;
		if (selectable != null)
		{
			input.Select(selectable.gameObject);
			EnsureFirstVisible(pageNodes[page], true);
		}
	}

	void EnsurePages()
	{
		int active = 0;
		foreach (Transform child in content)
		{
			if (child.gameObject.activeSelf)
			{
				active++;
			}
		}
		if (active != pageNodes.Count || pageNodes.Exists(p => p == null || p.parent != content || !p.gameObject.activeSelf))
		{
			RebuildContent();
		}
	}

	void UpdatePosition()
	{
		float t = pages > 1 ? (float)selectedPage / (pages - 1) : 0f;
		horizontalNormalizedPosition = t;
		verticalNormalizedPosition = 1f - t;
	}
}
