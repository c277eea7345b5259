/*
 * Runs the online match screen in stages: pick a bet, connect, search for an opponent, pay the
 * fee, then load the stadium level. OnNextClicked checks the wallet and calls FindPlayer, which
 * registers this menu as a NetworkManager listener and connects; OnNetworkConnectedMaster then
 * creates a MatchMaker that Update ticks each frame until OnNetworkPlayerJoined sees both players.
 * PrepareStartGame re-checks the room, then starts the fee payment and the account's StartMatch
 * call side by side. StartGame is called by both callbacks and only goes ahead once matchReady is
 * set and paymentInProgress is cleared, so whichever finishes last loads the level.
 */
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;
using Rewired;

public class MenuOnlineMatch : Menu
{
	public Dialog prefabDialog;
	public Button buttonPrev;
	public Text labelSmallHeader;
	public PanelInfo panelInfo;
	public PanelPlayerNode playerNode;
	public PanelPlayerNode playerNodeOpponent;
	public RectTransform panelPlayers;
    public AudioSource audioSourceSearching;
	public AudioClip audioClipOpponentFound;
	public Text labelXP;
    /// <summary>
    /// Non-null only while an opponent search is running, and Update ticks it each frame while set.
    /// OnNetworkConnectedMaster checks it: when it is null a fresh search begins; when it is set
    /// the existing search continues after a reconnect.
    /// </summary>
    public MatchMaker matchMaker;
    public PanelBet panelBet;
    public RectTransform panelVS;
    public Button buttonNext;
    public Button buttonHelp;
    public MenuOutOfCoinsPopup menuOutOfCoinsPopup;
    public PanelPriceInfo panelPriceInfo;
    public RectTransform panelTopPriceInfo;

    /// <summary>
    /// Set just before the fee payment starts and cleared by OnPayFeeFinished; while true,
    /// StartGame does nothing.
    /// </summary>
    bool paymentInProgress = false;
    /// <summary>
    /// Set by the StartMatch success callback and cleared when StartGame goes ahead, so the level
    /// loads only once.
    /// </summary>
    bool matchReady = false;

    public override void OnMenuOpening()
    {
        base.OnMenuOpening();

        ShowBet();
    }

    /// <summary>
    /// Returns the screen to the bet step; used on opening and when backing out of a search.
    /// </summary>
    public void ShowBet()
    {
        panelPlayers.gameObject.SetActive(true);

        playerNode.gameObject.SetActive(true);
        playerNodeOpponent.gameObject.SetActive(false);

        panelBet.gameObject.SetActive(true);
        panelVS.gameObject.SetActive(false);
        panelInfo.Hide();

        panelTopPriceInfo.gameObject.SetActive(false);

        // Clearing the search stops Update from ticking it, so the next master connection starts a
        // new search.
        matchMaker = null;

        labelSmallHeader.text = "选择对战";

        RankInfo rank = GameEngineSingleton<GameProfile>.Instance.rankDefinition.GetRankInfo(GameEngineSingleton<PlayerAccount>.Instance.userProfile.xp);

        playerNode.SetTeam( GameEngineSingleton<GameProfile>.Instance.selectedTeam1, null );
        playerNode.SetPlayer( GameEngineSingleton<PlayerAccount>.Instance.userProfile.userDisplayName, rank.rank, GameEngineSingleton<PlayerAccount>.Instance.userProfile.userProfilePicture, GameEngineSingleton<PlayerAccount>.Instance.userProfile.userCountryCode );

        panelBet.SetDefaultBet();
        buttonNext.gameObject.SetActive(true);
        buttonHelp.gameObject.SetActive(true);
        buttonPrev.interactable = true;
        audioSourceSearching.Stop();
        menuHeader.FadeInPanel(1f);

        // The bet field is read-only unless title data allows editing.
        panelBet.inputBet.readOnly = !GameEngineSingleton<PlayerAccount>.Instance.titleData.OnlineBattles.AllowEditBet;

        // Stops the once-a-second player count refresh that FindPlayer starts.
        CancelInvoke("UpdatePlayers");
    }

