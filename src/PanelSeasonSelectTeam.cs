/*
 * Builds a snap-scrolling list with one node per team and passes the current page's node to
 * onTeamSelected whenever the scroll view changes page. SetTeams must run first: it replaces the
 * children of nodes, hooks the page event and rebuilds the scroll content. The lookups then search
 * those children.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PanelSeasonSelectTeam : MonoBehaviour {
	public Transform                            nodes;
	public PanelSeasonSelectTeamNode            prefabPanelTeamSeasonSelectTeamNode;
	public GameEngineSnapScrollView             scrollView;
	public Action<PanelSeasonSelectTeamNode>    onTeamSelected;

	public void SetTeams (List<TeamDefinition> teams) {
		GameEngineMisc.DestroyChildGameObjects (nodes, true, true, true);
		foreach ( TeamDefinition team in teams ) {
			// Null entries are skipped, so there can be fewer nodes than list items.
			if ( team == null ) continue;
			PanelSeasonSelectTeamNode teamNode = ( Instantiate (prefabPanelTeamSeasonSelectTeamNode.gameObject) as GameObject ).GetComponent<PanelSeasonSelectTeamNode> ();
			teamNode.SetTeam (team);
			teamNode.transform.SetParent (nodes, false);
		}
		scrollView.onPageChange += OnTeamSelected;
		scrollView.RebuildContent ();
	}

	public void OnTeamSelected (int page, Transform transform) {
		if ( onTeamSelected != null ) {
			if ( transform != null ) {
				onTeamSelected (transform.GetComponent<PanelSeasonSelectTeamNode> ());
			} else { 
				onTeamSelected (null);
			}
		}
	}

	public PanelSeasonSelectTeamNode GetFirstTeamNode () {
		// Requires at least one child, because Unity throws for an out-of-range GetChild index.
		return nodes.GetChild (0).GetComponent<PanelSeasonSelectTeamNode> ();
	}

	public PanelSeasonSelectTeamNode GetTeamNode (TeamDefinition teamDefinition) {
		if ( teamDefinition == null ) {
			return null;
		}
		foreach ( Transform t in nodes ) {
			PanelSeasonSelectTeamNode node = t.GetComponent<PanelSeasonSelectTeamNode> ();
			if ( node.teamDefinition == teamDefinition ) {
				return node;
			}
		}
		return null;
	}

	public void SelectTeam (PanelSeasonSelectTeamNode teamNode) {
		if ( teamNode != null ) {
			scrollView.ScrollToNode (teamNode.transform, false);
		}
	}
}
