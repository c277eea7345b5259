/*
 * Runs a four-tab editor for leagues, teams and the eleven-player lineup of the selected team,
 * with the current tab kept in lastTab. On opening, it builds the league selectors from the
 * quick-game divisions and restores the last league and team from plist keys. Those keys are named
 * "TeamEditorTeam_Division", "TeamEditorLeague_Division" and "TeamEditorTeam_Division" + seasonID
 * + "_Team". Logo, ball and kit downloads go through one shared panelDownload, whose type field
 * decides how each result is applied and where focus returns. A league configuration kit is parsed
 * into a queue of image downloads, which is drained one item at a time. Changed teams are then
 * saved in batches of ten, and finally the division is saved. The Change Players tab shows a
 * character shop: a bought character is deployed onto the selected player node, and the team is
 * saved through TeamManager.
 */
using PlayFab.Json;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Implements the shop callback interface so purchases and shortfalls in the Change Players shop
/// come back here. It also implements the snap-scroll selection interface so both league scroll
/// views can ask which node is selected. Most handlers read the shared selection fields
/// selectedLeagueEditTeam, selectedLeagueEditLeague and selectedTeam, so those must be set before
/// any team or league handler runs.
/// </summary>
public class MenuTeamEditor : Menu, GameEngineShopItemInterface, IGameEngineSnapScrollViewSelection
{

    /// <summary>
    /// Holds the most recently parsed configuration kit; it is cleared to null before each parse,
    /// so a failed parse never leaves an older kit in place.
    /// </summary>
    private DivisionKit downloadKit;

    /// <summary>
    /// Tab values passed to ShowTab; the last one shown is stored in lastTab and reapplied on every
    /// OnMenuOpening.
    /// </summary>
    public enum Tab
    {
        EditLeague,
        EditTeam,
        EditPlayer,
        ChangePlayers
    }

    public Dialog prefabDialog;
    public Menu menuGameModeSelect;
    public Menu menuGameSettings;
    public MenuOutOfCoinsPopup menuOutOfCoinsPopup;
    public MenuShop menuItems;
    public MenuPlayerEditor menuPlayerEditor;

    public Text labelHeader;
    public Text labelHeaderSmall;

    public PanelEditLeagues panelEditLeagues;
    public PanelEditTeams panelEditTeams;
    public PanelEditPlayer panelEditPlayer;
    public PanelChangePlayers panelChangePlayers;

    public Transform panelPlayerNodes;

    /// <summary>
    /// League node chosen in the Edit Team tab; its seasonID builds the per-division key under
    /// which the chosen team is remembered.
    /// </summary>
    public PanelTeamLeagueSelectLeagueNode selectedLeagueEditTeam;
    /// <summary>
    /// League node chosen in the Edit League tab; it is tracked separately from the Edit Team
    /// choice, so the two tabs can show different divisions.
    /// </summary>
    public PanelTeamLeagueSelectLeagueNode selectedLeagueEditLeague;
    /// <summary>
    /// Team node whose definition every team, player, dress and deploy handler works on;
    /// ShowChangePlayers and the player handlers read it without a null check.
    /// </summary>
    public PanelEditTeamNode selectedTeam;

    public PanelPriceInfo panelPriceInfo;
    public Button buttonResetTeam;
    public Button buttonResetLeague;
    public RectTransform scrollIndicatorTeams;
    public RectTransform scrollIndicatorLeagues;
    public RectTransform scrollIndicatorCharacters;

    public Button buttonEditLeague;
    public Button buttonEditTeam;
    public Button buttonChangePlayer;
    public Button buttonEditPlayer;
    public Button buttonDeployPlayer;
    /// <summary>
    /// Indexed 0 to 10 by every loop here and mapped one-to-one onto
    /// selectedTeam.teamDefinition.players, so it needs at least eleven entries.
    /// </summary>
    public PlayerNodeSmall[] playerNodes;

    /// <summary>
    /// Public, so Unity serializes it; ShowTab writes it after switching, and it decides which tab
    /// opens next time.
    /// </summary>
    public MenuTeamEditor.Tab lastTab;

    public AudioClip audioClipPurchased;

    public GameObject teamDressPreviewLeft;
    public GameObject teamDressPreviewRight;
    public GameObject ballPreview;
    public GameEngineAnimatedCharacter characterLeft;
    public GameEngineAnimatedCharacter characterRight;

    public PanelDownload panelDownload;

    /// <summary>
    /// Fallback target for controller navigation to the right from a character's button area when
    /// the deploy button cannot be used.
    /// </summary>
    public RectTransform playerNode1;

    /// <summary>
    /// Pending configuration-kit image downloads; the item at index 0 is the one in flight, and it
    /// is removed only when its callback returns.
    /// </summary>
    public List<DivisionKitDownloadItem> downloadQueue;
    /// <summary>
    /// Counts finished kit items, successful or not, so the progress text can show done out of done
    /// plus pending.
    /// </summary>
    public int downloadedItems = 0;
    public DivisionKitDownloadItem currentDownloadItem;
    /// <summary>
    /// Teams whose names a kit changed; after the image queue empties, they are saved in batches of
    /// at most ten.
    /// </summary>
    public List<TeamDefinition> updatedTeams;

    /// <summary>
    /// Set in Awake, so it refers to whichever instance awoke last.
    /// </summary>
    public static MenuTeamEditor _Instance;