    public override void OnMenuOpen()
    {
        base.OnMenuOpen();
    }

    public void FindPlayer()
    {
        // The chosen bet goes onto the shared profile as well as onto the local player node.
        GameEngineSingleton<GameProfile>.Instance.selectedBet = panelBet.bet;
        playerNode.SetBet( panelBet.bet );

        panelBet.gameObject.SetActive(false);
        buttonNext.gameObject.SetActive(false);
        buttonHelp.gameObject.SetActive(false);
        menuHeader.FadeOutPanel(0.3f);

        // Called once right away so the header is filled before the first repeat, which comes one
        // second later.
        UpdatePlayers();

        // Shows the reward as "+N" followed by "XP", where N is GetXP for the selected mode and
        // home team; a result of 50 displays "+50XP".
        labelXP.text = "+" + GameEngineSingleton<GameProfile>.Instance.GetXP(GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition, null, null, GameEngineSingleton<GameProfile>.Instance.selectedTeam1, null, 0).ToString() + "XP";

        // The listener is registered before connecting so the connect callbacks reach this menu.
        GameEngineSingleton<NetworkManager>.Instance.AddListener( this );
        ConnectToServer();

        InvokeRepeating("UpdatePlayers", 1f, 1f);

        panelVS.gameObject.SetActive(true);
    }

    public override void OnMenuClosed()
    {
        base.OnMenuClosed();
        CancelInvoke("UpdatePlayers");
    }

	public override void OnMenuOpened()
	{
		base.OnMenuOpened();
	}

    public void UpdatePlayers()
    {
        // Only when title data enables it does the header show the live player count from
        // PhotonNetwork.
        if(GameEngineSingleton<PlayerAccount>.Instance.titleData.Network.ShowPlayerCount)
        {
            labelSmallHeader.text = "找到对手 (" + PhotonNetwork.countOfPlayers.ToString() + " 玩家在线)";
        }
    }

    public void ConnectToServer()
    {
        panelInfo.Show("连接...");

        // Disconnecting first means every attempt, including retries from the failure dialog,
        // starts a new session.
        GameEngineSingleton<NetworkManager>.Instance.Disconnect();
        GameEngineSingleton<NetworkManager>.Instance.Connect();
    }

	public override void OnMenuClose()
	{
		base.OnMenuClose();
	}

	public override void OnMenuClosing()
	{
		base.OnMenuClosing();

        // Closing drops both the connection and the listener, so network callbacks stop arriving
        // here.
        GameEngineSingleton<NetworkManager>.Instance.Disconnect();
        GameEngineSingleton<NetworkManager>.Instance.RemoveListener( this );
	}

