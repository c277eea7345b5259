// Stand-in for Photon's client library (ExitGames.Client.Photon): Hashtable, ConnectionProtocol, DebugLevel.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
	public class Hashtable : Dictionary<object, object>
	{
	}

	public enum ConnectionProtocol : byte { Udp = 0, Tcp = 1 }

	public enum DebugLevel : byte { OFF = 0, ERROR = 1, WARNING = 2, INFO = 3, ALL = 5 }
}
