// Stand-in for the game engine (UnityEngine): Time, Application and Debug.
namespace UnityEngine {
	public static class Time {
		internal static double timeD;
		/// <summary>Scaled seconds since the engine started (0.02 times timeScale per frame).</summary>
		public static float time => (float)timeD;
		public static float deltaTime { get; internal set; }
		public static float timeScale { get; set; } = 1;
		public static int frameCount { get; internal set; }
	}

	public static class Application {
		/// <summary>Loads at the end of the frame; an unregistered scene logs an error and loads nothing.</summary>
		public static void LoadLevel(string name) {
			if (EngineHost.HasScene(name)) EngineHost.pendingLevel = name;
			else Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
		}
		public static bool isLoadingLevel => EngineHost.pendingLevel != null;
		public static string loadedLevelName { get; internal set; } = "";
		public static void Quit() => EngineHost.Log("[quit]");
	}

	public static class Debug {
		public static void Log(object message) => EngineHost.Log(message?.ToString() ?? "Null");
		public static void LogWarning(object message) => EngineHost.Log("[warning] " + message);
		public static void LogError(object message) => EngineHost.Log("[error] " + message);
	}
}
