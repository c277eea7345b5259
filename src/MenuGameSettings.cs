/*
 * Pre-match settings menu showing the two selected teams with their logos, names and dress
 * previews, plus game options, price or fee and prize, and XP. OnMenuOpening lays out the panels
 * and locks difficulty or match length from the selected division or event. OnMenuOpen loads the
 * saved options for the mode and applies those locks again. OnMenuOpened checks the login and
 * subscribes to the re-login event, which OnMenuClose removes. Next, Back and Home all save the
 * options for the current mode, and Next also writes the chosen dresses back to the teams or may
 * divert to the energy shop.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuGameSettings : Menu
{
    public Menu menuPrepareMatch;
    public MenuTeamEditor menuTeamEditor;
    public Image imageTeamLogoLeft;
    public Image imageTeamLogoRight;
    public Text labelTeamNameLeft;
    public Text labelTeamNameRight;
    public Button buttonNext;
    public Button buttonPrev;
    public Button buttonEdit;
    public Button buttonTeamManager;
    public GameObject teamDressPreviewLeft;
    public GameObject teamDressPreviewRight;
    public GameEngineAnimatedCharacter animatedCharacterLeft;
    public GameEngineAnimatedCharacter animatedCharacterRight;
    public ChangeDress changeDressLeft;
    public ChangeDress changeDressRight;
    public PanelPriceInfo panelPriceInfo;
    public PanelFeePrizeInfo panelFeePrizeInfo;
    public PanelOptions panelOptions;
    public Text labelSmallHeader;
    public Text labelXP;


    /// <summary>
    /// Used on open and from the re-login event to decide whether to send the player back to the
    /// main menu.
    /// </summary>
    private bool SanityCheck()
    {
        if (GameEngineSingleton<PlayerAccount>.Instance.IsReLoginRequired())
        {
            return false;
        }
        return true;
    }

    public override void OnMenuOpening()
    {
        base.OnMenuOpening();
        // The small header appears only for training with at most one player.
        if (GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition.gameMode == GameMode.Training &&
           GameEngineSingleton<GameProfile>.Instance.selectedNumberOfPlayers <= 1)
        {
            labelSmallHeader.gameObject.SetActive(true);
            labelSmallHeader.text = GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn() ? "" : "";
        }
        else
        {
            labelSmallHeader.gameObject.SetActive(false);
        }

        // The team manager button, the edit button and the XP label are all hidden here, whatever
        // the login state.
        if (!GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn())
        {
            buttonTeamManager.gameObject.SetActive(false);
        }
        else
        {
            buttonTeamManager.gameObject.SetActive(false);
        }
        buttonEdit.gameObject.SetActive(false);
        labelXP.gameObject.SetActive(false);

        panelOptions.onOptionsChanged = UpdateOptions;
        panelOptions.onReloadEnergy = ReloadEnergy;

        // A division takes precedence over an event: with both set, only the season difficulty is
        // locked and the minutes lock is left as it was.
        if (GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition != null)
        {
            panelOptions.LockDifficulty(GameEngineSingleton<SeasonManager>.Instance.getSeasonDifficulty(GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition));
        }
        else if (GameEngineSingleton<GameProfile>.Instance.selectedEventConfiguration != null)
        {
            panelOptions.LockDifficulty(GameEngineSingleton<GameProfile>.Instance.selectedEventConfiguration.Difficulty);
            panelOptions.LockMinutes(GameEngineSingleton<GameProfile>.Instance.selectedEventConfiguration.Minutes);
        }
        else
        {
            panelOptions.UnlockDifficulty();
            panelOptions.UnlockMinutes();
        }

        // The previews are shown here and hidden again in OnMenuClosed.
        teamDressPreviewLeft.gameObject.SetActive(true);
        teamDressPreviewRight.gameObject.SetActive(true);

        GameEngineSingleton<GameProfile>.Instance.selectedTeam1.SetTeamLogo(imageTeamLogoLeft.GetComponent<GameEngineSpriteResource>());
        GameEngineSingleton<GameProfile>.Instance.selectedTeam2.SetTeamLogo(imageTeamLogoRight.GetComponent<GameEngineSpriteResource>());
        labelTeamNameLeft.text = GameEngineSingleton<GameProfile>.Instance.selectedTeam1.nameTeam;
        labelTeamNameRight.text = GameEngineSingleton<GameProfile>.Instance.selectedTeam2.nameTeam;
        changeDressLeft.teamDefinition = GameEngineSingleton<GameProfile>.Instance.selectedTeam1;
        changeDressRight.teamDefinition = GameEngineSingleton<GameProfile>.Instance.selectedTeam2;

        // A team without a stored dress falls back to its first material, so materialDresses must
        // hold at least one entry.
        if (GameEngineSingleton<GameProfile>.Instance.selectedTeam1.selectedMaterialTeam1 == null)
        {
            changeDressLeft.SetSelectedDress(GameEngineSingleton<GameProfile>.Instance.selectedTeam1.materialDresses[0]);
        }
        else
        {
            changeDressLeft.SetSelectedDress(GameEngineSingleton<GameProfile>.Instance.selectedTeam1.selectedMaterialTeam1);
        }

        if (GameEngineSingleton<GameProfile>.Instance.selectedTeam2.selectedMaterialTeam2 == null)
        {
            changeDressRight.SetSelectedDress(GameEngineSingleton<GameProfile>.Instance.selectedTeam2.materialDresses[0]);
        }
        else
        {
            changeDressRight.SetSelectedDress(GameEngineSingleton<GameProfile>.Instance.selectedTeam2.selectedMaterialTeam2);
        }

        // Full opacity is restored because OnNextClicked fades both price labels to zero when an
        // event is selected.
        panelFeePrizeInfo.panelFeeInfo.labelPrice.GetComponent<CanvasGroup>().alpha = 1f;
        panelFeePrizeInfo.panelPrizeInfo.labelPrice.GetComponent<CanvasGroup>().alpha = 1f;
    }

    public override void OnMenuClose()
    {
        base.OnMenuClose();
        GameEnginePlayerAccount<PlayerAccount>.onReLoginRequired -= OnReLoginRequired;
    }


    public override void OnMenuClosed()
    {
        base.OnMenuClosed();
        teamDressPreviewLeft.gameObject.SetActive(false);
        teamDressPreviewRight.gameObject.SetActive(false);
    }

    public override void OnMenuOpen()
    {
        base.OnMenuOpen();
        // Results of the previous match are cleared before the options load.
        GameEngineSingleton<GameProfile>.Instance.matchResults.Reset();
        GameEngineSingleton<GameProfile>.Instance.LoadGameOptionsForGameMode(GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition);
        // Applied after LoadGameOptionsForGameMode, so a division or event difficulty, and an
        // event's match time, replace the saved values.
        if (GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition != null)
        {
            GameEngineSingleton<GameProfile>.Instance.gameSettingDifficultyLevel = GameEngineSingleton<SeasonManager>.Instance.getSeasonDifficulty(GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition);
        }
        else if (GameEngineSingleton<GameProfile>.Instance.selectedEventConfiguration != null)
        {
            GameEngineSingleton<GameProfile>.Instance.gameSettingDifficultyLevel = GameEngineSingleton<GameProfile>.Instance.selectedEventConfiguration.Difficulty;
            GameEngineSingleton<GameProfile>.Instance.gameSettingMatchTime = GameEngineSingleton<GameProfile>.Instance.selectedEventConfiguration.Minutes;
        }
        panelOptions.UpdateOptions();
        panelOptions.UpdateEnergy();
        // Copies whatever dress each ChangeDress currently holds onto the preview character
        // meshes.
        animatedCharacterLeft.meshRenderer.material = changeDressLeft.selectedDress;
        animatedCharacterRight.meshRenderer.material = changeDressRight.selectedDress;
    }

    public override void OnMenuOpened()
    {
        base.OnMenuOpened();
        // The re-login event handler is attached in either case and removed in OnMenuClose.
        if (!SanityCheck())
        {
            GameEngineSingleton<PlayerAccount>.Instance.Relogin(menuManager, menuManager.menuMain);
        }
        GameEnginePlayerAccount<PlayerAccount>.onReLoginRequired += OnReLoginRequired;
    }

    /// <summary>
    /// Invoked as the options panel's change callback. With an event selected, the fee and prize
    /// panels show the event's values. Otherwise the price panel is filled from the mode, division,
    /// teams and difficulty and left hidden.
    /// </summary>
    public void UpdateOptions()
    {
        if (GameEngineSingleton<GameProfile>.Instance.selectedEventConfiguration != null)
        {
            panelPriceInfo.gameObject.SetActive(false);
            panelFeePrizeInfo.gameObject.SetActive(true);
            Debug.Log("lordetec--游戏设置界面1");
            panelFeePrizeInfo.panelFeeInfo.SetPrice(GameEngineSingleton<GameProfile>.Instance.selectedEventConfiguration.Fee);
            panelFeePrizeInfo.panelPrizeInfo.SetPrice(GameEngineSingleton<GameProfile>.Instance.selectedEventConfiguration.Prize);
        }
        else
        {
            Debug.Log("lordetec--游戏设置界面2");
            panelPriceInfo.gameObject.SetActive(true);
            panelFeePrizeInfo.gameObject.SetActive(false);
            panelPriceInfo.SetPrice(GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition, GameEngineSingleton<GameProfile>.Instance.selectedEventConfiguration, GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition, GameEngineSingleton<GameProfile>.Instance.selectedTeam1, GameEngineSingleton<GameProfile>.Instance.selectedTeam2, GameEngineSingleton<GameProfile>.Instance.gameSettingDifficultyLevel);
            panelPriceInfo.gameObject.SetActive(false);
        }
        // The label reads a plus sign, then the value, then XP, so a GetXP result of 150 shows
        // +150XP.
        labelXP.text = "+" + GameEngineSingleton<GameProfile>.Instance.GetXP(GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition, GameEngineSingleton<GameProfile>.Instance.selectedEventConfiguration, GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition, GameEngineSingleton<GameProfile>.Instance.selectedTeam1, GameEngineSingleton<GameProfile>.Instance.selectedTeam2, GameEngineSingleton<GameProfile>.Instance.gameSettingDifficultyLevel) + "XP";
    }

    public void OnNextClicked()
    {
        Debug.Log("lordetec--点击下一关开始");
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
        // Starting is refused, and the energy shop opened instead, only when isMyGame is off, the
        // energy system is in use, the options panel has no maxExpireItem and energy is zero or
        // less. For example, energy 0 with none of the other exemptions diverts to ReloadEnergy.
        if (!MyAdvertisementManager.isMyGame && GameEngineSingleton<PlayerAccount>.Instance.UseEnergySystem() && panelOptions.maxExpireItem == null && GameEngineSingleton<PlayerAccount>.Instance.userProfile.energy <= 0)
        {
            Debug.Log("lordetec--点击下一关开始失败");
            ReloadEnergy();
            return;
        }
        Debug.Log("lordetec--点击下一关开始成功");
        // The options are saved for the mode and the dress choices are written back to the teams,
        // so the next OnMenuOpening restores them.
        GameEngineSingleton<GameProfile>.Instance.SaveGameOptionsForGameMode(GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition);
        GameEngineSingleton<GameProfile>.Instance.selectedTeam1.selectedMaterialTeam1 = changeDressLeft.selectedDress;
        GameEngineSingleton<GameProfile>.Instance.selectedTeam2.selectedMaterialTeam2 = changeDressRight.selectedDress;

        if (GameEngineSingleton<GameProfile>.Instance.selectedEventConfiguration != null)
        {
            // Fades both event price labels to zero over 0.2 seconds while the next menu opens.
            iTween.CanvasTo(panelFeePrizeInfo.panelFeeInfo.labelPrice.gameObject, 0f, 0.2f);
            iTween.CanvasTo(panelFeePrizeInfo.panelPrizeInfo.labelPrice.gameObject, 0f, 0.2f);
        }
        menuManager.ShowMenu(menuPrepareMatch);
    }

    public void OnBackClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
        // Back returns to the previous menu after saving, whereas Home goes to the game-mode menu.
        GameEngineSingleton<GameProfile>.Instance.SaveGameOptionsForGameMode(GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition);
        menuManager.BackMenu();
    }

    public void OnHomeClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
        GameEngineSingleton<GameProfile>.Instance.SaveGameOptionsForGameMode(GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition);
        menuManager.ShowMenu(menuManager.menuGameMode);
    }

    public void OnEditClicked()
    {
        //获取同行证书
        Debug.Log("lordetec--点击编辑获取同行证书");
        if (MyAdvertisementManager.isMyGame)
        {
            return;
        }
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
        // The team is selected before the editor opens, and the tab is switched after ShowMenu.
        menuTeamEditor.Select(GameEngineSingleton<GameProfile>.Instance.selectedTeam1);
        menuManager.ShowMenu(menuTeamEditor);
        menuTeamEditor.ShowTab(MenuTeamEditor.Tab.ChangePlayers);
    }

    public void OnReLoginRequired()
    {
        // Acts only while this menu is open and current and a re-login is actually required.
        if (IsOpen && menuManager.CurrentMenu == this && !SanityCheck())
        {
            menuManager.ShowMenu(menuManager.menuMain, true);
        }
    }

    public void ReloadEnergy()
    {
        // Opens the item menu limited to the Energy category. Used both when starting fails for
        // lack of energy and as the options panel's reload callback.
        GameEngineMenuManager.menuManager.ShowMenu(GameEngineMenuManager.menuManager.menuItems);
        GameEngineMenuManager.menuManager.menuItems.OnlyShowCategoryFor("Energy", string.Empty);
        GameEngineMenuManager.menuManager.menuItems.doMenuBackAfterCollect = true;
    }
}
