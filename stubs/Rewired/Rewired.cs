// Stand-in for the Rewired input system: four players whose button and axis state the host sets (ReInput.SetButton / SetAxis), and the joysticks the host connects (ReInput.ConnectJoystick).
using System.Collections.Generic;

namespace Rewired
{
	/// <summary>No joystick is connected until the host connects one; what each player holds is set by the host or a test.</summary>
	public static class ReInput
	{
		public static readonly PlayerHelper players = new PlayerHelper();
		public static readonly ControllerHelper controllers = new ControllerHelper();

		/// <summary>Connects one more joystick, as plugging in a controller does.</summary>
		public static void ConnectJoystick()
		{
			controllers.connected++;
		}

		/// <summary>Holds (true) or lets go (false) an action button, e.g. "Button1", for a player (0-3).</summary>
		public static void SetButton(string actionName, bool down, int playerId = 0)
		{
			players.GetPlayer(playerId).buttons[actionName] = down;
		}

		/// <summary>Sets an axis action, e.g. "Horizontal" or "Vertical", to a value in -1..1 for a player (0-3).</summary>
		public static void SetAxis(string actionName, float value, int playerId = 0)
		{
			players.GetPlayer(playerId).axes[actionName] = value;
		}

		public class PlayerHelper
		{
			readonly List<Player> all = new List<Player> { new Player(0), new Player(1), new Player(2), new Player(3) };

			public IList<Player> AllPlayers => all;

			public Player GetPlayer(int playerId)
			{
				return all[playerId];
			}
		}

		public class ControllerHelper
		{
			internal int connected;

			public int joystickCount => connected;
		}
	}

	/// <summary>Every action sits in the "Default" map category; while it is disabled the player reads nothing.</summary>
	public class Player
	{
		public readonly int id;
		public readonly ControllerHelper controllers = new ControllerHelper();
		internal readonly Dictionary<string, bool> buttons = new Dictionary<string, bool>();
		internal readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		internal Player(int id)
		{
			this.id = id;
		}

		bool Enabled => !controllers.maps.disabled.Contains("Default");

		public bool GetButton(string actionName)
		{
			bool down;
			return Enabled && buttons.TryGetValue(actionName, out down) && down;
		}

		public float GetAxis(string actionName)
		{
			float value;
			return Enabled && axes.TryGetValue(actionName, out value) ? value : 0f;
		}

		public class ControllerHelper
		{
			public readonly MapHelper maps = new MapHelper();

			public class MapHelper
			{
				internal readonly HashSet<string> disabled = new HashSet<string>();

				public void SetMapsEnabled(bool state, string categoryName)
				{
					if (state) disabled.Remove(categoryName);
					else disabled.Add(categoryName);
				}
			}
		}
	}
}
