// Stand-in for the game engine (UnityEngine): keyboard and mouse input fed by the host, screen and cursor.
using System.Collections.Generic;

namespace UnityEngine {
	public enum KeyCode {
		None, Backspace, Tab, Return, Escape, Space,
		Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow, DownArrow, RightArrow, LeftArrow, PageUp, PageDown, LeftShift
	}

	public static class Input {
		static HashSet<KeyCode> down = new HashSet<KeyCode>(), held = new HashSet<KeyCode>();
		static Vector2 mouse = new Vector2(Screen.width / 2, Screen.height / 2);
		internal static bool clicked, clickUsed;

		public static string inputString { get; private set; } = "";
		public static bool eatKeyPressOnTextFieldFocus;

		// Host side: one frame's input, set before RunFrame (points with origin top left).
		public static void PressKey(KeyCode k) { down.Add(k); held.Add(k); }
		public static void HoldKey(KeyCode k) { held.Add(k); }
		public static void MoveMouse(float x, float y) { mouse = new Vector2(x, y); }
		public static void Click(float x, float y) { MoveMouse(x, y); clicked = true; }
		public static void Type(string text) { inputString += text; }

		public static bool GetKey(KeyCode k) { return held.Contains(k); }
		public static bool GetKeyDown(KeyCode k) { return down.Contains(k); }
		public static bool anyKey { get { return held.Count > 0 || clicked; } }
		public static Vector3 mousePosition { get { return new Vector3(mouse.x, Screen.height - mouse.y, 0f); } }

		public static float GetAxisRaw(string axis) {
			if(axis == "Horizontal") return Dir(KeyCode.RightArrow, KeyCode.D) - Dir(KeyCode.LeftArrow, KeyCode.A);
			if(axis == "Vertical") return Dir(KeyCode.UpArrow, KeyCode.W) - Dir(KeyCode.DownArrow, KeyCode.S);
			return 0f;
		}

		/// <summary>
		/// This returns the raw -1, 0 or 1 at once, unlike Unity, which eases keyboard axes toward
		/// their target over several frames.
		/// </summary>
		public static float GetAxis(string axis) { return GetAxisRaw(axis); }

		static float Dir(KeyCode a, KeyCode b) { return GetKey(a) || GetKey(b) ? 1f : 0f; }

		internal static void EndFrame() {
			down.Clear();
			// Held keys are cleared every frame, so GetKey is true only on frames where the host
			// calls HoldKey or PressKey again, unlike Unity, where a key stays held until it is
			// released.
			held.Clear();
			clicked = clickUsed = false;
			inputString = "";
		}

		internal static void Reset() {
			EndFrame();
			mouse = new Vector2(Screen.width / 2, Screen.height / 2);
			eatKeyPressOnTextFieldFocus = false;
			Screen.lockCursor = false;
			Screen.showCursor = true;
		}
	}

	public enum CursorMode { Auto, ForceSoftware }

	public static class Cursor {
		public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { }
	}

	public static class Screen {
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
		public static bool lockCursor, showCursor = true;
	}
}