    /// <summary>
    /// The league and team tab buttons are hidden by scaling them to zero rather than being
    /// deactivated; OnEditLeagueClicked and OnEditTeamClicked can still be reached through ShowTab.
    /// The page-change handler is added here once per Awake, so it is not added again on each
    /// opening.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        _Instance = this;
        Debug.Log("lordetec--MenuTeamEditor--隐藏Team--League");
        buttonEditLeague.transform.localScale = Vector3.zero;
        buttonEditTeam.transform.localScale = Vector3.zero;
        panelChangePlayers.shopPanel.snapScrollView.onPageChange += OnCharacterPageChanged;
	}

	/// <summary>
	/// Both edit panels are switched on before BuildLeagueNodes so their selectors are live while
	/// nodes are built and selected; ShowTab then switches off whatever the restored tab does not
	/// use. Callbacks and interfaces are reassigned on every opening, so they always point at this
	/// instance.
	/// </summary>
	public override void OnMenuOpening()
    {
		base.OnMenuOpening();

        panelDownload.gameObject.SetActive(false);
        panelEditLeagues.gameObject.SetActive(true);
        panelEditTeams.gameObject.SetActive(true);
        panelEditTeams.panelLeagueSelect.scrollView.selectionInterface = this;
        panelEditLeagues.panelLeagueSelect.scrollView.selectionInterface = this;
        panelChangePlayers.shopPanel.menuShopInterface = this;
        panelEditPlayer.onPlayerEdited = OnPlayerEdited;

        BuildLeagueNodes();
        ShowTab(lastTab);

        VerifySelection();
    }

    public override void OnMenuClose()
    {
        base.OnMenuClose();
	}

	/// <summary>
	/// Hides the 3D dress and ball previews, which the tab methods switch on outside the panels,
	/// before the base close finishes.
	/// </summary>
	public override void OnMenuClosed()
    {
        teamDressPreviewLeft.gameObject.SetActive(false);
        teamDressPreviewRight.gameObject.SetActive(false);
        ballPreview.gameObject.SetActive(false);
		base.OnMenuClosed(); 
    }

    /// <summary>
    /// Looks for the given team by uniqueID in every quick-game division and writes both division
    /// keys plus that division's team key. The break leaves only the inner loop, so if a later
    /// division also holds the same id, its seasonID is written last. No Save is called here.
    /// </summary>
    public void Select(TeamDefinition teamDefinition)
    {
        foreach (DivisionDefinition divisionDefinition in GameEngineSingleton<GameProfile>.Instance.GetQuickGameDefinitions())
        {
            foreach (TeamDefinition td in divisionDefinition.teams)
            {
                if (teamDefinition.uniqueID == td.uniqueID)
                {
                    GameEngineSingleton<GameEngineStorage>.Instance.plist.setString("TeamEditorTeam_Division", divisionDefinition.seasonID);
                    GameEngineSingleton<GameEngineStorage>.Instance.plist.setString("TeamEditorLeague_Division", divisionDefinition.seasonID);
                    GameEngineSingleton<GameEngineStorage>.Instance.plist.setString("TeamEditorTeam_Division" + divisionDefinition.seasonID + "_Team", teamDefinition.uniqueID);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// EditPlayer first shows its panel and then picks a node through GetPlayerToSelect, because
    /// ShowEditPlayers selects none itself. ChangePlayers selects its node inside
    /// ShowChangePlayers.
    /// </summary>
    public void ShowTab(MenuTeamEditor.Tab tab)
    {
        switch (tab)
        {
            case MenuTeamEditor.Tab.EditLeague:
                ShowEditLeague();
                labelHeader.text = "编辑联盟";
                break;
            case MenuTeamEditor.Tab.EditTeam:
                ShowEditTeam();
                labelHeader.text = "编辑球队";
                break;
            case MenuTeamEditor.Tab.EditPlayer:
                ShowEditPlayers();
                int playerIndex = GetPlayerToSelect();
                SelecteEditPlayer(playerNodes[playerIndex]);
                labelHeader.text = "编辑玩家";
                break;
            case MenuTeamEditor.Tab.ChangePlayers:
                labelHeader.text = "获得玩家"; 
                ShowChangePlayers();
                break;
        }
        lastTab = tab;
    }

    /// <summary>
    /// Lights the league tab button and greys the others. Both scroll indicators stay on, and only
    /// the ball preview is shown among the 3D previews.
    /// </summary>
    public void ShowEditLeague()
    {
        buttonEditLeague.targetGraphic.color = Color.white;
        buttonEditTeam.targetGraphic.color = Color.gray;
        buttonChangePlayer.targetGraphic.color = Color.gray;
        buttonEditPlayer.targetGraphic.color = Color.gray;

        panelEditLeagues.gameObject.SetActive(true);
        panelEditTeams.gameObject.SetActive(false);
        panelEditPlayer.gameObject.SetActive(false);
        panelChangePlayers.gameObject.SetActive(false);
        panelPlayerNodes.gameObject.SetActive(false);
        scrollIndicatorLeagues.gameObject.SetActive(true);
        scrollIndicatorTeams.gameObject.SetActive(true);
        
        scrollIndicatorCharacters.gameObject.SetActive(false);

        // Refreshes the reset button and the division panel for whichever division the league
        // panel currently holds.
        UpdateSelectedLeague();

        teamDressPreviewLeft.gameObject.SetActive(false);
        teamDressPreviewRight.gameObject.SetActive(false);
        ballPreview.gameObject.SetActive(true);
    }

    /// <summary>
    /// Lights the team tab button. The home and away dress previews are shown, with the materials
    /// that UpdateSelectedTeam assigns.
    /// </summary>
    public void ShowEditTeam()
    {
        buttonEditLeague.targetGraphic.color = Color.gray;
        buttonEditTeam.targetGraphic.color = Color.white;
        buttonChangePlayer.targetGraphic.color = Color.gray;
        buttonEditPlayer.targetGraphic.color = Color.gray;

        panelEditLeagues.gameObject.SetActive(false);
        panelEditTeams.gameObject.SetActive(true);
        panelEditPlayer.gameObject.SetActive(false);
        panelChangePlayers.gameObject.SetActive(false);
        panelPlayerNodes.gameObject.SetActive(false);
        scrollIndicatorLeagues.gameObject.SetActive(true);
        scrollIndicatorTeams.gameObject.SetActive(true);
        
        scrollIndicatorCharacters.gameObject.SetActive(false);

        UpdateSelectedTeam();
        teamDressPreviewLeft.gameObject.SetActive(true);
        teamDressPreviewRight.gameObject.SetActive(true);
        ballPreview.gameObject.SetActive(false);
    }

    /// <summary>
    /// Needs selectedTeam to be set. The shop is rebuilt for the chosen player index before
    /// SelectChangePlayer runs, so the character buttons it refreshes belong to the new shop
    /// contents. The reset buttons are hidden because they only apply to the league and team tabs.
    /// </summary>
    public void ShowChangePlayers()
    {
        buttonEditLeague.targetGraphic.color = Color.gray;
        buttonEditTeam.targetGraphic.color = Color.gray;
        buttonChangePlayer.targetGraphic.color = Color.white;
        buttonEditPlayer.targetGraphic.color = Color.gray;

        panelEditLeagues.gameObject.SetActive(false);
        panelEditTeams.gameObject.SetActive(false);
        panelEditPlayer.gameObject.SetActive(false);
        panelPlayerNodes.gameObject.SetActive(true);
        panelChangePlayers.gameObject.SetActive(true);
        buttonResetTeam.gameObject.SetActive(false);
        buttonResetLeague.gameObject.SetActive(false);
        
        scrollIndicatorLeagues.gameObject.SetActive(false);
        scrollIndicatorTeams.gameObject.SetActive(false);
        scrollIndicatorCharacters.gameObject.SetActive(true);

        // The same index is used for rebuilding the shop and for selecting the node, so the two
        // stay in step.
        int playerIndex = GetPlayerToSelect();
        panelChangePlayers.RebuildShop(selectedTeam.teamDefinition, playerIndex);

        SelectChangePlayer(playerNodes[playerIndex]);

        teamDressPreviewLeft.gameObject.SetActive(false);
        teamDressPreviewRight.gameObject.SetActive(false);
        ballPreview.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the player editor with the player node strip; all previews and scroll indicators are
    /// hidden.
    /// </summary>
    public void ShowEditPlayers()
    {
        buttonEditLeague.targetGraphic.color = Color.gray;
        buttonEditTeam.targetGraphic.color = Color.gray;
        buttonChangePlayer.targetGraphic.color = Color.gray;
        buttonEditPlayer.targetGraphic.color = Color.white;

        panelEditLeagues.gameObject.SetActive(false);
        panelEditTeams.gameObject.SetActive(false);
        panelChangePlayers.gameObject.SetActive(false);
        panelPlayerNodes.gameObject.SetActive(true);
        panelEditPlayer.gameObject.SetActive(true);
        buttonResetTeam.gameObject.SetActive(false);
        buttonResetLeague.gameObject.SetActive(false);

        scrollIndicatorLeagues.gameObject.SetActive(false);
        scrollIndicatorTeams.gameObject.SetActive(false);
        scrollIndicatorCharacters.gameObject.SetActive(false);

        teamDressPreviewLeft.gameObject.SetActive(false);
        teamDressPreviewRight.gameObject.SetActive(false);
        ballPreview.gameObject.SetActive(false);
    }

    /// <summary>
    /// Tab buttons play the click sound and go through ShowTab, so lastTab is always updated.
    /// </summary>
    public void OnEditTeamClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        ShowTab(MenuTeamEditor.Tab.EditTeam);
    }

    public void OnEditLeagueClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        ShowTab(MenuTeamEditor.Tab.EditLeague);
    }

    /// <summary>
    /// Returns the node already selected, if any. Otherwise it walks characterDefinitions from the
    /// last entry to the first, looking for a striker or midfielder with at least one deployable
    /// copy. For strikers it tries nodes 9, 8, 10; for midfielders it tries 6, 5, 7, 2, 3, 1, 4,
    /// returning the first node with no purchased character. Example: with no node selected, the
    /// last definition a striker with myDeployableCount 1, node 9 filled and node 8 empty, the
    /// result is 8. Other types are skipped, and 0 is returned when nothing matches.
    /// </summary>
    public int GetPlayerToSelect()
    {
        for (int i = 0 ; i < 11 ; i++)
        {
            if (playerNodes[i].selected)
            {
                return i;
            }
        }

        for (int j = GameEngineSingleton<GameProfile>.Instance.characterDefinitions.Count - 1 ; j >= 0 ; j--)
        {
            CharacterDefinition characterDefinition = GameEngineSingleton<GameProfile>.Instance.characterDefinitions[j];

            // never select position if user already owns player but didn't deploy that character (myDeployableCount is 0)

            if (characterDefinition.myDeployableCount > 0)
            {
                if (characterDefinition.playerType == CharacterType.Striker)
                {
                    // Striker search order: the centre forward slot first, then the two sides.
                    int[] arr = new int[] { 9, 8, 10 };

                    foreach (int i in arr)
                    {
                        if (playerNodes[i].playerDefinition.purchasedCharacterDefinition == null)
                        {
                            return i;
                        }
                    }
                }
                else if (characterDefinition.playerType == CharacterType.Midfielder)
                {
                    // Midfielder search order, tried only when a midfield definition is
                    // deployable.
                    int[] arr = new int[] { 6, 5, 7, 2, 3, 1, 4 };

                    foreach (int i in arr)
                    {
                        if (playerNodes[i].playerDefinition.purchasedCharacterDefinition == null)
                        {
                            return i;
                        }
                    }
                }
            }
        }

        return 0;
    }

    /// <summary>
    /// Same scan as the first loop of GetPlayerToSelect, but returns -1 when no node is selected;
    /// OnChangePlayerClicked and the stat update rely on that value.
    /// </summary>
    public int GetSelectedPlayer()
    {
        for (int i = 0 ; i < 11 ; i++)
        {
            if (playerNodes[i].selected)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Going through ShowTab also rebuilds the shop and selects a node, as ShowChangePlayers does.
    /// </summary>
    public void OnChangePlayersClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        ShowTab(MenuTeamEditor.Tab.ChangePlayers);

    }

    public void OnEditPlayersClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        ShowTab(MenuTeamEditor.Tab.EditPlayer);
    }

    /// <summary>
    /// Gives the same division list to both selectors, then assigns the selection callbacks so
    /// later clicks reach the handlers below. The saved division ids are looked up, and a selector
    /// falls back to its first node when the id is missing or unknown. Both selections are applied,
    /// and each scroll view is then scrolled to show its selected node without animation.
    /// </summary>
    private void BuildLeagueNodes()
    {
        List<DivisionDefinition> divisionDefinitions = GameEngineSingleton<GameProfile>.Instance.GetQuickGameDefinitions();
        

        panelEditTeams.panelLeagueSelect.SetLeagues(divisionDefinitions);
        panelEditLeagues.panelLeagueSelect.SetLeagues(divisionDefinitions);

        panelEditTeams.panelLeagueSelect.onLeagueSelected = OnLeagueSelectedEditTeam;
        panelEditTeams.panelTeamSelect.onTeamSelected = OnTeamSelected;

        panelEditLeagues.panelLeagueSelect.onLeagueSelected = OnLeagueSelectedEditDivision;

        // A null saved string is passed straight to GetDivisionByID; the null checks on the
        // resulting nodes below cover the case where nothing matches.
        DivisionDefinition divisionDefinition = GameEngineSingleton<GameProfile>.Instance.GetDivisionByID(GameEngineSingleton<GameEngineStorage>.Instance.plist.getString("TeamEditorLeague_Division", null));
        DivisionDefinition divisionDefinitionEditTeam = GameEngineSingleton<GameProfile>.Instance.GetDivisionByID(GameEngineSingleton<GameEngineStorage>.Instance.plist.getString("TeamEditorTeam_Division", null));

        selectedLeagueEditTeam = panelEditTeams.panelLeagueSelect.GetLeagueNode(divisionDefinitionEditTeam);
        selectedLeagueEditLeague = panelEditLeagues.panelLeagueSelect.GetLeagueNode(divisionDefinition);

        if (selectedLeagueEditTeam == null)
        {
            selectedLeagueEditTeam = panelEditTeams.panelLeagueSelect.GetFirstLeagueNode();
        }

        if (selectedLeagueEditLeague == null)
        {
            selectedLeagueEditLeague = panelEditLeagues.panelLeagueSelect.GetFirstLeagueNode();
        }
        
        SelectLeagueEditTeam(panelEditTeams, selectedLeagueEditTeam);
        SelectLeagueEditLeague(panelEditLeagues, selectedLeagueEditLeague);
        panelEditTeams.panelLeagueSelect.scrollView.EnsureFirstVisible(selectedLeagueEditTeam.transform, false);
        panelEditLeagues.panelLeagueSelect.scrollView.EnsureFirstVisible(selectedLeagueEditLeague.transform, false);
    }

    /// <summary>
    /// The division choice is saved at once, so reopening the menu restores it even if the menu is
    /// left without another save.
    /// </summary>
    public void OnLeagueSelectedEditTeam(PanelTeamLeagueSelectLeagueNode leagueNode)
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        GameEngineSingleton<GameEngineStorage>.Instance.plist.setString("TeamEditorTeam_Division", leagueNode.divisionDefinition.seasonID);
        GameEngineSingleton<GameEngineStorage>.Instance.Save();
        SelectLeagueEditTeam(panelEditTeams, leagueNode);
    }

    /// <summary>
    /// Same as the Edit Team handler, but it writes the Edit League key and refreshes the league
    /// panel.
    /// </summary>
    public void OnLeagueSelectedEditDivision(PanelTeamLeagueSelectLeagueNode leagueNode)
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        GameEngineSingleton<GameEngineStorage>.Instance.plist.setString("TeamEditorLeague_Division", leagueNode.divisionDefinition.seasonID);
        GameEngineSingleton<GameEngineStorage>.Instance.Save();
        SelectLeagueEditLeague(panelEditLeagues, leagueNode);
    }

    /// <summary>
    /// Marks the league, rebuilds the team list from the division's teams sorted by name, and wires
    /// the team-panel callbacks. It then picks the remembered team for this division, or the first
    /// node when none is stored or found. SetTeams must run before GetTeamNode because it creates
    /// the nodes being searched. The selectables passed for navigation always come from
    /// panelEditTeams; both callers pass panelEditTeams as the league argument.
    /// </summary>
    public void SelectLeagueEditTeam(PanelEditTeams league, PanelTeamLeagueSelectLeagueNode leagueNode)
    {
        selectedLeagueEditTeam = leagueNode;
        // Example: seasonID "S1" gives the key "TeamEditorTeam_DivisionS1_Team".
        string key = "TeamEditorTeam_Division" + selectedLeagueEditTeam.divisionDefinition.seasonID + "_Team";

        league.panelLeagueSelect.SelectLeague(leagueNode);
        var teamID = GameEngineSingleton<GameEngineStorage>.Instance.plist.getString(key, null);
        TeamDefinition teamDefinition = GameEngineSingleton<TeamManager>.Instance.GetTeamByUniqueId(teamID);
        league.panelTeamSelect.SetTeams(leagueNode.divisionDefinition.TeamsSortedName, panelEditTeams.panelLeagueSelect.GetComponent<Selectable>(), panelEditTeams.panelTeamSelect.GetComponent<Selectable>());
        league.panelTeamSelect.onTeamEdited = OnTeamEdited;
        league.panelTeamSelect.onTeamLogoEdit = OnTeamLogoEdit;
        league.panelTeamSelect.onDownloadKitHome = OnDownloadHomeDress;
        league.panelTeamSelect.onDownloadKitAway = OnDownloadAwayDress;

        PanelEditTeamNode teamNode = league.panelTeamSelect.GetTeamNode(teamDefinition);

        if (teamNode == null)
        {
            teamNode = league.panelTeamSelect.GetFirstTeamNode();
        }
        
        // SelectTeam updates this menu's state; the next line highlights the node in the list
        // itself.
        SelectTeam(league, teamNode);
        league.panelTeamSelect.SelectTeam(teamNode);
    }

    /// <summary>
    /// SetDivision must come before UpdateSelectedLeague, which reads
    /// panelEditLeagues.divisionDefinition to decide on the reset button and refresh the panel.
    /// </summary>
    public void SelectLeagueEditLeague(PanelEditLeagues league, PanelTeamLeagueSelectLeagueNode leagueNode)
    {
        selectedLeagueEditLeague = leagueNode;

        league.panelLeagueSelect.SelectLeague(leagueNode);

        league.SetDivision(leagueNode.divisionDefinition);
        league.onLeagueEdited = OnLeagueEdited;
        league.onLeagueLogoEdit = OnLeagueLogoEdit;
        league.onLeagueBallEdit = OnLeagueBallEdit;
        league.onLeagueDownloadConfiguration = OnDownloadLeagueConfiguration;

        UpdateSelectedLeague();
    }

    /// <summary>
    /// Re-clicking the current team returns early, so there is no redundant save or texture reload.
    /// </summary>
    public void OnTeamSelected(PanelEditTeamNode teamNode)
    {
        if (teamNode == selectedTeam)
        {
            return;
        }

        // The team is remembered under the Edit Team league's seasonID, the same key
        // SelectLeagueEditTeam reads back.
        GameEngineSingleton<GameEngineStorage>.Instance.plist.setString("TeamEditorTeam_Division" + selectedLeagueEditTeam.divisionDefinition.seasonID + "_Team", teamNode.teamDefinition.uniqueID);
        GameEngineSingleton<GameEngineStorage>.Instance.Save();

        SelectTeam(panelEditTeams, teamNode);
    }

    /// <summary>
    /// After refreshing, it rewires controller navigation so that both down from the league
    /// selector and up from the team selector land on the new team's logo button.
    /// </summary>
    public void SelectTeam(PanelEditTeams league, PanelEditTeamNode teamNode)
    {
        selectedTeam = teamNode;

        UpdateSelectedTeam();
        VerifySelection();

        panelEditTeams.panelLeagueSelect.GetComponent<GameEngineFocusable>().SetNavigationDown(selectedTeam.buttonLogo.GetComponent<Selectable>());
        panelEditTeams.panelTeamSelect.GetComponent<GameEngineFocusable>().SetNavigationUp(selectedTeam.buttonLogo.GetComponent<Selectable>());
    }

    /// <summary>
    /// The reset button starts hidden and is shown only for customized teams. Dress textures are
    /// loaded before the materials are handed to the preview characters. All eleven nodes are
    /// rebound to the team's players with no selection and no fading, so the player tabs pick a
    /// node afresh. Material 0 is the home dress and 1 the away dress, matching
    /// ApplyDownloadedDress.
    /// </summary>
    public void UpdateSelectedTeam()
    {
        buttonResetTeam.gameObject.SetActive(false);
        
        if (selectedTeam == null)
        {
            return;
        }

        selectedTeam.teamDefinition.LoadDressTextures();

        if (selectedTeam.teamDefinition.isCustomized)
        {
            buttonResetTeam.gameObject.SetActive(true);
        }

        scrollIndicatorTeams.gameObject.SetActive(true);
        selectedTeam.UpdateTeam();

        for (int i = 0 ; i < 11 ; i++)
        {
            playerNodes[i].SetPlayer(selectedTeam.teamDefinition.players[i]);
            playerNodes[i].onPlayerNodeClicked = OnPlayerNodeSmallClicked;
            playerNodes[i].selected = false;
            playerNodes[i].fadeIfNotSelected = false;
        }

        // Material index 0 is the home dress, matching the Home download type.
        characterLeft.meshRenderer.material = selectedTeam.teamDefinition.materialDresses[0];
        // Material index 1 is the away dress, matching the Away download type.
        characterRight.meshRenderer.material = selectedTeam.teamDefinition.materialDresses[1];
    }

    /// <summary>
    /// The reset button is hidden first and shown only when the current division is customized;
    /// with no division, nothing else is refreshed.
    /// </summary>
    public void UpdateSelectedLeague()
    {
        buttonResetLeague.gameObject.SetActive(false);
        
        if (panelEditLeagues.divisionDefinition == null)
        {
            return;
        }

        if (panelEditLeagues.divisionDefinition.isCustomized)
        {
            buttonResetLeague.gameObject.SetActive(true);
        }

        panelEditLeagues.UpdateDivision();
    }

    /// <summary>
    /// Opens the shared download prompt for a team logo. The type set here is what OnDownloadImage,
    /// OnDownloadImageDone and OnDownloadClose switch on, so it must be set before the action
    /// button is pressed. Focus moves to that button for controller input.
    /// </summary>
    public void OnTeamLogoEdit()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        panelDownload.gameObject.SetActive(true);
        panelDownload.ShowDownloading(false);
        panelDownload.labelText.text = "键入或粘贴下载URL " + selectedTeam.teamDefinition.nameTeam + " 球队logo" ;
        panelDownload.type = PanelDownload.DownloadType.Logo;
        panelDownload.labelHeader.text = "下载球队logo";
        GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = panelDownload.buttonAction.gameObject;
    }

    /// <summary>
    /// Prompt for the league logo; the label uses the Edit League division's name.
    /// </summary>
    public void OnLeagueLogoEdit()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        panelDownload.gameObject.SetActive(true);
        panelDownload.ShowDownloading(false);
        panelDownload.labelText.text = "键入或粘贴下载URL " + selectedLeagueEditLeague.divisionDefinition.seasonName + " Logo";
        panelDownload.labelHeader.text = "下载联盟logo";
        panelDownload.type = PanelDownload.DownloadType.LogoDivision;
        GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = panelDownload.buttonAction.gameObject;
    }

    /// <summary>
    /// Prompt for the league ball texture, applied to the division shown in the league panel.
    /// </summary>
    public void OnLeagueBallEdit()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        panelDownload.gameObject.SetActive(true);
        panelDownload.ShowDownloading(false);
        panelDownload.labelText.text = "键入或粘贴下载URL " + selectedLeagueEditLeague.divisionDefinition.seasonName + " 球";
        panelDownload.labelHeader.text = "下载联盟球";
        panelDownload.type = PanelDownload.DownloadType.BallDivision;
        GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = panelDownload.buttonAction.gameObject;
    }

    /// <summary>
    /// Prompt for a configuration kit; this is the only type fetched as text rather than as an
    /// image.
    /// </summary>
    public void OnDownloadLeagueConfiguration()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        panelDownload.gameObject.SetActive(true);
        panelDownload.ShowDownloading(false);
        panelDownload.labelText.text = "键入或粘贴下载URL " + selectedLeagueEditLeague.divisionDefinition.seasonName + "联盟球衣";
		panelDownload.type = PanelDownload.DownloadType.DivisionConfiguration;
		panelDownload.labelHeader.text = "下载联盟球衣";
		GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = panelDownload.buttonAction.gameObject;
    }

    /// <summary>
    /// Prompt for the home dress, which is material index 0 of the selected team.
    /// </summary>
    public void OnDownloadHomeDress()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        panelDownload.gameObject.SetActive(true);
        panelDownload.ShowDownloading(false);
        panelDownload.labelText.text = "键入或粘贴下载URL " + selectedTeam.teamDefinition.nameTeam + " 主场球衣";
		panelDownload.type = PanelDownload.DownloadType.Home;
		panelDownload.labelHeader.text = "下载主场球衣";
		GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = panelDownload.buttonAction.gameObject;
    }

    /// <summary>
    /// Prompt for the away dress, which is material index 1 of the selected team.
    /// </summary>
    public void OnDownloadAwayDress()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        panelDownload.gameObject.SetActive(true);
        panelDownload.ShowDownloading(false);
        panelDownload.labelText.text = "键入或粘贴下载URL " + selectedTeam.teamDefinition.nameTeam + "外场球衣";
		panelDownload.type = PanelDownload.DownloadType.Away;
		panelDownload.labelHeader.text = "下载外场球衣";
		GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = panelDownload.buttonAction.gameObject;
    }

    /// <summary>
    /// Refreshes both league selectors, because a league logo or ball change shows in both lists.
    /// </summary>
    public void UpdateLeagueNodes()
    {
        panelEditLeagues.panelLeagueSelect.UpdateNodes();
        panelEditTeams.panelLeagueSelect.UpdateNodes();
    }

    /// <summary>
    /// Closes the prompt and returns focus to the button that opened it, picked by the stored type.
    /// </summary>
    public void OnDownloadClose()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        panelDownload.ShowDownloading(false);
        panelDownload.gameObject.SetActive(false);

        switch (panelDownload.type)
        {
            case PanelDownload.DownloadType.Logo:
                GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = selectedTeam.buttonLogo.gameObject;
                break;
            case PanelDownload.DownloadType.LogoDivision:
                GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = panelEditLeagues.buttonLogo.gameObject;
                break;
            case PanelDownload.DownloadType.BallDivision:
                GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = panelEditLeagues.buttonBall.gameObject;
                break;
            case PanelDownload.DownloadType.Home:
                GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = selectedTeam.buttonTeamHome.gameObject;
                break;
            case PanelDownload.DownloadType.Away:
                GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = selectedTeam.buttonTeamAway.gameObject;
                break;
            case PanelDownload.DownloadType.DivisionConfiguration:
                GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = panelEditLeagues.buttonConfiguration.gameObject;
                break;
        }
    }

    /// <summary>
    /// Logo, ball and dress types fetch a Texture2D through DownloadImage; the configuration type
    /// fetches raw bytes and text through Download. Focus is cleared while the request runs, so
    /// controller input cannot act on the prompt meanwhile.
    /// </summary>
    public void OnDownloadImage()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        panelDownload.ShowDownloading(true);
        GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = null;

        switch (panelDownload.type)
        {
            case PanelDownload.DownloadType.Logo:
            case PanelDownload.DownloadType.LogoDivision:
            case PanelDownload.DownloadType.BallDivision:
            case PanelDownload.DownloadType.Home:
            case PanelDownload.DownloadType.Away:
                panelDownload.SetText("下载中 " + panelDownload.inputURL.text);
				GameEngineSingleton<GameEngineDownload>.Instance.DownloadImage(panelDownload.inputURL.text, OnDownloadImageDone);
                break;

            case PanelDownload.DownloadType.DivisionConfiguration:
                panelDownload.SetText("下载中 " + panelDownload.inputURL.text);
                GameEngineSingleton<GameEngineDownload>.Instance.Download(panelDownload.inputURL.text, OnDownloadDone);
                break;
        }
    }

    /// <summary>
    /// Writes the PNG under the persistent data path, named by the team's no, then loads it as the
    /// custom logo. Example: no 7 gives ".../TeamLogoPath_7.png". An existing file of that name is
    /// overwritten.
    /// </summary>
    public void ApplyDownloadedTeamLogo(TeamDefinition teamDefinition, byte[] bytes)
    {
        string file = Application.persistentDataPath + "/TeamLogoPath_" + teamDefinition.no + ".png";
		File.WriteAllBytes(file, bytes);
        teamDefinition.LoadCustomLogo(file);
    }

    /// <summary>
    /// Same pattern keyed by seasonID, so each division keeps a single logo file that later
    /// downloads replace.
    /// </summary>
    public void ApplyDownloadedDivisionLogo(DivisionDefinition divisionDefinition, byte[] bytes)
    {
        string file = Application.persistentDataPath + "/DivisionLogoPath_" + divisionDefinition.seasonID + ".png";

		File.WriteAllBytes(file, bytes);
        divisionDefinition.LoadCustomLogo(file);
    }

    /// <summary>
    /// Ball texture file keyed by seasonID; the division loads it from the written path.
    /// </summary>
    public void ApplyDownloadedDivisionBall(DivisionDefinition divisionDefinition, byte[] bytes)
    {
        string file = Application.persistentDataPath + "/DivisionBallPath_" + divisionDefinition.seasonID + ".png";

		File.WriteAllBytes(file, bytes);
        divisionDefinition.LoadCustomBall(file);
    }

    /// <summary>
    /// The file name uses the dress material's name, while the reload call receives only the
    /// material, not the path.
    /// </summary>
    public void ApplyDownloadedDress(TeamDefinition teamDefinition, int dressIndex, byte[] bytes)
    {
        string file = Application.persistentDataPath + "/TeamLogoDress_" + teamDefinition.materialDresses[dressIndex].name + ".png";

		File.WriteAllBytes(file, bytes);
        teamDefinition.LoadDressTexture(teamDefinition.materialDresses[dressIndex]);
    }

    /// <summary>
    /// A null texture shows a failure dialog and leaves the prompt open, so another URL can be
    /// tried. Otherwise the image is re-encoded to PNG, whatever format it came in, and stored by
    /// type. Division results also refresh both league lists, which show the logo. The
    /// configuration type does not reach this method.
    /// </summary>
    public void OnDownloadImageDone(Texture2D texture2D)
    {
        panelDownload.ShowDownloading(false);

        if (texture2D == null)
        {
            DownloadFailed("Failed to download image, please check the specified URL");
            return;
        }

        byte[] bytes = texture2D.EncodeToPNG();

        switch (panelDownload.type)
        {
            case PanelDownload.DownloadType.Logo:
                ApplyDownloadedTeamLogo(selectedTeam.teamDefinition, bytes);
                UpdateSelectedTeam();
                break;
            case PanelDownload.DownloadType.LogoDivision:
                ApplyDownloadedDivisionLogo(panelEditLeagues.divisionDefinition, bytes);
                UpdateSelectedLeague();
                UpdateLeagueNodes();
                break;
            case PanelDownload.DownloadType.BallDivision:
                ApplyDownloadedDivisionBall(panelEditLeagues.divisionDefinition, bytes);
                UpdateSelectedLeague();
                UpdateLeagueNodes();
                break;
            case PanelDownload.DownloadType.Home:
                ApplyDownloadedDress(selectedTeam.teamDefinition, 0, bytes);
                UpdateSelectedTeam();
                break;
            case PanelDownload.DownloadType.Away:
                ApplyDownloadedDress(selectedTeam.teamDefinition, 1, bytes);
                UpdateSelectedTeam();
                break;
        }

        // The prompt is hidden first, then focus returns to the button matching the type, as in
        // OnDownloadClose.
        panelDownload.gameObject.SetActive(false);

        switch (panelDownload.type)
        {
            case PanelDownload.DownloadType.Logo:
                GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = selectedTeam.buttonLogo.gameObject;
                break;
            case PanelDownload.DownloadType.LogoDivision:
                GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = panelEditLeagues.buttonLogo.gameObject;
                break;
            case PanelDownload.DownloadType.BallDivision:
                GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = panelEditLeagues.buttonBall.gameObject;
                break;
            case PanelDownload.DownloadType.Home:
                GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = selectedTeam.buttonTeamHome.gameObject;
                break;
            case PanelDownload.DownloadType.Away:
                GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = selectedTeam.buttonTeamAway.gameObject;
                break;
        }
    }

    /// <summary>
    /// Each call creates a new dialog from the prefab with only the left button shown. Closing it
    /// returns focus to the download prompt's action button, so a retry can be made.
    /// </summary>
    public void DownloadFailed(string reason)
    {
        Dialog dialog = GameObject.Instantiate(prefabDialog.gameObject).GetComponent<Dialog>();

		dialog.labelHeader.text = "下载";
		dialog.labelButtonLeft.text = "确定";
        dialog.labelTitle.text = reason;
        dialog.panelButtonRight.gameObject.SetActive(false);
        dialog.onRightButton = null;
        dialog.initialSelectedGameObject = dialog.panelButtonLeft;
        dialog.onCloseIsLeft = true;

        // The close callback runs after the dialog is popped; the other arguments are left null.
        menuManager.PushMenu(dialog, null, null, null, delegate()
        {
            GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = panelDownload.buttonAction.gameObject;
        });
    }

    /// <summary>
    /// Stores the texture as the logo of the division in the league panel; a null texture is
    /// ignored with no message.
    /// </summary>
    public void OnDownloadedKitLogo(Texture2D texture2D)
    {
        if (texture2D != null)
        {
            byte[] logoBytes = texture2D.EncodeToPNG();
            ApplyDownloadedDivisionLogo(panelEditLeagues.divisionDefinition, logoBytes);
        }
    }

    /// <summary>
    /// Called once per kit item. downloadedItems counts failures too, so the progress total stays
    /// right. A failed item is dropped with no dialog. In both paths, the head of the queue is
    /// removed and ProcessDownloadQueue is called again, which keeps the chain going until the
    /// queue is empty.
    /// </summary>
    public void OnDownloadConfigurationImageDone(Texture2D texture2D)
    {
        downloadedItems++;

        if (texture2D == null)
        {
            downloadQueue.RemoveAt(0);
            currentDownloadItem = null;
            ProcessDownloadQueue();
            return;
        }

        // currentDownloadItem is still the head of the queue here; it is cleared only after it is
        // removed.
        switch (currentDownloadItem.type)
        {
            case PanelDownload.DownloadType.Logo:
                ApplyDownloadedTeamLogo(currentDownloadItem.teamDefinition, texture2D.EncodeToPNG());
                break;
            case PanelDownload.DownloadType.LogoDivision:
                ApplyDownloadedDivisionLogo(currentDownloadItem.divisionDefinition, texture2D.EncodeToPNG());
                break;
            case PanelDownload.DownloadType.BallDivision:
                ApplyDownloadedDivisionBall(currentDownloadItem.divisionDefinition, texture2D.EncodeToPNG());
                break;
            case PanelDownload.DownloadType.Home:
                ApplyDownloadedDress(currentDownloadItem.teamDefinition, 0, texture2D.EncodeToPNG());
                break;
            case PanelDownload.DownloadType.Away:
                ApplyDownloadedDress(currentDownloadItem.teamDefinition, 1, texture2D.EncodeToPNG());
                break;
        }

        downloadQueue.RemoveAt(0);
        currentDownloadItem = null;
        ProcessDownloadQueue();
    }

    /// <summary>
    /// Runs in three phases, each reached through the previous one's callback. While the queue has
    /// items, it downloads the head; the progress text for 2 done and 3 pending reads 2/5. Then it
    /// saves changed teams in batches of ten, with SaveTeams calling back here. When both are
    /// empty, it closes the prompt, refreshes the views and saves the division.
    /// </summary>
    public void ProcessDownloadQueue()
    {
        if (downloadQueue != null && downloadQueue.Count > 0)
        {
            currentDownloadItem = downloadQueue[0];

            string text = "下载中" + (downloadedItems) + "/" + (downloadQueue.Count + downloadedItems);
            text += "\n" + currentDownloadItem.URL;

            if (currentDownloadItem.teamDefinition != null)
            {
                text += "为球队 " + currentDownloadItem.teamDefinition.uniqueID;
            }

            panelDownload.SetText(text);
            GameEngineSingleton<GameEngineDownload>.Instance.DownloadImage(currentDownloadItem.URL, OnDownloadConfigurationImageDone);
        }
        else if (updatedTeams != null && updatedTeams.Count > 0)
        {
            // Example: 23 updated teams are saved as 10, 10 and 3, showing 23, 13 and 3 left.
            int count = Math.Min(10, updatedTeams.Count);
            List<TeamDefinition> buf = updatedTeams.GetRange(0, count);
            updatedTeams.RemoveRange(0, count);

            if (buf != null && buf.Count > 0)
            {
                panelDownload.SetText("Saving configuration, " + (buf.Count + updatedTeams.Count) + " left");
                // ProcessDownloadQueue is passed as the completion callback, so the next batch or
                // the final phase starts only after this save finishes.
                GameEngineSingleton<TeamManager>.Instance.SaveTeams(buf, ProcessDownloadQueue);
            }
        }
        else
        {
            panelDownload.ShowDownloading(false);
            panelDownload.gameObject.SetActive(false);

            UpdateSelectedLeague();
            UpdateSelectedTeam();
            UpdateLeagueNodes();
            // The kit may have renamed any team of the list, not only the selected one.
            foreach (Transform t in panelEditTeams.panelTeamSelect.scrollView.content)
            {
                t.GetComponent<PanelEditTeamNode>().UpdateTeam();
            }

            // Saves the division so the seasonName set from the kit and the new custom images are
            // kept.
            GameEngineSingleton<SeasonManager>.Instance.SaveDivisionConfiguration(selectedLeagueEditLeague.divisionDefinition);
            GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = panelEditLeagues.buttonConfiguration.gameObject;
        }
    }

    /// <summary>
    /// The bytes argument is not read; the text is parsed as JSON into a DivisionKit. Empty text
    /// shows a failure dialog. Non-empty text with a type other than DivisionConfiguration does
    /// nothing. On a parse error, a dialog is shown and the downloading state is cleared.
    /// </summary>
    public void OnDownloadDone(byte[] bytes, string text)
    {
        if (!String.IsNullOrEmpty(text))
        {
			if (panelDownload.type == PanelDownload.DownloadType.DivisionConfiguration)
			{
				downloadKit = null;

				try
				{
					downloadKit = JsonWrapper.DeserializeObject<DivisionKit>(text);
				}
				catch (Exception)
				{
					DownloadFailed("Failed to parse league configuration kit");
					panelDownload.ShowDownloading(false);
					return;
				}

				// Fresh queue state for each kit, so counts and batches from a previous kit do not
				// carry over.
				downloadQueue = new List<DivisionKitDownloadItem>();
				updatedTeams = new List<TeamDefinition>();
				downloadedItems = 0;

				// Queue order is league logo, league ball, then for each team its logo, home kit
				// and away kit, each added only when its URL is non-empty.
				if (!String.IsNullOrEmpty(downloadKit.LeagueLogoURL))
				{
					downloadQueue.Add(new DivisionKitDownloadItem(PanelDownload.DownloadType.LogoDivision, downloadKit.LeagueLogoURL, panelEditLeagues.divisionDefinition));
				}

				if (!String.IsNullOrEmpty(downloadKit.LeagueBallURL))
				{
					downloadQueue.Add(new DivisionKitDownloadItem(PanelDownload.DownloadType.BallDivision, downloadKit.LeagueBallURL, panelEditLeagues.divisionDefinition));
				}

				foreach (var entry in downloadKit.Teams)
				{
					string id = entry.Key;
					DivisionKitTeam team = entry.Value;

					if (!String.IsNullOrEmpty(id))
					{
						// Kit entries whose id is empty or matches no team are skipped.
						TeamDefinition teamDefinition = GameEngineSingleton<TeamManager>.Instance.GetTeamByUniqueId(id);
					
						if (teamDefinition != null)
						{
							if (!String.IsNullOrEmpty(team.TeamLogoURL))
							{
								downloadQueue.Add(new DivisionKitDownloadItem(PanelDownload.DownloadType.Logo, team.TeamLogoURL, teamDefinition));
							}

							if (!String.IsNullOrEmpty(team.TeamHomeKitURL))
							{
								downloadQueue.Add(new DivisionKitDownloadItem(PanelDownload.DownloadType.Home, team.TeamHomeKitURL, teamDefinition));
							}

							if (!String.IsNullOrEmpty(team.TeamAwayKitURL))
							{
								downloadQueue.Add(new DivisionKitDownloadItem(PanelDownload.DownloadType.Away, team.TeamAwayKitURL, teamDefinition));
							}

							// Names are applied in memory at once; a team goes into updatedTeams
							// only if a name changed, and it is saved later by
							// ProcessDownloadQueue.
							bool customized = false;

							if (!String.IsNullOrEmpty(team.TeamName))
							{
								teamDefinition.nameTeam = team.TeamName;
								customized = true;
							}

							if (!String.IsNullOrEmpty(team.TeamShortName))
							{
								teamDefinition.nameShort = team.TeamShortName;
								customized = true;
							}

							if (customized)
							{
								updatedTeams.Add(teamDefinition);
							}
						}
					}
				}

				// seasonName takes whatever LeagueName holds, including null or an empty string.
				panelEditLeagues.divisionDefinition.seasonName = downloadKit.LeagueName;

				ProcessDownloadQueue();
			}
        }
        else
        {
            panelDownload.ShowDownloading(false);
            DownloadFailed("Failed to download league kit, please check the specified URL and correct format");
        }
    }

    /// <summary>
    /// Clears the customization, saves, reloads both dress textures from the reset state, refreshes
    /// the team view, and moves focus to the team list.
    /// </summary>
    public void OnResetTeamClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        selectedTeam.teamDefinition.ResetCustomize();
        GameEngineSingleton<TeamManager>.Instance.SaveTeam(selectedTeam.teamDefinition);
        selectedTeam.teamDefinition.LoadDressTexture(selectedTeam.teamDefinition.materialDresses[0]);
        selectedTeam.teamDefinition.LoadDressTexture(selectedTeam.teamDefinition.materialDresses[1]);
        UpdateSelectedTeam();
        GameEngineSingleton<GameEngineInput>.Instance.Select(panelEditTeams.panelTeamSelect.gameObject);
    }

    /// <summary>
    /// Resets the Edit League division, saves its configuration, and refreshes both the panel and
    /// both league lists.
    /// </summary>
    public void OnResetLeagueClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        selectedLeagueEditLeague.divisionDefinition.ResetCustomize();
        GameEngineSingleton<SeasonManager>.Instance.SaveDivisionConfiguration(selectedLeagueEditLeague.divisionDefinition);
        UpdateSelectedLeague();
        UpdateLeagueNodes();
        GameEngineSingleton<GameEngineInput>.Instance.Select(panelEditLeagues.panelLeagueSelect.gameObject);
    }

    /// <summary>
    /// Refreshes the view before saving, so the node and previews reflect the edit.
    /// </summary>
    public void OnTeamEdited()
    {
        UpdateSelectedTeam();
        GameEngineSingleton<TeamManager>.Instance.SaveTeam(selectedTeam.teamDefinition);
    }

    /// <summary>
    /// Saves only when the league panel holds a division; the refresh itself returns early in that
    /// case.
    /// </summary>
    public void OnLeagueEdited()
    {
        UpdateSelectedLeague();
        if (panelEditLeagues.divisionDefinition != null)
        {
            GameEngineSingleton<SeasonManager>.Instance.SaveDivisionConfiguration(panelEditLeagues.divisionDefinition);
        }
    }

    /// <summary>
    /// Shows the node's player in the player editor panel.
    /// </summary>
    public void UpdateEditPlayerNode(PlayerNodeSmall playerNode)
    {
        panelEditPlayer.SetPlayer(playerNode.playerDefinition);
    }

    /// <summary>
    /// Shows the node's player in the Change Players panel.
    /// </summary>
    public void UpdateChangePlayerNode(PlayerNodeSmall playerNode)
    {
        panelChangePlayers.SetPlayer(playerNode.playerDefinition);
    }

    /// <summary>
    /// The edited player passed in is not read; all eleven nodes are rebound from the team, and the
    /// whole team is saved.
    /// </summary>
    public void OnPlayerEdited(PlayerDefinition playerDefinition)
    {
        for (int i = 0 ; i < 11 ; i++)
        {
            playerNodes[i].SetPlayer(selectedTeam.teamDefinition.players[i]);
        }

        GameEngineSingleton<TeamManager>.Instance.SaveTeam(selectedTeam.teamDefinition);
    }

    /// <summary>
    /// Deselects all nodes and turns on fading, so only the chosen node stands out, then loads it
    /// into the editor.
    /// </summary>
    public void SelecteEditPlayer(PlayerNodeSmall playerNode)
    {
        for (int i = 0 ; i < 11 ; i++)
        {
            playerNodes[i].selected = false;
            playerNodes[i].fadeIfNotSelected = true;
        }

        playerNode.selected = true;
        UpdateEditPlayerNode(playerNode);
    }

    /// <summary>
    /// Set to the player index of the node chosen in Change Players.
    /// </summary>
    public int pagemode= 0;
    /// <summary>
    /// Character buttons are refreshed before the node is marked selected. The stat update with
    /// null then reads the shop's current selection to set up the deploy button and navigation.
    /// </summary>
    public void SelectChangePlayer(PlayerNodeSmall playerNode)
    {
        Debug.Log("lordetec--MenuTeamEditor--SelectChangePlayer:"+playerNode.playerDefinition.index);
        pagemode = playerNode.playerDefinition.index;
        for (int i = 0 ; i < 11 ; i++)
        {
            playerNodes[i].selected = false;
            playerNodes[i].fadeIfNotSelected = true;
        }

        panelChangePlayers.UpdateAllCharactersButtons();


        playerNode.selected = true;
        UpdateChangePlayerNode(playerNode);
        UpdateChangePlayerSelectedCharacterStat(null);
    }

    /// <summary>
    /// In Change Players, the shop is rebuilt for the clicked index and that node is selected. In
    /// the player editor, the node is only selected. From any other tab, Change Players is shown
    /// first and the clicked node then replaces the one ShowChangePlayers picked.
    /// </summary>
    public void OnPlayerNodeSmallClicked(PlayerNodeSmall playerNode)
    {
        if (panelChangePlayers.gameObject.activeSelf)
        {
            panelChangePlayers.RebuildShop(selectedTeam.teamDefinition, playerNode.playerDefinition.index);
            SelectChangePlayer(playerNode);
        }
        else if (panelEditPlayer.gameObject.activeSelf)
        {
            SelecteEditPlayer(playerNode);
        }
        else
        {
            ShowChangePlayers();
            panelChangePlayers.RebuildShop(selectedTeam.teamDefinition, playerNode.playerDefinition.index);
            SelectChangePlayer(playerNode);
        }
    }

    private void VerifySelection()
    {
    }

    /// <summary>
    /// Next behaves the same as Back.
    /// </summary>
    public void OnNextClicked()
    {
        OnBackClicked();
    }

    public void OnBackClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        menuManager.BackMenu();
    }

    /// <summary>
    /// Jumps straight to the game mode menu.
    /// </summary>
    public void OnHomeClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        menuManager.ShowMenu(menuManager.menuGameMode, null, null, null, null);
    }

    /// <summary>
    /// The team is handed over before the player editor menu opens, so that menu can use it.
    /// </summary>
    public void OnPlayerEditorClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        menuPlayerEditor.selectedTeam = selectedTeam.teamDefinition;
        menuManager.ShowMenu(menuPlayerEditor, null, null, null, null);
    }

    /// <summary>
    /// Refreshes the deploy state so a just-bought character can be deployed, logs an analytics
    /// event with the item name, and plays the purchase sound. It then pulses the owned-count label
    /// on the selected shop item.
    /// </summary>
    public void ShopItemInterfaceOnItemPurchased(GameEngineShopItem item)
    {
        Debug.Log("lordetec--商店购买人物--ShopItemInterfaceOnItemPurchased");
        UpdateChangePlayerSelectedCharacterStat(null);
        GameEngineSingleton<GameEngineAnalytics>.Instance.DesignEvent("Player:Purchased:" + item.storeItem.itemDefinition.itemName);
        GameEngineSingleton<GameEngineAudio>.Instance.PlayOneShot(audioClipPurchased);

        Transform t = panelChangePlayers.shopPanel.snapScrollView.selectedTransform;

        if (t != null)
        {
            ShopItemCharacter shopItem = t.GetComponent<ShopItemCharacter>();
            // Eight 0.25 s tweens with delays from 0 to 1.75 s alternate scale 2 and 1, giving
            // four pulses over two seconds.
            iTween.ScaleTo(shopItem.labelOwnCount.gameObject, iTween.Hash("x", 2f, "y", 2f, "time", 0.25f, "easeType", iTween.EaseType.easeInOutBack, "delay", 0));
            iTween.ScaleTo(shopItem.labelOwnCount.gameObject, iTween.Hash("x", 1f, "y", 1f, "time", 0.25f, "easeType", iTween.EaseType.easeInOutBack, "delay", 0.25f));
            iTween.ScaleTo(shopItem.labelOwnCount.gameObject, iTween.Hash("x", 2f, "y", 2f, "time", 0.25f, "easeType", iTween.EaseType.easeInOutBack, "delay", 0.5f));
            iTween.ScaleTo(shopItem.labelOwnCount.gameObject, iTween.Hash("x", 1f, "y", 1f, "time", 0.25f, "easeType", iTween.EaseType.easeInOutBack, "delay", 0.75f));
            iTween.ScaleTo(shopItem.labelOwnCount.gameObject, iTween.Hash("x", 2f, "y", 2f, "time", 0.25f, "easeType", iTween.EaseType.easeInOutBack, "delay", 1f));
            iTween.ScaleTo(shopItem.labelOwnCount.gameObject, iTween.Hash("x", 1f, "y", 1f, "time", 0.25f, "easeType", iTween.EaseType.easeInOutBack, "delay", 1.25f));
            iTween.ScaleTo(shopItem.labelOwnCount.gameObject, iTween.Hash("x", 2f, "y", 2f, "time", 0.25f, "easeType", iTween.EaseType.easeInOutBack, "delay", 1.5f));
            iTween.ScaleTo(shopItem.labelOwnCount.gameObject, iTween.Hash("x", 1f, "y", 1f, "time", 0.25f, "easeType", iTween.EaseType.easeInOutBack, "delay", 1.75f));
            // Switching the particle object off and on restarts the effect even if it is already
            // active.
            shopItem.particleOwn.gameObject.SetActive(false);
            shopItem.particleOwn.gameObject.SetActive(true);
        }
    }

    public Menu ShopItemInterfaceGetShopHostingMenu()
    {
        return this;
    }

    /// <summary>
    /// The popup gets the shortfall: a price of 500 with a balance of 320 shows 180. Its callback
    /// opens the shop and goes to the matching currency page for "CN" or "CA"; any other currency
    /// only opens the shop.
    /// </summary>
    public void ShopItemInterfaceOnInsufficientFunds(GameEngineShopItem item, string currency, int amount)
    {
        menuManager.PushMenu(menuOutOfCoinsPopup, null, null, null, null);
        menuOutOfCoinsPopup.Show(currency, amount - GameEngineStoreItem.GetWalletBalance(currency), delegate
        {
            menuManager.ShowMenu(menuItems, null, null, null, null);

            if (currency == "CN")
            {
				menuItems.ShowCurrency("CN", "INSUFFICIENT COINS");
            }
            else if (currency == "CA")
            {
				menuItems.ShowCurrency("CA", "INSUFFICIENT CASH");
            }
        });
    }

    /// <summary>
    /// Needs a selected node; otherwise it returns before any sound or change. The shop's selected
    /// item becomes the player's character. The loop rebinds all eleven nodes and marks the
    /// selected one as deployed. The shop views are refreshed, the team is saved, TeamManager is
    /// told of the deploy, and focus returns to the node.
    /// </summary>
    public void OnChangePlayerClicked()
    {
        int playerIndex = GetSelectedPlayer();
        Debug.Log("lordetec--选择玩家下标："+playerIndex);

        if (playerIndex == -1)
        {
            return;
        }

        PlayerNodeSmall next = null;

        GameEngineSingleton<GameEngineAudio>.Instance.Click();

        ShopItemCharacter item = panelChangePlayers.shopPanel.snapScrollView.selectedTransform.GetComponent<ShopItemCharacter>();
        PlayerDefinition playerDefinition = selectedTeam.teamDefinition.players[playerIndex];
        // The cast assumes every item in this shop is a CharacterDefinition.
        playerDefinition.characterDefinition = (CharacterDefinition)item.storeItem.itemDefinition;
        playerDefinition.characterDefinition.itemName = item.storeItem.itemDefinition.itemName;
        playerDefinition.characterDefinition.itemInfo = item.storeItem.itemDefinition.itemInfo;

        Debug.Log("sasa以上新添加报错--队伍编辑--OnChangePlayerClicked：" + item.storeItem.itemDefinition.itemID + "玩家ID:" + playerDefinition.characterDefinition.itemID);

        for (int i = 0 ; i < 11 ; i++)
        {
            playerNodes[i].SetPlayer(selectedTeam.teamDefinition.players[i]);
            if (playerNodes[i].selected)
            {
                next = playerNodes[i];
                playerNodes[i].Deployed();
            }
        }

        item.UpdateContent(); // switch deployed state of character button
        panelChangePlayers.UpdateAllCharacters(playerDefinition, item.storeItem.itemDefinition.itemID);
        UpdateChangePlayerSelectedCharacterStat(panelChangePlayers.shopPanel.snapScrollView.selectedTransform);

        GameEngineSingleton<TeamManager>.Instance.SaveTeam(selectedTeam.teamDefinition);
        GameEngineSingleton<TeamManager>.Instance.OnPlayerDeployed();

        if (next != null)
        {
            GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = next.gameObject;
        }
    }

    /// <summary>
    /// Uses the shop's current item when no node is given, and disables deploying when there is
    /// none. Deploying is allowed only for a character with a deployable copy that is not already
    /// deployed. An already deployed character is written onto the selected player in memory,
    /// without a save. When deploy is usable, the touch hint gets a 0.5 s delay and the swipe hint
    /// is pushed far away; otherwise the swipe hint returns after 0.5 s.
    /// </summary>
    public void UpdateChangePlayerSelectedCharacterStat(Transform node)
    {
        if (node == null)
        {
            node = panelChangePlayers.shopPanel.snapScrollView.selectedTransform;
        }

        if (node == null)
        {
            buttonDeployPlayer.interactable = false;
            return;
        }

        ShopItemCharacter itemCharacter = node.GetComponent<ShopItemCharacter>();
        
        if (((CharacterDefinition)itemCharacter.storeItem.itemDefinition).myDeployableCount > 0)
        {
            buttonDeployPlayer.interactable = true;
            buttonDeployPlayer.GetComponentInChildren<PanelTeachTouch>().delay = 0.5f;
            panelChangePlayers.GetComponentInChildren<PanelTeachSwipe>().delay = 999999f;
            int playerIndex = GetSelectedPlayer();
            if (playerIndex >= 0)
            {
                // A deployed item is assigned to the selected player here as well, so the player
                // node and the shop stay consistent; the button is then disabled.
                if (itemCharacter.deployed)
                {
                    selectedTeam.teamDefinition.players[playerIndex].characterDefinition = (CharacterDefinition)itemCharacter.storeItem.itemDefinition;

                    PlayerDefinition playerDefinition = selectedTeam.teamDefinition.players[playerIndex];
                    playerDefinition.characterDefinition.itemID = itemCharacter.storeItem.itemDefinition.itemID;
                    playerDefinition.characterDefinition.itemName = itemCharacter.storeItem.itemDefinition.itemName;
                    playerDefinition.characterDefinition.itemInfo = itemCharacter.storeItem.itemDefinition.itemInfo;

                    playerDefinition.characterDefinition = (CharacterDefinition)itemCharacter.storeItem.itemDefinition;
                    Debug.Log("lordetec--设置队伍编辑--OnChangePlayerClicked：" + itemCharacter.storeItem.itemDefinition.itemID + "玩家ID:" + playerDefinition.characterDefinition.itemID);

                    buttonDeployPlayer.interactable = false; // character is already deployed
                }
			}
        }
        else
        {
            buttonDeployPlayer.interactable = false;
        }

		if (!buttonDeployPlayer.interactable)
		{
            panelChangePlayers.GetComponentInChildren<PanelTeachSwipe>().delay = 0.5f;
		}
        
        // With the purchase button hidden, the links from the scroll view to the item's button
        // area are cleared. Otherwise they are chained, with right going to deploy when usable and
        // to playerNode1 when not.
        if (!itemCharacter.buttonPurchase.gameObject.activeSelf)
        {
            panelChangePlayers.shopPanel.snapScrollView.GetComponent<GameEngineFocusable>().SetNavigationDown(null);
            panelChangePlayers.shopPanel.snapScrollView.GetComponent<GameEngineFocusable>().SetNavigationConfirm(null);
            itemCharacter.buttonArea.GetComponent<GameEngineFocusable>().SetNavigationUp(null);
            itemCharacter.buttonArea.GetComponent<GameEngineFocusable>().SetNavigationRight(null);
        }
        else
        {
            panelChangePlayers.shopPanel.snapScrollView.GetComponent<GameEngineFocusable>().SetNavigationDown(itemCharacter.buttonArea.GetComponent<Selectable>());
            panelChangePlayers.shopPanel.snapScrollView.GetComponent<GameEngineFocusable>().SetNavigationConfirm(itemCharacter.buttonArea.GetComponent<Selectable>());

            itemCharacter.buttonArea.GetComponent<GameEngineFocusable>().SetNavigationUp(panelChangePlayers.shopPanel.snapScrollView.GetComponent<Selectable>());

            if (buttonDeployPlayer.interactable)
            {
                itemCharacter.buttonArea.GetComponent<GameEngineFocusable>().SetNavigationRight(buttonDeployPlayer.GetComponent<Selectable>());
            }
            else
            {
                itemCharacter.buttonArea.GetComponent<GameEngineFocusable>().SetNavigationRight(playerNode1.GetComponent<Selectable>());
            }
        }
    }


    /// <summary>
    /// Added in Awake, so swiping the character shop refreshes the deploy state for the new page.
    /// </summary>
    public void OnCharacterPageChanged(int page, Transform node)
    {
        UpdateChangePlayerSelectedCharacterStat(node);
    }

    public void OnEnterEditModeClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = selectedTeam.buttonLogo.gameObject;
    }

    /// <summary>
    /// Returns the child index of the node whose division matches the stored selection of that
    /// view, compared by reference. It returns -1 for any other scroll view or when nothing
    /// matches.
    /// </summary>
    public int GameEngineSnapScrollViewGetSelectedIndex(GameEngineSnapScrollView snapScrollView)
    {
        if (snapScrollView == panelEditTeams.panelLeagueSelect.scrollView)
        {
            int i = 0;

            foreach (Transform t in panelEditTeams.panelLeagueSelect.scrollView.content)
            {
                if (t.GetComponent<PanelTeamLeagueSelectLeagueNode>().divisionDefinition == selectedLeagueEditTeam.divisionDefinition)
                {
                    return i;
                }

                i++;
            }
        }
        else if (snapScrollView == panelEditLeagues.panelLeagueSelect.scrollView)
        {
            int i = 0;

            foreach (Transform t in panelEditLeagues.panelLeagueSelect.scrollView.content)
            {
                if (t.GetComponent<PanelTeamLeagueSelectLeagueNode>().divisionDefinition == selectedLeagueEditLeague.divisionDefinition)
                {
                    return i;
                }

                i++;
            }
        }

        return -1;
    }

    /// <summary>
    /// Starts the selected item's purchase flow; after a purchase, the callback refreshes the
    /// deploy state. With no item selected, nothing happens.
    /// </summary>
    public void OnChangePlayerNodeClicked()
    {
        Transform t = panelChangePlayers.shopPanel.snapScrollView.selectedTransform;

        if (t == null)
        {
            return;
        }

        t.GetComponent<ShopItemCharacter>().OnPurchaseClicked(delegate
        {
            Debug.Log("lordetec--购买人物成功");
            UpdateChangePlayerSelectedCharacterStat(null);
        });
    }

    /// <summary>
    /// Writes the same three keys as Select for the given division and team, without searching and
    /// without calling Save.
    /// </summary>
    public void SelectDivisionAndTeam(DivisionDefinition divisionDefinition, TeamDefinition teamDefinition)
    {
        GameEngineSingleton<GameEngineStorage>.Instance.plist.setString("TeamEditorTeam_Division", divisionDefinition.seasonID);
        GameEngineSingleton<GameEngineStorage>.Instance.plist.setString("TeamEditorLeague_Division", divisionDefinition.seasonID);
        GameEngineSingleton<GameEngineStorage>.Instance.plist.setString("TeamEditorTeam_Division" + divisionDefinition.seasonID + "_Team", teamDefinition.uniqueID);
    }

    /// <summary>
    /// Opens an external page with customization information in the system browser.
    /// </summary>
    public void OnCustomizeInfoClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        Application.OpenURL("http://www.gamestudio.example/ss18customize");
    }
}
