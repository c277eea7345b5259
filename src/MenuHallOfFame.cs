/*
 * Drives a hall-of-fame menu. On opening it makes one overview node per category definition,
 * counts each category's total and unlocked trophies from the profile, and selects the first node.
 * Selecting a node, whether on opening or by a click, marks it selected, rebuilds the trophy grid
 * for its category filter and sets the description label. The trophy grid gets four-column
 * controller navigation, and its top row links up to the overview strip. The snap scroll view
 * reads the selected overview position back through the interface method, which scans the same
 * isSelected flags.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class MenuHallOfFame : Menu, IGameEngineSnapScrollViewSelection
{
    public Button buttonNext;

    public NodeTrophy prefabTrophyNode;
    public Transform nodePanel;
    public GameEngineScrollView scrollView;
    public Text labelTrophyDescription;

    public TrophyOverviewNode trophyOverviewNodePrefab;
    public GameEngineSnapScrollView scrollViewTrophyOverview;
    public Transform nodeTrophyOverviewPanel;

    public List<TrophyOverviewDefinition> overviewDefinitionList;
    public Dictionary<string, TrophyOverviewNode> dictTrophyOverview;

    public override void OnMenuOpening()
    {
        base.OnMenuOpening();

        // Registers this menu as the source the snap scroll view asks for its selected index.
        scrollViewTrophyOverview.selectionInterface = this;

        BuildTrophyOverview();
    }

    public override void OnMenuOpened()
    {
        base.OnMenuOpened();

        notificationsEnabled = true;
    }

    private void BuildTrophyOverview()
    {
        // Keys are each definition's categoryFilter, so two definitions with the same filter make
        // Add throw.
        dictTrophyOverview = new Dictionary<string, TrophyOverviewNode>();

        GameEngineMisc.DestroyChildGameObjects(nodeTrophyOverviewPanel);

        foreach (TrophyOverviewDefinition trophyOverviewDefinition in overviewDefinitionList)
        {
            GameObject trophyOverviewNodeObject = Instantiate(trophyOverviewNodePrefab.gameObject);

            TrophyOverviewNode trophyOverviewNode = trophyOverviewNodeObject.GetComponent<TrophyOverviewNode>();
            trophyOverviewNode.SetTrophyOverviewDefinition(trophyOverviewDefinition);
            trophyOverviewNode.transform.SetParent(nodeTrophyOverviewPanel, false);
            trophyOverviewNode.isSelected = false;

            trophyOverviewNode.onClicked += OnTrophyOverviewNodeClicked;

            dictTrophyOverview.Add(trophyOverviewDefinition.categoryFilter, trophyOverviewNode);
            trophyOverviewNode.count = 0;
            trophyOverviewNode.unlocked = 0;
        }

        // Counting uses an exact key match on the trophy's whole filter string. BuildTrophyNodes
        // instead uses comma-separated matching. A trophy whose filter names several categories,
        // or no known one, adds to no tally here.
        foreach (TrophyDefinition trophyDefinition in GameEngineSingleton<GameProfile>.Instance.trophyDefinitions)
        {
            if (dictTrophyOverview.ContainsKey(trophyDefinition.trophyCategoryFilter))
            {
                TrophyOverviewNode trophyOverviewNode = dictTrophyOverview[trophyDefinition.trophyCategoryFilter];
                trophyOverviewNode.count++;

                if (trophyDefinition.unlocked)
                {
                    trophyOverviewNode.unlocked++;
                }
            }
        }

        foreach (Transform trophyOverviewNodeTransform in nodeTrophyOverviewPanel)
        {
            TrophyOverviewNode trophyOverviewNode = trophyOverviewNodeTransform.GetComponent<TrophyOverviewNode>();
            // Shows unlocked over total, for example "3 / 10". Prefixing string.Empty makes the +
            // operators concatenate strings.
            trophyOverviewNode.labelState.text = string.Empty + trophyOverviewNode.unlocked + " / " + trophyOverviewNode.count;
        }

        scrollView.Scroll(GameEngineScrollView.ScrollTo.Beginning, false);

        // GetChild(0) needs at least one overview definition and throws on an empty list.
        SelectTrophyOverview(nodeTrophyOverviewPanel.GetChild(0).GetComponent<TrophyOverviewNode>());
    }

    /// <summary>
    /// Clears the flag on every overview node first, so only the given node stays selected.
    /// GameEngineSnapScrollViewGetSelectedIndex depends on that.
    /// </summary>
    private void SelectTrophyOverview(TrophyOverviewNode node)
    {
        foreach (Transform trophyOverviewNodeTransform in nodeTrophyOverviewPanel)
        {
            trophyOverviewNodeTransform.GetComponent<TrophyOverviewNode>().isSelected = false;
        }

        if(node != null)
        {
            node.isSelected = true;
        }

        BuildTrophyNodes(node.trophyOverviewDefinition.categoryFilter);

        labelTrophyDescription.text = node.trophyOverviewDefinition.categoryDesc.ToUpper();

        // A division definition, when present, replaces the category description with its season
        // name.
        if (node.trophyOverviewDefinition.divisionDefinition != null)
        {
            labelTrophyDescription.text = node.trophyOverviewDefinition.divisionDefinition.seasonName.ToUpper();
        }
    }

    private void OnTrophyOverviewNodeClicked(TrophyOverviewNode node)
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();

        SelectTrophyOverview(node);
    }

    private void BuildTrophyNodes(string filter)
    {
        GameEngineMisc.DestroyChildGameObjects(nodePanel);

        // The user's rank comes from account XP. It hides trophies whose "Rank" store data is
        // below it. For example, with userRank 5, a trophy with Rank "3" is skipped, and one with
        // Rank "5" is shown.
        int userRank = GameEngineSingleton<GameProfile>.Instance.rankDefinition.xpToRank(GameEngineSingleton<PlayerAccount>.Instance.userProfile.xp);

        // Sorts before iterating, so the grid follows the profile's sorted order.
        GameEngineSingleton<GameProfile>.Instance.SortTrophiesUnlocked();

        foreach (TrophyDefinition trophyDefinition in GameEngineSingleton<GameProfile>.Instance.trophyDefinitions)
        {
            if (GameEngineMisc.CommaSeparatedStringMatches(trophyDefinition.trophyCategoryFilter, filter))
            {
                if (trophyDefinition.itemCustomStoreData != null && trophyDefinition.itemCustomStoreData.ContainsKey("Rank"))
                {
                    // int.Parse throws if the stored value is not an integer.
                    int rankRestriction = int.Parse(trophyDefinition.itemCustomStoreData["Rank"].ToString());
                    if (userRank > rankRestriction)
                    {//Don't display the trophy
                        continue;
                    }
                }


                GameObject trophyNodeObject = Instantiate(prefabTrophyNode.gameObject);

                NodeTrophy trophyNode = trophyNodeObject.GetComponent<NodeTrophy>();
                trophyNode.SetTrophy(trophyDefinition);
                trophyNode.transform.SetParent(nodePanel, false);

                trophyNode.onTrophyClicked += OnTrophyClicked;
            }
        }

        // Refreshes the focusable list after the new nodes are added and before navigation is
        // wired to them.
        scrollView.RebuildFocusableNodesList();

        // The navigation arithmetic below assumes the grid lays out four trophies per row.
        var columns = 4;

        for (var i = 0; i < scrollView.content.childCount; i++)
        {
            // Up targets the node four back, clamped to 0, so i=6 goes to 2. Down targets the node
            // four ahead, clamped to the last child, so with 10 children i=7 goes to 9.
            scrollView.SetNavigationUp(scrollView.content.GetChild(i).transform, scrollView.content.GetChild(System.Math.Max(0, i - columns)).GetComponent<Selectable>());
            scrollView.SetNavigationDown(scrollView.content.GetChild(i).transform, scrollView.content.GetChild(System.Math.Min(scrollView.content.childCount - 1, i + columns)).GetComponent<Selectable>());

            var index = i % columns;
            var indexRight = (i + 1) % columns;
            var indexLeft = (i - 1) % columns;

            // indexRight is smaller only in the last column, where i%4 is 3 and (i+1)%4 is 0, so
            // right never wraps to the next row. On the final child the clamp makes right point to
            // itself.
            if (indexRight > index)
            {
                scrollView.SetNavigationRight(scrollView.content.GetChild(i), scrollView.content.GetChild(System.Math.Min(scrollView.content.childCount - 1, i + 1)).GetComponent<Selectable>());
            }

            // In column 0 with i>0, (i-1)%4 is 3, so no left link is set. At i=0, C# gives (-1)%4
            // = -1, so left is set and clamps to child 0 itself.
            if (indexLeft < index)
            {
                scrollView.SetNavigationLeft(scrollView.content.GetChild(i), scrollView.content.GetChild(System.Math.Max(0, i - 1)).GetComponent<Selectable>());
            }
        }

        // Overrides the up links of the first row, up to four nodes, so they lead back to the
        // overview strip.
        for (var i = 0; i < System.Math.Min(4, scrollView.content.childCount); i++)
        {
            scrollView.SetNavigationUp(scrollView.content.GetChild(i), scrollViewTrophyOverview.GetComponent<Selectable>());
        }

        // Down from the overview strip lands on the first trophy, but only if the filter produced
        // any.
        if (scrollView.content.childCount > 0)
        {
            scrollViewTrophyOverview.GetComponent<GameEngineFocusable>().SetNavigationDown(scrollView.content.GetChild(0).GetComponent<Selectable>());
        }

        scrollView.Scroll(GameEngineScrollView.ScrollTo.Beginning, false);
    }

    public void OnNextClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
    }

    public void OnBackClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();

        menuManager.BackMenu();
    }

    public void OnHomeClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();

        menuManager.ShowMenu(menuManager.menuGameMode, null);
    }

    public void OnTrophyClicked(NodeTrophy nodeTrophy)
    {
    }

    /// <summary>
    /// Returns the position of the first selected child in the overview content. It returns -1 for
    /// any other snap view or when no node is selected.
    /// </summary>
    public int GameEngineSnapScrollViewGetSelectedIndex(GameEngineSnapScrollView snapScrollView)
    {
        if (snapScrollView == scrollViewTrophyOverview)
        {
            var cnt = 0;

            foreach (Transform item in scrollViewTrophyOverview.content)
            {
                if (item.GetComponent<TrophyOverviewNode>().isSelected)
                {
                    return cnt;
                }

                cnt++;
            }
        }

        return -1;
    }
}