    /// <summary>
    /// A hidden bet panel means the search step is showing, so Back cancels the search and returns
    /// to the bet step. Otherwise Back leaves the menu.
    /// </summary>
    public void OnPrevClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);

        if (panelBet.gameObject.activeSelf == false)
        {
            GameEngineSingleton<NetworkManager>.Instance.Disconnect();
            GameEngineSingleton<NetworkManager>.Instance.RemoveListener( this );

            ShowBet();
        }
        else
        {
            menuManager.BackMenu();
        }
    }

    public void OnHomeClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);

        menuManager.ShowMenu(menuManager.menuGameMode);
    }

    /// <summary>
    /// Reached from OnNetworkConnectedMaster when no search exists; it shows the searching state
    /// and runs the first matchmaking step.
    /// </summary>
    public void OnConnectedToServer()
    {
        panelInfo.Hide();
        playerNodeOpponent.gameObject.SetActive(true);
        playerNodeOpponent.SetLookingForOpponent();
        audioSourceSearching.Play();

        matchMaker = new MatchMaker();
        matchMaker.Iterate();
    }

    public override void OnLeftRoom()
    {

    }

    /// <summary>
    /// Only a "no random match found" error during an active search triggers the next matchmaking
    /// step; other codes are ignored.
    /// </summary>
    public override void OnNetworkRoomJoinRandomFailed(int errorCode)
    {
        if ((errorCode == ErrorCode.NoRandomMatchFound) && (matchMaker != null))
        {
            matchMaker.Iterate();
        }
    }

    /// <summary>
    /// Runs on every join but acts only once both the local player and the opponent are known.
    /// </summary>
    public override void OnNetworkPlayerJoined(NetworkPlayer player)
    {
        if ((GameEngineSingleton<NetworkManager>.Instance.localPlayer != null) && (GameEngineSingleton<NetworkManager>.Instance.opponentPlayer != null))
        {
            // Ends the search, so Update and later join failures no longer advance it.
            matchMaker = null;

            audioSourceSearching.Stop();
            GameEngineSingleton<GameEngineAudio>.Instance.PlayOneShot(audioClipOpponentFound, false, 1f);

            playerNodeOpponent.SetTeam( GameEngineSingleton<GameProfile>.Instance.selectedTeam2, null );
            playerNodeOpponent.SetPlayer( player.name, player.rank, player.spriteProfilePicture, player.location );
            playerNodeOpponent.SetBet( player.bet );
            
            
            // Picks the opponent's kit from the home team's kit. The opponent gets dress 2 when
            // the home team wears dress 0 with yellowUsedForHome, dress 1 with yellowUsedForAway,
            // or dress 5; otherwise it gets dress 5. For example, home dress 1 with
            // yellowUsedForAway false leads to dress 5.
            if ((GameEngineSingleton<GameProfile>.Instance.selectedTeam1.selectedMaterialTeam1 == GameEngineSingleton<GameProfile>.Instance.selectedTeam1.materialDresses[0]) && 
                GameEngineSingleton<GameProfile>.Instance.selectedTeam1.yellowUsedForHome == true)
            {
                GameEngineSingleton<GameProfile>.Instance.selectedTeam2.selectedMaterialTeam2 = GameEngineSingleton<GameProfile>.Instance.selectedTeam2.materialDresses[2];
            }
            else if ((GameEngineSingleton<GameProfile>.Instance.selectedTeam1.selectedMaterialTeam1 == GameEngineSingleton<GameProfile>.Instance.selectedTeam1.materialDresses[1]) && 
                     GameEngineSingleton<GameProfile>.Instance.selectedTeam1.yellowUsedForAway == true)
            {
                GameEngineSingleton<GameProfile>.Instance.selectedTeam2.selectedMaterialTeam2 = GameEngineSingleton<GameProfile>.Instance.selectedTeam2.materialDresses[2];
            }
            else if (GameEngineSingleton<GameProfile>.Instance.selectedTeam1.selectedMaterialTeam1 == GameEngineSingleton<GameProfile>.Instance.selectedTeam1.materialDresses[5])
            {
                GameEngineSingleton<GameProfile>.Instance.selectedTeam2.selectedMaterialTeam2 = GameEngineSingleton<GameProfile>.Instance.selectedTeam2.materialDresses[2];
            }
            else
            {
                GameEngineSingleton<GameProfile>.Instance.selectedTeam2.selectedMaterialTeam2 = GameEngineSingleton<GameProfile>.Instance.selectedTeam2.materialDresses[5];
            }

            // Back is disabled during the start sequence; PrepareStartGame enables it again if the
            // room check fails.
            buttonPrev.interactable = false;
            GameEngineSingleton<GameProfile>.Instance.matchResults.SetRemotePlayer(player);

            // The room is checked again after a one-second delay, not straight away.
            Invoke("PrepareStartGame", 1f);
        }
    }
    public void PrepareStartGame()
    { 

        // If the room no longer holds exactly two known players, the start is dropped. The network
        // disconnects and reconnects after three seconds, and the cleared search makes the next
        // master connection start a new search.
        if ((GameEngineSingleton<NetworkManager>.Instance.CountPlayers() != 2) || 
            (GameEngineSingleton<NetworkManager>.Instance.localPlayer == null) || 
            (GameEngineSingleton<NetworkManager>.Instance.opponentPlayer == null))
        {
            GameEngineSingleton<NetworkManager>.Instance.Disconnect();
            GameEngineSingleton<NetworkManager>.Instance.Invoke("Connect", 3f);
            buttonPrev.interactable = true;

            matchMaker = null;
        }
        else
        {
            // The flag must be set before Pay so that a fast StartMatch success cannot load the
            // level during the payment. The payment and StartMatch then run at the same time.
            paymentInProgress = true;
            panelPriceInfo.Pay(panelBet.bet, menuHeader, OnPayFeeFinished, true, true, 2f, 1f);
            StartMatch();
        }
    }

    /// <summary>
    /// If the match is not yet confirmed, a spinner is shown and StartGame returns early; the
    /// StartMatch success callback calls it again later.
    /// </summary>
    public void OnPayFeeFinished()
    {
        paymentInProgress = false;

        if(IsOpen == true)
        {
            if (matchReady == false)
            {
                ShowSpinner("PREPARING...", -1f);
            }

            StartGame();
        }
    }

    /// <summary>
    /// Asks the player account to start a match for the bet. On success it marks the match ready
    /// and tries StartGame. On the required-coins callback it backs out to the previous menu. On a
    /// cloud-script error it clears the post-game return menu and goes to the main menu.
    /// </summary>
    public void StartMatch()
    {

        GameEngineSingleton<PlayerAccount>.Instance.StartMatch(panelBet.bet, 
            ()=>
        {
            matchReady = true;
            StartGame();
        } ,
        (int requiredCoins)=>
        {
            HideSpinner();
            menuHeader.FadeInPanel(1f);
            buttonPrev.gameObject.SetActive(true);
            menuManager.BackMenu();
        } ,null,
        (GameEnginePlayerAccountErrorExecuteCloudScript error)=>
        {
            HideSpinner();
            menuHeader.FadeInPanel(1f);
            buttonPrev.gameObject.SetActive(true);
            GameEngineSingleton<GameProfile>.Instance.returnToMenuAfterGame = null;
            menuManager.ShowMenu(menuManager.menuMain);
        });
    }

    /// <summary>
    /// Both completion paths call this. It goes ahead only when the match is confirmed, the payment
    /// is done and the menu is still open. While the coin animation is still active, it checks
    /// again every 0.2 s.
    /// </summary>
    public void StartGame()
    {
        if ((matchReady == true) && (paymentInProgress == false) && (IsOpen == true))
        { 
            if (panelPriceInfo.coinMover.IsActive() == true)
            {
                Invoke("StartGame", 0.2f);
            }
            else
            {
                // Cleared first so a later call cannot start a second level load.
                matchReady = false;
        
                ShowSpinner("LOADING...", -1f);

                // After the game, the menu manager returns to the match result menu.
                GameEngineSingleton<GameProfile>.Instance.returnToMenuAfterGame = "MenuMatchResult";

                GameEngineSingleton<GameProfile>.Instance.gameSettingDifficultyLevel = 1;
                GameEngineSingleton<GameProfile>.Instance.gameSettingMatchTime = 0;
                GameEngineSingleton<GameProfile>.Instance.selectedNumberOfPlayers = 1;

                // The network queue is paused and this listener removed before loading, so no more
                // room callbacks reach this menu. The background timeout comes from title data.
                GameEngineSingleton<NetworkManager>.Instance.PauseMessageQueue();
                GameEngineSingleton<NetworkManager>.Instance.RemoveListener( this );
                GameEngineSingleton<NetworkManager>.Instance.SetBackgroundTimeOut(GameEngineSingleton<PlayerAccount>.Instance.titleData.Network.PhotonBackgroundTimeout);
                menuManager.StartGame( this, "Level_Stadium1" , false);
            }
        }
    }

    /// <summary>
    /// Shows a retry dialog when connecting fails. The right button calls ConnectToServer again and
    /// the left button goes to the game mode menu.
    /// </summary>
    public void OnConnectionFailed(GameEnginePlayerAccountLoginResult result, DisconnectCause? cause)
    {
        panelInfo.Hide();

        Dialog dialog = Instantiate(prefabDialog.gameObject).GetComponent<Dialog>();
        dialog.labelHeader.text = "没有网络连接";
        dialog.labelButtonLeft.text = "取消";
        dialog.labelButtonRight.text = "再试一次";
        dialog.labelTitle.text = "你的网络连接比平时慢或者不工作。";

        if (cause != null)
        {
            // When a disconnect cause is known, it is added in red rich text under the message.
            dialog.labelTitle.text += "\n<color=red>" + cause.ToString() + "</color>";
        }

        dialog.labelText.text = string.Empty;

        dialog.onRightButton = delegate (Dialog dialog_) {
            ConnectToServer();
        };
        dialog.onLeftButton = delegate (Dialog dialog_) {
            menuManager.ShowMenu(menuManager.menuGameMode);
        };

        dialog.initialSelectedGameObject = dialog.panelButtonRight;
        dialog.onCloseIsRight = true;
        menuManager.PushMenu(dialog);
    }

    public override void OnNetworkConnectFailed(DisconnectCause cuase)
    {
        base.OnNetworkConnectFailed(cuase);

        OnConnectionFailed(null, cuase);
    }

    public override void OnNetworkLobbyJoined(string name)
    {

    }

    /// <summary>
    /// Acts only for a logged-in user. After Reset, it starts a new search if none exists, or
    /// continues the existing search after a reconnect.
    /// </summary>
    public override void OnNetworkConnectedMaster()
    {
        base.OnNetworkConnectedMaster();

        if (GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn() == true)
        { 
            GameEngineSingleton<NetworkManager>.Instance.Reset();

            if (matchMaker == null)
            {
                OnConnectedToServer();
            }
            else
            {
                matchMaker.Iterate();
            }
        }
    }

    public override void OnNetworkDisconnected()
    {
        base.OnNetworkDisconnected();
    }

    /// <summary>
    /// While a search is running, the matchmaker is advanced once per frame.
    /// </summary>
    public override void Update()
    {
        base.Update();

        if (matchMaker != null)
        {
            matchMaker.Update();
        }

    }

    /// <summary>
    /// Compares the bet with the "CN" wallet balance. If the bet is higher, the out-of-coins popup
    /// shows the shortfall; for example, a bet of 500 against 320 gives 180. Its action opens the
    /// items menu on that currency. Otherwise the search starts and the top price panel shows the
    /// bet.
    /// </summary>
    public void OnNextClicked()
    {
        if (panelBet.bet > GameEngineStoreItem.GetWalletBalance("CN"))
        {
            menuManager.PushMenu(menuOutOfCoinsPopup);

            menuOutOfCoinsPopup.Show("CN", panelBet.bet - GameEngineStoreItem.GetWalletBalance("CN"), delegate 
                {
                    menuManager.ShowMenu(menuManager.menuItems);
                    menuManager.menuItems.ShowCurrency("CN", "INSUFFICIENT COINS");
                    });
        }
        else
        {
            FindPlayer();

            panelTopPriceInfo.gameObject.SetActive(true);
            panelPriceInfo.SetPrice(panelBet.bet);
        }
    }

    /// <summary>
    /// Builds an info dialog with a single right button that opens focused.
    /// </summary>
    public void OnHelpClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);


        Dialog dialog = Instantiate(prefabDialog.gameObject).GetComponent<Dialog>();
        dialog.labelHeader.text = "在线战斗模式";
        dialog.labelButtonRight.text = "获得";
        dialog.labelTitle.text = "\n\n与其他玩家在线对战。和你的团队一起玩进攻部分，让电脑做你的防守，并观察对手的进攻。进球最多的玩家将赢得比赛并获得两倍的投币。\n\n";
        dialog.labelText.text = string.Empty;

        dialog.initialSelectedGameObject = dialog.panelButtonRight;
        dialog.onCloseIsRight = true;
        menuManager.PushMenu(dialog);
    }
}
