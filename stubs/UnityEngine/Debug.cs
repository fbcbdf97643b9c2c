// Stand-in for the engine's Debug: messages go to the console; exceptions are kept for the host and tests.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		// Every line logged, for the host to print and for tests to read.
		public static Action<string> logged = Console.WriteLine;
		public static void Log(object message) { logged(message?.ToString() ?? "Null"); }
		public static void LogWarning(object message) { logged("Warning: " + message); }
		public static void LogError(object message) { logged("Error: " + message); }
		public static void LogException(Exception e) { EngineHost.exceptions.Add(e); logged("Exception: " + e); }
	}
}
