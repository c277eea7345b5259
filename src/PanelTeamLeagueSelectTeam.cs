/*
 * Builds the team picker from a list of teams and relays two events: the team on the current
 * scroll page through onTeamSelected, and a team unlocked by a watched video through
 * onTeamUnlocked. SetTeams creates one node per team, passes it the menu used for showing videos
 * and points its onVideoWatched at OnVideoWatched. It then hooks the page event and rebuilds the
 * scroll content. UpdateTeam refreshes nodes in place.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PanelTeamLeagueSelectTeam : MonoBehaviour {
	public Transform                            nodes;
	public PanelTeamLeagueSelectTeamNode        prefabPanelTeamLeagueSelectTeamNode;
	public GameEngineSnapScrollView             scrollView;
	public Action<PanelTeamLeagueSelectTeamNode>onTeamSelected;
	public Action<TeamDefinition>               onTeamUnlocked;

	public void SetTeams (List<TeamDefinition> teams, Menu menu) {
		GameEngineMisc.DestroyChildGameObjects (nodes, true, true, true);
		foreach ( TeamDefinition team in teams ) {
			PanelTeamLeagueSelectTeamNode teamNode = ( Instantiate (prefabPanelTeamLeagueSelectTeamNode.gameObject) as GameObject ).GetComponent<PanelTeamLeagueSelectTeamNode> ();
			// Passing true makes the node show its locked state whenever the team manager reports
			// the team locked.
			teamNode.SetTeam (team, true, menu);
            teamNode.transform.SetParent (nodes, false);
			teamNode.onVideoWatched = OnVideoWatched;
		}
		scrollView.onPageChange += OnTeamSelected;
		scrollView.RebuildContent ();
	}

	public void UpdateTeam (TeamDefinition teamDefinition) {
		// GetComponentsInChildren skips inactive objects by default, so only active nodes are
		// refreshed.
		Component[] components = nodes.GetComponentsInChildren<PanelTeamLeagueSelectTeamNode>();
		foreach ( PanelTeamLeagueSelectTeamNode teamNode in components ) {
			// Matching is by uniqueID rather than by reference, so a different TeamDefinition
			// instance for the same team still updates its node.
			if ( teamNode.teamDefinition.uniqueID == teamDefinition.uniqueID ) {
				teamNode.UpdateTeam ();
			}
		}
	}

	public void OnTeamSelected (int page, Transform transform) {
		if ( onTeamSelected != null ) {
			if ( transform != null ) {
				onTeamSelected (transform.GetComponent<PanelTeamLeagueSelectTeamNode> ());
			} else { 
				onTeamSelected (null);
			}
		}
	}

	public void OnVideoWatched (TeamDefinition team) {
		if ( onTeamUnlocked != null ) {
			onTeamUnlocked (team);
		}
	}

	public PanelTeamLeagueSelectTeamNode GetFirstTeamNode () {
		return nodes.GetChild (0).GetComponent<PanelTeamLeagueSelectTeamNode> ();
	}

	public PanelTeamLeagueSelectTeamNode GetTeamNode (int index) {
		// An index at or past the end falls back to the first node; for example, index 5 with 3
		// children returns child 0.
		if ( index >= nodes.childCount ) {
			index = 0;
		}
		return nodes.GetChild (index).GetComponent<PanelTeamLeagueSelectTeamNode> ();
	}
	
	public PanelTeamLeagueSelectTeamNode GetTeamNode (TeamDefinition teamDefinition) {
		if ( teamDefinition == null ) {
			return null;
		}
		foreach ( Transform t in nodes ) {
			PanelTeamLeagueSelectTeamNode node = t.GetComponent<PanelTeamLeagueSelectTeamNode> ();
			if ( node.teamDefinition == teamDefinition ) {
				return node;
			}
		}
		return null;
	}

	public void SelectTeam (PanelTeamLeagueSelectTeamNode teamNode) {
		if ( teamNode != null ) {
			scrollView.ScrollToNode (teamNode.transform, false);
		}
	}
}
