using UnityEngine;
using Rewired;

/// <summary>
/// The match's input: stick and three buttons for each of up to four joypads (Rewired players
/// 0-3). Reads go to the joypad that controls the stick being handled (currentJoypad; 4 = none).
/// A push starts when a button goes down and ends when it comes up; both last one frame, and
/// ButtonReset blocks a held button until it is let go.
/// </summary>
public class Joypad : MonoBehaviour
{
	private const int joypads = 5;
	private const int buttons = 3;
	private static readonly string[] buttonNames = { "Button1", "Button2", "Button3" };

	public int currentJoypad = 4;

	/// <summary>
	/// -1 is a push of button 1 made by the game for computer-run set pieces; it counts as ended at
	/// once and stays until ButtonReset.
	/// </summary>
	public int button1;

	public bool showJoyLeft;
	public bool showButton1;
	public bool showButtons2and3;
	public bool ignoreInput;

	// The on-screen controls of touch devices.
	public GameObject controlJoyLeft;
	public GameObject controlButton1;
	public GameObject controlButtons2and3;

	private Vector2[] joys = new Vector2[joypads];
	private bool[,] held = new bool[joypads, buttons];
	private bool[,] started = new bool[joypads, buttons];
	private bool[,] ended = new bool[joypads, buttons];
	private bool[,] blocked = new bool[joypads, buttons];
	private float[] pressTimes = new float[joypads];
	private int[] lastPushed = new int[joypads];
	private float[] lastPressTimes = new float[joypads];
	private float[] timesSinceLastPushed = new float[joypads];

	public Vector2 joy
	{
		get { return joys[currentJoypad]; }
	}

	/// <summary>
	/// How long the current push has been held, or how long the last one was held once it ended.
	/// </summary>
	public float buttonPressTime
	{
		get { return pressTimes[currentJoypad]; }
		set { pressTimes[currentJoypad] = value; }
	}

	/// <summary>
	/// The button (1-3) of the last ended push, 0 after ButtonReset.
	/// </summary>
	public int lastButtonPushed
	{
		get { return lastPushed[currentJoypad]; }
	}

	public float lastButtonPressTime
	{
		get { return lastPressTimes[currentJoypad]; }
	}

	public float timeSinceLastButtonPushed
	{
		get { return timesSinceLastPushed[currentJoypad]; }
	}

	private void Update()
	{
		for (int p = 0; p < joypads - 1; p++)
		{
			Player player = ReInput.players.GetPlayer(p);
			joys[p] = ignoreInput ? Vector2.zero : new Vector2(player.GetAxis("Horizontal"), player.GetAxis("Vertical"));
			timesSinceLastPushed[p] += Time.deltaTime;
			bool holding = false;
			for (int b = 0; b < buttons; b++)
			{
				bool down = player.GetButton(buttonNames[b]);
				started[p, b] = false;
				ended[p, b] = false;
				if (ignoreInput || blocked[p, b])
				{
					// A button down while input is ignored counts only after it is let go.
					blocked[p, b] = down;
					held[p, b] = false;
				}
				else if (down && !held[p, b])
				{
					held[p, b] = true;
					started[p, b] = true;
					pressTimes[p] = 0f;
				}
				else if (down)
				{
					holding = true;
				}
				else if (held[p, b])
				{
					held[p, b] = false;
					ended[p, b] = true;
					lastPushed[p] = b + 1;
					lastPressTimes[p] = pressTimes[p];
					timesSinceLastPushed[p] = 0f;
				}
			}
			if (holding)
			{
				pressTimes[p] += Time.deltaTime;
			}
		}
		UpdateControls();
	}

	/// <summary>
	/// b 0 is any button; any checks every joypad (of team t, unless NotSet) instead of the current
	/// one.
	/// </summary>
	public bool ButtonPush(int b = 0, bool any = false, Game.Team t = Game.Team.NotSet)
	{
		return Check(held, b, any, t);
	}

	public bool ButtonPushStart(int b = 0, bool any = false, Game.Team t = Game.Team.NotSet)
	{
		return Check(started, b, any, t);
	}

	public bool ButtonPushEnd(int b = 0, bool any = false, Game.Team t = Game.Team.NotSet)
	{
		return (button1 == -1 && b <= 1) || Check(ended, b, any, t);
	}

	/// <summary>
	/// True while a button of the current joypad stays down after the frame its push started.
	/// </summary>
	public bool ButtonPushAfterStart()
	{
		for (int b = 0; b < buttons; b++)
		{
			if (held[currentJoypad, b] && !started[currentJoypad, b])
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Drops the pushes of button b (0 = all) of the current joypad, or of all with any; a button
	/// still down counts again only after it is let go.
	/// </summary>
	public void ButtonReset(int b = 0, bool any = false)
	{
		button1 = 0;
		for (int p = 0; p < joypads; p++)
		{
			if (!any && p != currentJoypad)
			{
				continue;
			}
			lastPushed[p] = 0;
			for (int i = 0; i < buttons; i++)
			{
				if (b == 0 || b == i + 1)
				{
					blocked[p, i] |= held[p, i];
					held[p, i] = false;
					started[p, i] = false;
					ended[p, i] = false;
				}
			}
		}
	}

	public void Reset()
	{
		ButtonReset(0, true);
		for (int p = 0; p < joypads; p++)
		{
			pressTimes[p] = 0f;
			lastPressTimes[p] = 0f;
		}
	}

	/// <summary>
	/// The on-screen controls show on touch devices only, as the show flags say, and never while
	/// input is ignored or a replay plays.
	/// </summary>
	public void UpdateControls()
	{
		bool touch = GameEngineSingleton<GameEngineInput>.Instance.hasTouch && !ignoreInput && !Game.playbackModeActive;
		controlJoyLeft.SetActive(touch && showJoyLeft);
		controlButton1.SetActive(touch && showButton1);
		controlButtons2and3.SetActive(touch && showButtons2and3);
	}

	private bool Check(bool[,] state, int b, bool any, Game.Team t)
	{
		GameProfile pp = GameEngineSingleton<GameProfile>.Instance;
		for (int p = 0; p < joypads; p++)
		{
			bool included = any ? p < joypads - 1 && (t == Game.Team.NotSet || pp.playersTeam[p] == t) : p == currentJoypad;
			if (!included)
			{
				continue;
			}
			for (int i = 0; i < buttons; i++)
			{
				if ((b == 0 || b == i + 1) && state[p, i])
				{
					return true;
				}
			}
		}
		return false;
	}
}
