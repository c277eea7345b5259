/*
 * Lists leagues as tappable logo nodes and marks one of them as selected. SetLeagues replaces the
 * children of nodes, wires each node's button to OnLeagueSelected, rebuilds the scroll content and
 * scrolls to the start. Unlike the other pickers, selection comes from clicks, not page changes.
 * SelectLeague only changes highlight state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PanelTeamLeagueSelectLeague : MonoBehaviour {
	public Transform                               nodes;
	public PanelTeamLeagueSelectLeagueNode         prefabPanelTeamLeagueSelectLeagueNode;
	public GameEngineSnapScrollView                scrollView;
	public Action<PanelTeamLeagueSelectLeagueNode> onLeagueSelected;

	public void SetLeagues (List<DivisionDefinition> leagues) {
		GameEngineMisc.DestroyChildGameObjects (nodes, true, true, true);
		foreach ( DivisionDefinition league in leagues ) {
			PanelTeamLeagueSelectLeagueNode leagueNode = ( Instantiate (prefabPanelTeamLeagueSelectLeagueNode.gameObject) as GameObject ).GetComponent<PanelTeamLeagueSelectLeagueNode> ();
			leagueNode.SetLeague (league);
			leagueNode.isSelected = false;
			// The lambda captures this iteration's node, so every button reports its own node.
			leagueNode.button.onClick.AddListener( () => OnLeagueSelected(leagueNode));
            leagueNode.transform.SetParent (nodes, false);
		}
		scrollView.RebuildContent ();
		scrollView.ScrollTo (0, false);
	}

	/// <summary>
	/// Reapplies each node's logo from its stored division without rebuilding the list.
	/// </summary>
	public void UpdateNodes () {
		foreach ( Transform t in nodes ) {
			PanelTeamLeagueSelectLeagueNode node = t.GetComponent<PanelTeamLeagueSelectLeagueNode> ();
			node.UpdateNode ();
		}
	}

	public void OnLeagueSelected (PanelTeamLeagueSelectLeagueNode leagueNode) {
		if ( onLeagueSelected != null ) {
			onLeagueSelected (leagueNode);
		}
	}

	public PanelTeamLeagueSelectLeagueNode GetFirstLeagueNode () {
		return nodes.GetChild (0).GetComponent<PanelTeamLeagueSelectLeagueNode> ();
	}

	public PanelTeamLeagueSelectLeagueNode GetLeagueNode (DivisionDefinition divisionDefinition) {
		if ( divisionDefinition == null ) {
			return null;
		}
		foreach ( Transform t in nodes ) {
			PanelTeamLeagueSelectLeagueNode node = t.GetComponent<PanelTeamLeagueSelectLeagueNode> ();
			if ( node.divisionDefinition == divisionDefinition ) {
				return node;
			}
		}
		return null;
	}
	
	public void SelectLeague (PanelTeamLeagueSelectLeagueNode leagueNode) {
		// All nodes are cleared first, so at most one stays highlighted; passing null leaves none
		// highlighted.
		foreach ( Transform t in nodes ) {
			PanelTeamLeagueSelectLeagueNode node = t.GetComponent<PanelTeamLeagueSelectLeagueNode> ();
			node.isSelected = false;
		}
		if ( leagueNode != null ) {
			leagueNode.isSelected = true;
		}
	}
}
