/*
 * Fills a snap-scrolling strip with one node per division and reports which node becomes current
 * as the scroll view changes page. SetDivisions rebuilds the children of nodes, subscribes
 * OnDivisionSelected to the page event and rebuilds the scroll content. OnDivisionSelected then
 * turns each page event into a node for onDivisionSelected. The lookups and SelectDivision work on
 * whatever children nodes holds at the time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PanelSeasonSelectSeason : MonoBehaviour {
	public Transform                                nodes;
	public PanelSeasonSelectSeasonNode              prefabPanelSeasonSelectSeasonNode;
	public GameEngineSnapScrollView                 scrollView;
	public Action<PanelSeasonSelectSeasonNode>      onDivisionSelected;

	public void SetDivisions (List<DivisionDefinition> divisions) {
		// Existing nodes are removed first, so repeated calls do not stack old entries.
		GameEngineMisc.DestroyChildGameObjects (nodes, true, true, true);
		foreach ( DivisionDefinition division in divisions ) {
			PanelSeasonSelectSeasonNode divisionNode = ( Instantiate (prefabPanelSeasonSelectSeasonNode.gameObject) as GameObject ).GetComponent<PanelSeasonSelectSeasonNode> ();
			// Each node's XP comes from the profile for the currently selected game mode and this
			// division.
			int xp = GameEngineSingleton<GameProfile>.Instance.GetXP (GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition, null, division);
			divisionNode.SetDivision (division, xp);
			// worldPositionStays false keeps the prefab's local layout under the container.
			divisionNode.transform.SetParent (nodes, false);
		}
		scrollView.onPageChange += OnDivisionSelected;
		scrollView.RebuildContent ();
	}

	public void OnDivisionSelected (int page, Transform transform) {
		if ( onDivisionSelected != null ) {
			if ( transform != null ) {
				onDivisionSelected (transform.GetComponent<PanelSeasonSelectSeasonNode> ());
			} else { 
				onDivisionSelected (null);
			}
		}
	}

	public PanelSeasonSelectSeasonNode GetFirstDivisionNode () {
		return nodes.GetChild (0).GetComponent<PanelSeasonSelectSeasonNode> ();
	}

	public PanelSeasonSelectSeasonNode GetDivisionNode (DivisionDefinition divisionDefinition) {
		if ( divisionDefinition == null ) {
			return null;
		}
		foreach ( Transform t in nodes ) {
			PanelSeasonSelectSeasonNode node = t.GetComponent<PanelSeasonSelectSeasonNode> ();
			if ( node.divisionDefinition == divisionDefinition ) {
				return node;
			}
		}
		return null;
	}

	public void SelectDivision (PanelSeasonSelectSeasonNode divisionNode) {
		if ( divisionNode != null ) {
			scrollView.ScrollToNode (divisionNode.transform, false);
		}
	}
}
