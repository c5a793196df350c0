// Stand-in for the game engine (UnityEngine): the host-facing frame loop, scenes, prefabs, messages and log.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static class EngineHost {
		internal class Invocation { public MonoBehaviour owner; public string method; public double due; }
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Component> comps = new List<Component>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<Invocation> invokes = new List<Invocation>();
		static List<Component> pending = new List<Component>();
		static List<(Object o, double due)> destroys = new List<(Object, double)>();
		static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static List<string> log = new List<string>();
		static Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		internal static string pendingLevel;
		static bool building;
		static int running;

		public static void RegisterScene(string name, Action build) => scenes[name] = build;
		internal static bool HasScene(string name) => name != null && scenes.ContainsKey(name);

		/// <summary>Loads a scene at once: old objects go, the builder runs, then all new objects awake.</summary>
		public static void LoadLevelNow(string name) {
			pendingLevel = null;
			if (!HasScene(name)) { Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings."); return; }
			foreach (GameObject g in objects.ToArray())
				if (g.transform.parent == null) DestroyNow(g);
			Log("[level] " + name);
			Application.loadedLevelName = name;
			building = true;
			try { scenes[name](); } finally { building = false; }
			AwakeNow(false);
		}

		/// <summary>The object and its children take no part in the scene; they are only a source for Instantiate.</summary>
		public static void MakePrefab(GameObject go) {
			go.prefab = true;
			objects.Remove(go);
			foreach (Component c in go.components) { comps.Remove(c); pending.Remove(c); }
			foreach (Transform t in go.transform.children) MakePrefab(t.gameObject);
		}

		public static List<string> TakeLog() { var l = log; log = new List<string>(); return l; }
		internal static void Log(string line) => log.Add(line);

		public static void Reset() {
			objects.Clear(); comps.Clear(); pending.Clear(); coroutines.Clear(); invokes.Clear(); destroys.Clear();
			scenes.Clear(); log.Clear(); Physics.touching.Clear();
			pendingLevel = null; Application.loadedLevelName = "";
			Time.timeD = 0; Time.deltaTime = 0; Time.timeScale = 1; Time.frameCount = 0;
			Input.Reset(); GUI.Reset(); Network.Reset();
		}

		internal static void AddComponent(Component c) { comps.Add(c); pending.Add(c); }

		/// <summary>Awakes pending components of active objects (Awake, then Main); if onlyInGame, only while game code runs.</summary>
		internal static void AwakeNow(bool onlyInGame) {
			if (building || onlyInGame && running == 0) return;
			running++;
			try {
				for (int i = 0; i < pending.Count; i++) {
					Component c = pending[i];
					if (!c.destroyed && !c.go.activeInHierarchy) continue;
					pending.RemoveAt(i--);
					if (c.destroyed) continue;
					c.awoken = true;
					Send(c, "Awake");
					Send(c, "Main");
				}
			} finally { running--; }
		}

		public static void RunFrame() {
			running++;
			try {
				AwakeNow(false);
				// Time advances by a fixed 0.02 s times timeScale each frame, unlike Unity, where
				// deltaTime follows the real frame time.
				Time.deltaTime = 0.02f * Time.timeScale;
				Time.timeD += Time.deltaTime;
				Time.frameCount++;
				Network.OnFrame();
				foreach (Component c in comps.ToArray())
					if (c.awoken && !c.started && c.Live) {
						c.started = true;
						if (Send(c, "Start") is IEnumerator e) StartCoroutine((MonoBehaviour)c, e);
					}
				if (Time.deltaTime > 0) { // no fixed step while the game is paused
					// FixedUpdate runs exactly once per unpaused frame here, unlike Unity, which
					// may run it zero or several times in a frame to keep its fixed step.
					Call("FixedUpdate");
					Physics.Step(Time.deltaTime);
				}
				Call("Update");
				foreach (Coroutine co in coroutines.ToArray()) {
					if (co.owner.destroyed || !co.owner.go.activeInHierarchy) co.done = true;
					else if (!co.done && co.lastFrame != Time.frameCount && co.Ready()) co.Step();
				}
				coroutines.RemoveAll(co => co.done);
				foreach (Invocation i in invokes.ToArray())
					if (Time.timeD >= i.due - 1e-6) {
						invokes.Remove(i);
						if (!i.owner.destroyed && i.owner.go.activeInHierarchy) Send(i.owner, i.method);
					}
				Call("LateUpdate");
				GUI.BeginFrame();
				Call("OnGUI");
				Input.EndFrame();
				foreach (var d in destroys.ToArray())
					if (Time.timeD >= d.due - 1e-6) { destroys.Remove(d); DestroyNow(d.o); }
				if (pendingLevel != null) LoadLevelNow(pendingLevel);
			} finally { running--; }
		}

		static void Call(string message) {
			foreach (Component c in comps.ToArray())
				if (c.started && c.Live) Send(c, message);
		}

		/// <summary>Sends a message to every active, enabled behaviour in the scene.</summary>
		internal static void Broadcast(string message, params object[] args) {
			foreach (Component c in comps.ToArray())
				if (c.Live) Send(c, message, args);
		}

		/// <summary>Calls the named method (any access, base classes too) with the arguments or none; returns its result.</summary>
		internal static object Send(Component c, string name, params object[] args) {
			if (!(c is MonoBehaviour)) return null;
			var key = (c.GetType(), name, args.Length);
			if (!methods.TryGetValue(key, out MethodInfo m)) {
				for (Type t = c.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(x => x.Name == name && (x.GetParameters().Length == 0 || x.GetParameters().Length == args.Length))
						.OrderByDescending(x => x.GetParameters().Length).FirstOrDefault();
				methods[key] = m;
			}
			if (m == null) return null;
			running++;
			try { return m.Invoke(c, m.GetParameters().Length == 0 ? null : args); }
			catch (TargetInvocationException e) { LogException(e.InnerException); return null; }
			finally { running--; }
		}

		internal static void LogException(Exception e) =>
			Log("[exception] " + e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n')[0].Trim());

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
			var co = new Coroutine(owner, routine);
			coroutines.Add(co);
			co.Step();
			return co;
		}

		internal static void DestroyLater(Object o, float t) => destroys.Add((o, Time.timeD + t));

		static void DestroyNow(Object o) {
			if (!o) return;
			if (o is GameObject g) {
				foreach (Transform ch in g.transform.children.ToArray()) DestroyNow(ch.gameObject);
				g.transform.parent?.children.Remove(g.transform);
				objects.Remove(g);
				foreach (Component c in g.components.ToArray()) if (c.awoken) Send(c, "OnDestroy");
				foreach (Component c in g.components) { c.destroyed = true; comps.Remove(c); }
				g.destroyed = true;
			} else if (o is Component c && !(c is Transform)) {
				if (c.awoken) Send(c, "OnDestroy");
				c.destroyed = true;
				c.go.components.Remove(c);
				comps.Remove(c);
			}
		}
	}
}
