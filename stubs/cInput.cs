// Stand-in for cInput (third-party key-binding library): named buttons and axes read from Input.
using System.Collections.Generic;
using UnityEngine;

public static class cInput {
	static Dictionary<string, KeyCode[]> keys = new Dictionary<string, KeyCode[]>();
	static Dictionary<string, string[]> axes = new Dictionary<string, string[]>();

	public static void SetKey(string name, params KeyCode[] k) { keys[name] = k; }
	public static void SetAxis(string name, string negativeName, string positiveName) { axes[name] = new[] { negativeName, positiveName }; }

	public static bool GetButtonDown(string name) { return Any(name, Input.GetKeyDown); }

	static bool Held(string name) { return Any(name, Input.GetKey); }

	// One of the button's keys passes the test (a button not yet defined: none).
	static bool Any(string name, System.Func<KeyCode, bool> test) {
		if(!keys.ContainsKey(name)) return false;
		foreach(KeyCode k in keys[name]) if(test(k)) return true;
		return false;
	}

	public static float GetAxisRaw(string name) {
		if(!axes.ContainsKey(name)) return 0f;
		return (Held(axes[name][1]) ? 1f : 0f) - (Held(axes[name][0]) ? 1f : 0f);
	}

	public static float GetAxis(string name) { return GetAxisRaw(name); }

	public static bool MenuIsShowing() { return false; }
}
