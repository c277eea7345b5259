/*
 * Drives the in-match heads-up display: team info, score, clock, action buttons, sprint bars,
 * penalty marks, and the pause, record and dialog menus. Awake subscribes to reward unlocks and
 * counts a played game, and Start caches the original button positions and sprint-bar scales that
 * later methods reuse. Every frame, Update redraws the score and clock only when their cached
 * values change, and re-skins the buttons from who holds the ball. The remaining public methods
 * are called from outside to open menus, show dialogs and record penalty results, mostly through
 * the shared Global menu manager.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

public class HUD : MonoBehaviour
{
	private void Awake()
	{
		this.@global = Global.@global;
		// Items keeps this subscription until UnregisterCallbacks removes it, so that method must
		// be called before this HUD goes away.
		GameEngineSingleton<Items>.Instance.onItemUnlockedByReward += this.OnRewardItemUnlocked;
		if (GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition.gameMode != GameMode.Tutorial)
		{
			// Every non-tutorial match that creates this HUD counts toward the games-played reward
			// condition.
			GameEngineSingleton<Items>.Instance.AccountForReward(RewardConditionType.GamesPlayed, null);
		}
		this.panelTurnPlay.gameObject.SetActive(false);
		this.panelTurnWait.gameObject.SetActive(false);
		this.swipeImage.gameObject.SetActive(false);
		// Stored so that PlaySwipeImage can put the image back at this spot before each swipe.
		this.swipeImageOrgPos = this.swipeImage.position;
	}

	private void Start()
	{
		GameEngineSingleton<GameEngine>.Initialize();
		this.zendatorTV.SetActive(false);
		// ShowPlayerInfo multiplies these original scales by the sprint value, so they must be
		// captured before any bar is resized.
		this.playerSprintBarOrgScaleLeft = this.playerSprintBarLeft.GetComponent<RectTransform>().localScale;
		this.playerSprintBarOrgScaleRight = this.playerSprintBarRight.GetComponent<RectTransform>().localScale;
		// button3 starts bottom-left and button1 starts bottom-right; UpdateButtons later moves
		// button1 and button3 between these two spots.
		this.buttonBottomLeftPosition = this.button3.transform.localPosition;
		this.buttonBottomRightPosition = this.button1.transform.localPosition;
		this.buttonLayout = GameEngineSingleton<GameEngineStorage>.Instance.plist.getInt("ButtonLayout", 0);
	}

	public void InitInfo()
	{
		GameEngineSingleton<GameProfile>.Instance.selectedTeam1.SetTeamLogo(this.LogoLeft.GetComponent<GameEngineSpriteResource>());
		GameEngineSingleton<GameProfile>.Instance.selectedTeam2.SetTeamLogo(this.LogoRight.GetComponent<GameEngineSpriteResource>());
		string nameShortLeft = GameEngineSingleton<GameProfile>.Instance.selectedTeam1.nameShort;
		string nameShortRight = GameEngineSingleton<GameProfile>.Instance.selectedTeam2.nameShort;
		
		// 当前是自有比赛，则不显示队伍名称
		if(MyAdvertisementManager.isMyGame)
        {
			this.labelTeamLeft.text = string.Empty;
			this.labelTeamRight.text = string.Empty;
		}
        else
        {	// 一般比赛显示队伍名称
			this.labelTeamLeft.text = nameShortLeft;
			this.labelTeamRight.text = nameShortRight;
		}

        // 当前是自有比赛，则不显示游戏等级
        if (MyAdvertisementManager.isMyGame)
        {
			this.labelMatchInfo.text = "";
		}
        else
        {
			this.labelMatchInfo.text = GameEngineSingleton<GameProfile>.Instance.GetSelectedDifficultyStringRepresentation().ToUpper();
		}

		// The first Update replaces this, because lastScoreUpdated starts at -1 and any goal total
		// differs from it, so the label ends up in the "0 - 0" form.
		this.labelScore.text = "0 : 0";
		this.labelTime.text = "0:00";
		if (Global.@global.game.isTutor)
		{
			this.labelMatchInfo.text = "训练";
		}
		if (Global.@global.game.isOnline)
		{
			// The online check runs last, so it overrides both the difficulty text and the
			// tutorial text.
			this.labelMatchInfo.text = "离线";
			this.labelTime.text = " ";
		}
	}

	public void UnregisterCallbacks()
	{
		GameEngineSingleton<Items>.Instance.onItemUnlockedByReward -= this.OnRewardItemUnlocked;
	}

	public void Update()
	{
		this.UpdateScoreDisplay();
		this.UpdateTimeDisplay();
		this.UpdateButtons();
		// While the pause menu is open, joypad input is ignored so the game does not react under
		// the menu.
		Global.@global.game.joypad.ignoreInput = this.menuPause.IsOpen;
	}

	private void UpdateScoreDisplay()
	{
		GameProfile profile = GameEngineSingleton<GameProfile>.Instance;
		// Only the total is cached, so a redraw happens when either side scores; goals are never
		// taken away here, so a changed total means a changed score.
		int totalGoals = profile.matchResults.score[1] + profile.matchResults.score[2];
		if (totalGoals != this.lastScoreUpdated)
		{
			this.labelScore.text = profile.matchResults.score[1].ToString() + " - " + profile.matchResults.score[2].ToString();
			this.lastScoreUpdated = totalGoals;
		}
	}

	private void UpdateTimeDisplay()
	{
		Game game = Global.@global.game;
		if (!game.isOnline)
		{
			this.UpdateTimeDisplay(this.labelTime, game.time);
			return;
		}
		// Both labels share the lastTimeUpdated cache, so it is reset before each call; otherwise
		// the second label would be skipped whenever its seconds matched the first, and both
		// online clocks redraw every frame.
		this.lastTimeUpdated = 99;
		this.UpdateTimeDisplay(this.labelOnlineTimeLeft, game.networkManager.localPlayer.timer);
		this.lastTimeUpdated = 99;
		this.UpdateTimeDisplay(this.labelOnlineTimeRight, game.networkManager.opponentPlayer.timer);
	}

	/// <summary>
	/// Writes digit characters into reused StringBuilder templates instead of formatting new
	/// strings, and redraws only when the seconds value differs from lastTimeUpdated.
	/// </summary>
	private void UpdateTimeDisplay(TextMeshProUGUI label, float timeToShow)
	{
		Game game = Global.@global.game;
		// For example, 7320 gives minutes = 2 and seconds = (7320 % 3600) / 60 = 2, shown as "2:02". seconds
		// is always 0..59.
		int minutes = (int)timeToShow / 3600;
		int seconds = (int)timeToShow % 3600 / 60;
		if (seconds != this.lastTimeUpdated)
		{
			bool showAddedTime = game.timeAdd > 0;
			// For example, seconds = 37 gives secondsTens = 3 and secondsOnes = 7.
			int secondsTens = (int)((float)seconds / 10f);
			int secondsOnes = seconds % 10;
			if (minutes < 10)
			{
				// 48 is the character code of '0', so adding a value from 0 to 9 gives its digit.
				this.time0[0] = (char)(48 + minutes);
				this.time0[2] = (char)(48 + secondsTens);
				this.time0[3] = (char)(48 + secondsOnes);
				// Below ten minutes the short template is used, and added time is not shown.
				label.text = this.time0.ToString();
			}
			else if (minutes < 100)
			{
				// For example, with minutes = 45, seconds = 7 and timeAdd = 2, time1v becomes
				// "45:07 +2".
				StringBuilder timeText = (!showAddedTime) ? this.time1 : this.time1v;
				int minutesTens = (int)((float)minutes / 10f);
				int minutesOnes = minutes % 10;
				timeText[0] = (char)(48 + minutesTens);
				timeText[1] = (char)(48 + minutesOnes);
				timeText[3] = (char)(48 + secondsTens);
				timeText[4] = (char)(48 + secondsOnes);
				if (showAddedTime)
				{
					// Index 7 is the digit after "+" in "00:00 +0".
					timeText[7] = (char)(48 + game.timeAdd);
				}
				label.text = timeText.ToString();
			}
			else
			{
				StringBuilder timeText = (!showAddedTime) ? this.time2 : this.time2v;
				int minutesHundreds = (int)((float)minutes / 100f);
				int minutesTens = (int)((float)minutes / 10f) % 10;
				int minutesOnes = minutes % 10;
				timeText[0] = (char)(48 + minutesHundreds);
				timeText[1] = (char)(48 + minutesTens);
				timeText[2] = (char)(48 + minutesOnes);
				timeText[4] = (char)(48 + secondsTens);
				timeText[5] = (char)(48 + secondsOnes);
				if (showAddedTime)
				{
					// Index 8 is the digit after "+" in "000:00 +0".
					timeText[8] = (char)(48 + game.timeAdd);
				}
				label.text = timeText.ToString();
			}
			this.lastTimeUpdated = seconds;
		}
	}

	/// <summary>
	/// Does nothing in demo mode. Otherwise it dims the buttons under the pause menu, places them
	/// according to buttonLayout, and picks sprites from which team holds the ball.
	/// </summary>
	private void UpdateButtons()
	{
		if (!GameEngineSingleton<GameProfile>.Instance.demo)
		{
			if (this.menuPause.IsOpen)
			{
				this.button1.color = this.transparentColor;
				this.button2.color = this.transparentColor;
				this.button3.color = this.transparentColor;
			}
			else
			{
				this.button1.color = Color.white;
				this.button2.color = Color.white;
				this.button3.color = Color.white;
			}
			Game game = Global.@global.game;
			if (!game.joypad.showButtons2and3)
			{
				// With only one button shown, button1 becomes a skip button and always sits
				// bottom-right.
				this.button1.sprite = this.buttonSkip;
				this.button1.transform.localPosition = this.buttonBottomRightPosition;
			}
			else
			{
				// Layout 0 puts button1 bottom-right and button3 bottom-left; any other value
				// swaps them.
				this.button1.transform.localPosition = ((this.buttonLayout != 0) ? this.buttonBottomLeftPosition : this.buttonBottomRightPosition);
				this.button3.transform.localPosition = ((this.buttonLayout != 0) ? this.buttonBottomRightPosition : this.buttonBottomLeftPosition);
				Stick stick = Global.@global.game.HasBall();
				// When nobody holds the ball, the sprites stay as they were on the previous frame.
				if (stick != null)
				{
					// Team1 holding the ball gets pass and shoot; otherwise the buttons show
					// defend and slide, and the tutorial mode is switched to match.
					if (stick.team == Game.Team.Team1)
					{
						game.tutorial.SetMode(true);
						this.button1.sprite = this.buttonPass;
						this.button2.sprite = this.buttonShoot;
					}
					else
					{
						game.tutorial.SetMode(false);
						this.button1.sprite = this.buttonDefend;
						this.button2.sprite = this.buttonSlide;
					}
				}
			}
		}
	}

	public void SetVisibilityForTutorial()
	{
	}

	public void OnRewardItemUnlocked(GameEngineItemDefinition rewardItem)
	{
	}

	public void ShowPauseButton(bool show)
	{
		Debug.Log("lordetec--一直显示暂停按钮");
		this.buttonPause.gameObject.SetActive(true);
	}

	public void OnPauseClicked()
	{


		Debug.Log("lordetec--HUD--OnPauseClicked点击暂停按钮");


		Game game = Global.@global.game;

		// 如果比赛没结束(endMatch=0)，那么显示“继续游戏”按钮
		this.menuPause.buttonResume.gameObject.SetActive(game.endMatch == 0);

		// 如果比赛没结束(endMatch=0)，那么显示“隐藏”按钮
		this.menuPause.buttonHide.gameObject.SetActive(game.endMatch == 0);

		// 如果比赛没结束(endMatch=0)，那么显示“切换按钮布局”按钮
		this.menuPause.buttonSwap.gameObject.SetActive(game.endMatch == 0);

		// 比赛结束或训练时显示“菜单”，否则显示“放弃”
		this.menuPause.labelBack.text = (game.endMatch != 0 || game.isTutor) ? "菜单" : "放弃";


		// 如果正在暂停或者暂停菜单已打开
		if (this.@global.isPaused || this.menuPause.IsOpen)
		{ 
			// 那么直接返回，不下面执行了，即不显示暂停菜单了
			return;
		}

		// 如果之前没有暂停的话
		GameEngineSingleton<GameEngineAudio>.Instance.Click(false);

		// 如果是单人游戏，为了游戏方便，比赛一暂停就是真正的暂停，不像网络游戏，一暂停还在远程继续比赛
		if (game.isOnline == false)
        {
			this.@global.Pause();
		}

		// 显示暂停菜单，即出现暂停的界面
		this.@global.menuManager.PushMenu(this.menuPause, null, null, null, null);
	}

	/// <summary>
	/// Reuses the pause menu as the end-of-match screen. Unlike OnPauseClicked, it does not click
	/// or pause, and once the menu is pushed it also hides the top bar offline and always hides the
	/// penalty panel.
	/// </summary>
	public void ShowStatsAfterGame()
	{


		Debug.Log("lordetec--HUD--ShowStatsAfterGame");


		Game game = Global.@global.game;

		// 如果比赛没结束(endMatch=0)，那么显示“继续游戏”按钮
		this.menuPause.buttonResume.gameObject.SetActive(game.endMatch == 0);

		// 如果比赛没结束(endMatch=0)，那么显示“隐藏”按钮
		this.menuPause.buttonHide.gameObject.SetActive(game.endMatch == 0);

		// 如果比赛没结束(endMatch=0)，那么显示“切换按钮布局”按钮
		this.menuPause.buttonSwap.gameObject.SetActive(game.endMatch == 0);

		// 比赛结束或训练时显示“菜单”，否则显示“放弃”
		this.menuPause.labelBack.text = (game.endMatch != 0 || game.isTutor) ? "菜单" : "放弃";


		if (this.@global.isPaused || this.menuPause.IsOpen)
		{
			// 那么直接返回，不下面执行了，即不显示暂停菜单了
			return;
		}

		//显示暂停菜单，即出现暂停的界面
		this.@global.menuManager.PushMenu(this.menuPause, null, null, null, null);

		// 单机游戏时隐藏顶部信息栏
		if (!game.isOnline)
		{
			this.panelTopBar.SetActive(false);
		}

		this.ShowPenaltyScore(false);


	}

	public void ShowPanelTopBar(bool show)
	{
		Debug.Log("lordetec--HUD--ShowPanelTopBar");
		this.panelTopBar.SetActive(show);
	}

	/// <summary>
	/// Toggles the record menu. It does nothing while the pause menu is on top, and closes the
	/// record menu if that is the current one.
	/// </summary>
	public void OnRecordClicked()
	{
		Debug.Log("lordetec--HUD--OnRecordClicked");
		if (this.@global.menuManager.CurrentMenu == this.menuPause)
		{
			return;
		}
		if (this.@global.menuManager.CurrentMenu == this.menuRecord)
		{
			this.menuRecord.OnPlayback(false);
			// A null menu makes the manager show no menu, and the engine location is set back to
			// "Game".
			this.@global.menuManager.ShowMenu(null, false, -1f);
			GameEngineSingleton<GameEngine>.Instance.location = "Game";
		}
		else
		{
			this.ShowRecordMenu();
		}
	}

	public void ShowRecordMenu()
	{
		Debug.Log("lordetec--HUD--ShowRecordMenu");
		// Re-entry guard, so playback is not started a second time on a menu that is already open.
		if (this.menuRecord.IsOpen)
		{
			return;
		}
		this.menuRecord.OnPlayback(true);
		this.menuRecord.controls.SetActive(true);
		this.@global.menuManager.ShowMenu(this.menuRecord, false, -1f);
	}

	public void StartRecordMenuWithoutControls()
	{
		Debug.Log("lordetec--HUD--StartRecordMenuWithoutControls");
		this.ShowRecordMenu();
		// The controls are switched off after ShowRecordMenu, because that method turns them on.
		this.menuRecord.controls.SetActive(false);
	}

	public void OnRestartClicked()
	{
		Debug.Log("lordetec--HUD--OnRestartClicked");
		this.@global.Restart();
	}

	/// <summary>
	/// Always allows game control and turns the "Default" input category on, whatever the current
	/// state.
	/// </summary>
	public void UpdateGameControlBlocking()
	{
		this.isGameControlAllowed = true;
		GameEngineSingleton<GameEngineInput>.Instance.SetCategoryActive("Default", true, -1);
	}

	public void HidePlayerInfo(bool left, bool right)
	{
		if (left)
		{
			this.playerSprintBarLeft.gameObject.SetActive(false);
			this.labelPlayerLeft.text = string.Empty;
		}
		if (right)
		{
			this.playerSprintBarRight.gameObject.SetActive(false);
			this.labelPlayerRight.text = string.Empty;
		}
	}

	public void ShowPlayerInfo(Stick stickLeft, Stick stickRight)
	{
		if (stickLeft != null)
		{
			this.playerSprintBarLeft.gameObject.SetActive(true);
			this.playerSprintBarLeft.color = Color.Lerp(Color.red, Color.green, stickLeft.sprint);
			// Mathf.Max keeps the bar at least 0.01 wide, so a sprint of 0 never collapses it. For
			// example, an original x scale of 2 and a sprint of 0.5 give 1, and the colour halfway
			// between red and green.
			this.playerSprintBarLeft.GetComponent<RectTransform>().localScale = new Vector3(Mathf.Max(0.01f, this.playerSprintBarOrgScaleLeft.x * stickLeft.sprint), this.playerSprintBarOrgScaleLeft.y, this.playerSprintBarOrgScaleLeft.z);
			// 当前是自有比赛，则不显示队员名称
			if(MyAdvertisementManager.isMyGame)
            {
				this.labelPlayerLeft.text = string.Empty;
			}
            else
            {
				this.labelPlayerLeft.text = stickLeft.playerName;
			}
		}
		if (stickRight != null)
		{
			this.playerSprintBarRight.gameObject.SetActive(true);
			this.playerSprintBarRight.color = Color.Lerp(Color.red, Color.green, stickRight.sprint);
			this.playerSprintBarRight.GetComponent<RectTransform>().localScale = new Vector3(Mathf.Max(0.01f, this.playerSprintBarOrgScaleRight.x * stickRight.sprint), this.playerSprintBarOrgScaleRight.y, this.playerSprintBarOrgScaleRight.z);
			
            // 当前是自有比赛，则不显示队员名称
			if(MyAdvertisementManager.isMyGame)
            {
				this.labelPlayerRight.text = string.Empty;
			}
            else
            {
				this.labelPlayerRight.text = stickRight.playerName;
			}
		}
	}

	public void ShowPenaltyScore(bool show)
	{
		Debug.Log("lordetec--HUD--ShowPenaltyScore");
		this.hudPenalties.gameObject.SetActive(show);
	}

	/// <summary>
	/// Shows a goal or miss mark in row 1 or row 2 of the penalty panel, at index shot. Shots past
	/// 5 are clamped to slot 5, so each array needs at least six images.
	/// </summary>
	public void SetPenaltyResult(int team, bool goal, int shot)
	{
		Debug.Log("lordetec--HUD--SetPenaltyResult");
		this.hudPenalties.gameObject.SetActive(true);
		if (shot > 5)
		{
			shot = 5;
			if (team == 1)
			{
				// When team 1 goes past five shots, team 2's last mark is cleared so that slot is
				// empty for team 2's matching shot.
				this.hudPenaltiesResult2[shot].overrideSprite = null;
			}
		}
		if (team == 1)
		{
			this.hudPenaltiesResult1[shot].overrideSprite = ((!goal) ? this.resultMiss : this.resultGoal);
		}
		else
		{
			this.hudPenaltiesResult2[shot].overrideSprite = ((!goal) ? this.resultMiss : this.resultGoal);
		}
	}

	public void SwapButtonLayout()
	{
		Debug.Log("lordetec--HUD--SwapButtonLayout");
		// Reads the stored layout, writes the other one (0 becomes 1, any other value becomes 0),
		// saves, and reads it back, so the field and the storage agree.
		this.buttonLayout = GameEngineSingleton<GameEngineStorage>.Instance.plist.getInt("ButtonLayout", 0);
		GameEngineSingleton<GameEngineStorage>.Instance.plist.setInt("ButtonLayout", (this.buttonLayout != 0) ? 0 : 1);
		GameEngineSingleton<GameEngineStorage>.Instance.Save();
		this.buttonLayout = GameEngineSingleton<GameEngineStorage>.Instance.plist.getInt("ButtonLayout", 0);
	}

	public void ShowDialog(string title, string info)
	{
		Debug.Log("lordetec--HUD--ShowDialog");
		// The text goes through fields to the coroutine, so a second call in the same frame
		// overwrites it and both dialogs show the later text.
		this._title = title;
		this._info = info;
		base.StartCoroutine(this.DialogDelayed());
	}

	private IEnumerator DialogDelayed()
	{
		// Waits one frame before building the dialog.
		yield return null;
		Dialog dialog = UnityEngine.Object.Instantiate<GameObject>(this.prefabDialog.gameObject).GetComponent<Dialog>();
		dialog.labelButtonLeft.text = "确定";
		dialog.labelHeader.text = this._title;
		dialog.labelTitle.text = this._info;
		dialog.onLeftButton = new Dialog.onLeftButtonDelegate(this.OnDialogOK);
		dialog.initialSelectedGameObject = dialog.panelButtonLeft;
		dialog.onCloseIsLeft = true;
		this.@global.menuManager.PushMenu(dialog, null, null, null, null);
		this.ShowPauseButton(false);
		// The game stays paused until OnDialogOK resumes it.
		this.@global.Pause();
		yield break;
	}

	public void OnDialogOK(Dialog dialog)
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
		this.ShowPauseButton(true);
		this.@global.Resume();
	}

	public void PlaySwipeImage()
	{
		UnityEngine.Debug.Log("lordetec--HUD显示足球萌将--PlaySwipeImage");

		this.swipeImage.transform.position = this.swipeImageOrgPos;
		Global.@global.game.SwipeOverScreenBottomToTop(0.4f, this.swipeImage);
	}

	private Global @global;

	public GameObject panelTopBar;

	public GameObject zendatorTV;

	public Button buttonPause;

	public Button buttonRecord;

	public MenuPause menuPause;

	public MenuRecord menuRecord;

	public Dialog prefabDialog;

	public bool isGameControlAllowed;

	public Image LogoLeft;

	public Image LogoRight;

	public TextMeshProUGUI labelTeamLeft;

	public TextMeshProUGUI labelTeamRight;

	public TextMeshProUGUI labelMatchInfo;

	public TextMeshProUGUI labelScore;

	public TextMeshProUGUI labelTime;

	public PanelOverlay panelOverlay;

	public Transform hudPenalties;

	public Image[] hudPenaltiesResult1;

	public Image[] hudPenaltiesResult2;

	public Sprite resultGoal;

	public Sprite resultMiss;

	private Vector3 playerSprintBarOrgScaleLeft;

	private Vector3 playerSprintBarOrgScaleRight;

	public Image playerSprintBarLeft;

	public Image playerSprintBarRight;

	public TextMeshProUGUI labelPlayerLeft;

	public TextMeshProUGUI labelPlayerRight;

	private Vector3 buttonBottomLeftPosition;

	private Vector3 buttonBottomRightPosition;

	public Sprite buttonDefend;

	public Sprite buttonPass;

	public Sprite buttonShoot;

	public Sprite buttonSlide;

	public Sprite buttonSkip;

	public Image button1;

	public Image button2;

	public Image button3;

	private int buttonLayout;

	/// <summary>
	/// Starts at -1, which no goal total can equal, so the first Update always draws the score.
	/// </summary>
	private int lastScoreUpdated = -1;

	/// <summary>
	/// Starts at -1, outside 0..59, so the first clock update always draws.
	/// </summary>
	private int lastTimeUpdated = -1;

	private Color transparentColor = new Color(1f, 1f, 1f, 0.5f);

	/// <summary>
	/// Digit positions: minute at 0, seconds at 2 and 3.
	/// </summary>
	private StringBuilder time0 = new StringBuilder("0:00");

	private StringBuilder time1 = new StringBuilder("00:00");

	private StringBuilder time2 = new StringBuilder("000:00");

	/// <summary>
	/// Added-time forms of time1 and time2; the final character is overwritten with game.timeAdd.
	/// </summary>
	private StringBuilder time1v = new StringBuilder("00:00 +0");

	private StringBuilder time2v = new StringBuilder("000:00 +0");

	public EasyGameHint panelEasyGameHint;

	public GameObject panelTurnPlay;

	public GameObject panelTurnWait;

	public Transform swipeImage;

	private Vector3 swipeImageOrgPos;

	private string _title = string.Empty;

	private string _info = string.Empty;

	public GameEngineSpriteResource spriteResourceTeamFlagLeft;

	public GameEngineSpriteResource spriteResourceTeamFlagRight;

	public PlayerInfoOnline playerInfoLeft;

	public PlayerInfoOnline playerInfoRight;

	public TextMeshProUGUI labelOnlineTimeLeft;

	public TextMeshProUGUI labelOnlineTimeRight;
}
