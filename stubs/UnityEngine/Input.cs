// Stand-in for the engine's Input, fed by the host or a test through EngineHost (mouse and keys).
// "Mouse X"/"Mouse Y" are the pointer's movement over the last frame times the engine's default 0.1;
// "Mouse ScrollWheel" is the wheel's turn fed for the frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		static readonly Dictionary<KeyCode, int> downFrame = new Dictionary<KeyCode, int>(), upFrame = new Dictionary<KeyCode, int>();
		static Vector3 lastMouse, mouseDelta;
		internal static float scrollFed;
		static float scroll;

		public static Vector3 mousePosition { get; internal set; }
		public static Vector3 acceleration { get { return Vector3.zero; } }
		public static Touch[] touches { get { return new Touch[0]; } }
		public static int touchCount { get { return 0; } }

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return downFrame.TryGetValue(key, out int f) && f == Time.frameCount; }
		public static bool GetKeyUp(KeyCode key) { return upFrame.TryGetValue(key, out int f) && f == Time.frameCount; }
		public static float GetAxis(string axisName)
		{
			if (axisName == "Mouse X") return mouseDelta.x * 0.1f;
			if (axisName == "Mouse Y") return mouseDelta.y * 0.1f;
			if (axisName == "Mouse ScrollWheel") return scroll;
			return 0;
		}

		// A key pressed or let go between frames is "down"/"up" during the next frame.
		internal static void SetKey(KeyCode key, bool down)
		{
			if (down == held.Contains(key)) return;
			if (down) { held.Add(key); downFrame[key] = Time.frameCount + 1; }
			else { held.Remove(key); upFrame[key] = Time.frameCount + 1; }
		}
		internal static void BeginFrame() { mouseDelta = mousePosition - lastMouse; lastMouse = mousePosition; scroll = scrollFed; scrollFed = 0; }
		internal static void Reset() { held.Clear(); downFrame.Clear(); upFrame.Clear(); mousePosition = lastMouse = mouseDelta = Vector3.zero; scroll = scrollFed = 0; }
	}

	public struct Touch
	{
		public Vector2 position, deltaPosition;
		public TouchPhase phase;
	}
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode
	{
		None = 0, Space = 32, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, A = 97, C = 99, D = 100, E = 101, Q = 113, S = 115, W = 119, X = 120,
		LeftControl = 306, Mouse0 = 323, Mouse1 = 324
	}
}
