using System;
using System.Globalization;
using System.Diagnostics;
using System.Text;
using System.Threading;
using UnityEngine;

// The engine's part: loads a scene, then runs the frames each line of standard input asks for and
// prints the log and, when it changed, the frame's GUI list.
static class Program {
	static string lastGui = "";
	static Stopwatch clock = Stopwatch.StartNew();

	static void Main(string[] args) {
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Scenes.Register();
		EngineHost.LoadLevelNow(args.Length > 0 ? args[0] : "Menu");
		PrintLog();
		string line;
		while((line = Console.ReadLine()) != null) {
			string[] w = line.Trim().Split(' ', 2);
			string arg = w.Length > 1 ? w[1] : "";
			string[] a = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			switch(w[0]) {
			case "": Frame(null); break;
			case "key": Frame(() => Input.PressKey(Key(a[0]))); break;
			case "hold": for(int i = Frames(a[1]); i > 0; i--) Frame(() => Input.HoldKey(Key(a[0]))); break;
			case "click": Frame(() => Input.Click(Num(a[0]), Num(a[1]))); break;
			case "mouse": Frame(() => Input.MoveMouse(Num(a[0]), Num(a[1]))); break;
			case "type": Frame(() => Input.Type(arg.Replace("\\n", "\n"))); break;
			case "wait": for(int i = Frames(a[0]); i > 0; i--) Frame(null); break;
			default: Console.Error.WriteLine("unknown input: " + line); break;
			}
		}
	}

	static KeyCode Key(string s) { return Enum.Parse<KeyCode>(s, true); }
	static float Num(string s) { return float.Parse(s); }
	static int Frames(string seconds) { return (int)Math.Round(Num(seconds) / 0.02f); }

	static void Frame(Action input) {
		string scene = Application.loadedLevelName;
		if(input != null) input();
		EngineHost.RunFrame();
		// A frame takes 0.02 s of real time too, so web requests and pings can finish meanwhile.
		Thread.Sleep(Math.Max(0, 20 - (int)clock.ElapsedMilliseconds));
		clock.Restart();
		PrintLog();
		StringBuilder gui = new StringBuilder();
		foreach(GUIRecord r in GUI.frameControls) gui.Append("  ").Append(r).Append('\n');
		if(gui.ToString() == lastGui) return;
		lastGui = gui.ToString();
		Console.Write(string.Format("== {0:0.00}s {1}\n{2}", Time.time, scene, lastGui));
	}

	static void PrintLog() {
		foreach(string l in EngineHost.TakeLog()) Console.WriteLine(l);
	}
}
