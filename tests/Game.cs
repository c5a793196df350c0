using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// Plays the example's scenes for a test: a fresh engine with its own prefs file and master server
// address, frames run with the given input, and the log gathered (an exception in game code fails).
static class Game {
	public static List<string> Log = new List<string>();

	public static void Fresh() {
		string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.Combine(dir, "prefs.txt"));
		EngineHost.Reset();
		Scenes.Register();
		Log.Clear();
		UnityEngine.Random.seed = 1;
		typeof(MenuScript).GetField("firstMenuLoad", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
		MasterServer.ipAddress = "test-" + Guid.NewGuid().ToString("N");
		PlayerPrefs.SetString("MSIP", MasterServer.ipAddress);
	}

	// A game listed on this test's master server, hosted by this process, of the type that the
	// menu has just asked the master server for (its list is read on the next frame).
	public static void Listed(string name, string password = "", int players = 1) {
		string type = (string)typeof(MasterServer).GetField("requested", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		MasterServer.Change(list => {
			HostData h = new HostData { gameType = type, gameName = name, comment = "Arena|7", port = 25001, guid = name, playerLimit = 4, password = password, pid = Environment.ProcessId };
			for(int i = 1; i < players; i++) h.clients.Add(Environment.ProcessId);
			list.Add(h);
		});
	}

	public static void Load(string scene) {
		EngineHost.LoadLevelNow(scene);
		Drain();
	}

	public static void Frame(Action input = null) {
		if(input != null) input();
		EngineHost.RunFrame();
		Drain();
	}

	public static void Run(float seconds, Action input = null) {
		for(int i = (int)Math.Round(seconds / 0.02f); i > 0; i--) Frame(input);
	}

	// Clicks the middle of the last control showing this text.
	public static void Click(string text) {
		GUIRecord r = GUI.frameControls.Last(c => c.text == text);
		Frame(() => Input.Click(r.rect.x + r.rect.width / 2, r.rect.y + r.rect.height / 2));
	}

	public static void Key(KeyCode k) { Frame(() => Input.PressKey(k)); }

	public static void Type(string text) { Frame(() => Input.Type(text)); }

	public static bool Shows(string text) { return GUI.frameControls.Any(c => c.text != null && c.text.Contains(text)); }

	public static bool Logged(string text) { return Log.Any(l => l.Contains(text)); }

	public static T Find<T>() where T : UnityEngine.Object { return (T)UnityEngine.Object.FindObjectOfType(typeof(T)); }

	static void Drain() {
		List<string> lines = EngineHost.TakeLog();
		Log.AddRange(lines);
		string e = lines.FirstOrDefault(l => l.StartsWith("[exception]"));
		Assert.True(e == null, e);
	}
}
