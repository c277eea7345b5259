using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The team list of the team editor's team tab (one node per team in the scroll view's content);
/// the team scrolled to is the selected one, and the edits of its node are passed on to the menu.
/// </summary>
[RequireComponent(typeof(GameEngineFocusable))]
public class PanelEditTeamSelect : MonoBehaviour
{
	public PanelEditTeamNode prefabPanelEditTeamNode;
	public GameEngineSnapScrollView scrollView;

	public Action<PanelEditTeamNode> onTeamSelected;
	public Action onTeamEdited;
	public Action onTeamLogoEdit;
	public Action onDownloadKitHome;
	public Action onDownloadKitAway;

	/// <summary>
	/// One node per team; the nodes' buttons lead up to selectableUp and down to selectableDown.
	/// </summary>
	public void SetTeams(List<TeamDefinition> teams, Selectable selectableUp, Selectable selectableDown)
	{
		GameEngineMisc.DestroyChildGameObjects(scrollView.content, true, true, true);

		foreach (TeamDefinition team in teams)
		{
			PanelEditTeamNode teamNode = Instantiate(prefabPanelEditTeamNode.gameObject).GetComponent<PanelEditTeamNode>();
			teamNode.SetTeam(team);
			teamNode.SetNavigation(selectableUp, selectableDown);
			teamNode.onEdited = OnTeamEdited;
			teamNode.onLogoClicked = OnTeamLogoEdit;
			teamNode.onKitHomeClicked = OnDownloadKitHome;
			teamNode.onKitAwayClicked = OnDownloadKitAway;
			teamNode.transform.SetParent(scrollView.content, false);
		}

		// Removed first, so rebuilding the list never adds the handler twice.
		scrollView.onPageChange -= OnPageChanged;
		scrollView.onPageChange += OnPageChanged;
		scrollView.RebuildContent();
	}

	public void OnPageChanged(int page, Transform node)
	{
		if (onTeamSelected != null && node != null)
		{
			onTeamSelected(node.GetComponent<PanelEditTeamNode>());
		}
	}

	public PanelEditTeamNode GetFirstTeamNode()
	{
		if (scrollView.content.childCount == 0)
		{
			return null;
		}

		return scrollView.content.GetChild(0).GetComponent<PanelEditTeamNode>();
	}

	public PanelEditTeamNode GetTeamNode(TeamDefinition teamDefinition)
	{
		if (teamDefinition == null)
		{
			return null;
		}

		foreach (Transform t in scrollView.content)
		{
			PanelEditTeamNode node = t.GetComponent<PanelEditTeamNode>();

			if (node != null && node.teamDefinition == teamDefinition)
			{
				return node;
			}
		}

		return null;
	}

	public void SelectTeam(PanelEditTeamNode teamNode)
	{
		if (teamNode != null)
		{
			scrollView.ScrollToNode(teamNode.transform, false);
		}
	}

	private void OnTeamEdited()
	{
		if (onTeamEdited != null)
		{
			onTeamEdited();
		}
	}

	private void OnTeamLogoEdit()
	{
		if (onTeamLogoEdit != null)
		{
			onTeamLogoEdit();
		}
	}

	private void OnDownloadKitHome()
	{
		if (onDownloadKitHome != null)
		{
			onDownloadKitHome();
		}
	}

	private void OnDownloadKitAway()
	{
		if (onDownloadKitAway != null)
		{
			onDownloadKitAway();
		}
	}
}
