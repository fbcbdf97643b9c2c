// Stand-in for the engine's Application: levels registered by the host (EngineHost.RegisterScene),
// the platform, the save folder and OpenURL, which only logs.
namespace UnityEngine
{
	public static class Application
	{
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		// Set by the host: the folder where the game keeps its save.
		public static string persistentDataPath
		{
			get { System.IO.Directory.CreateDirectory(dataPath); return dataPath; }
			set { dataPath = value; }
		}
		static string dataPath = System.IO.Path.Combine(System.IO.Directory.GetCurrentDirectory(), "save");
		public static int loadedLevel { get; internal set; } = -1;
		public static string loadedLevelName { get; internal set; }
		public static void LoadLevel(string name) { EngineHost.RequestLevel(name); }
		public static void LoadLevel(int index) { EngineHost.RequestLevel(EngineHost.SceneName(index)); }
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
	}

	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }
}
