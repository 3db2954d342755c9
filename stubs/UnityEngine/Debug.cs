// Stand-in for UnityEngine.Debug: messages go to standard error, so the player's standard output
// (its screen dump) stays clean.
using System;

namespace UnityEngine
{
	public class Debug
	{
		/// <summary>
		/// Each line gets a kind prefix, and every context argument is dropped; Unity's console
		/// separates kinds by log type instead.
		/// </summary>
		static void Write(string kind, object message)
		{
			Console.Error.WriteLine(kind + (message == null ? "Null" : message.ToString()));
		}

		public static void Log(object message) { Write(string.Empty, message); }
		public static void Log(object message, Object context) { Write(string.Empty, message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogError(object message, Object context) { Write("Error: ", message); }
		public static void LogException(Exception exception) { Write("Exception: ", exception); }
		public static void LogException(Exception exception, Object context) { Write("Exception: ", exception); }
	}
}
