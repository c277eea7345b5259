// Stand-in for the Unity engine: Debug (the log goes to standard error, keeping standard output for the host).
using System;

namespace UnityEngine
{
	/// <summary>Logging.</summary>
	public static class Debug
	{
		public static void Log(object message) => Console.Error.WriteLine(message);
		public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
		public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
		public static void LogException(Exception exception) => Console.Error.WriteLine("Exception: " + exception);
	}
}
