// Stand-in for the game engine (UnityEngine): immediate-mode GUI that records each frame's controls.
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine {
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

	// One control drawn in the last OnGUI pass, its rect on screen (origin top left).
	public class GUIRecord {
		public string kind;
		public string text;
		public Rect rect;
		public float alpha;

		public override string ToString() {
			string s = string.Format(CultureInfo.InvariantCulture, "{0} \"{1}\" ({2:0},{3:0} {4:0}x{5:0})", kind, text == null ? null : text.Replace("\n", "\\n"), rect.x, rect.y, rect.width, rect.height);
			return alpha < 1f ? s + string.Format(CultureInfo.InvariantCulture, " alpha {0:0.00}", alpha) : s;
		}
	}

	public enum EventType { Repaint }

	// The GUI event being handled: the one OnGUI pass of a frame is its repaint.
	public class Event {
		public static Event current = new Event();
		/// <summary>
		/// Always Repaint, so OnGUI runs once a frame here, whereas Unity also calls it for layout
		/// and input events.
		/// </summary>
		public EventType type { get { return EventType.Repaint; } }
	}

	public class GUIContent {
		public string text = "";
		public string tooltip = "";

		public GUIContent(string text) { this.text = text; }
		public GUIContent(string text, string tooltip) { this.text = text; this.tooltip = tooltip; }
	}

	public static class GUI {
		public static List<GUIRecord> frameControls = new List<GUIRecord>();
		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static Color color = Color.white;
		public static string tooltip = "";
		public static GUISkin skin = new GUISkin();

		// Scroll views: offset of their content and their clip rect, before the matrix.
		static List<Vector2> offsets = new List<Vector2>();
		static List<Rect> clips = new List<Rect>();
		static int fieldCount, focused = -1;

		internal static void BeginFrame() {
			frameControls = new List<GUIRecord>();
			tooltip = "";
			matrix = Matrix4x4.identity;
			color = Color.white;
			offsets.Clear();
			clips.Clear();
			fieldCount = 0;
			if(Input.clicked) focused = -1;
		}

		internal static void Reset() {
			BeginFrame();
			skin = new GUISkin();
			focused = -1;
		}

		static Rect ToScreen(Rect r) {
			Vector2 o = offsets.Count > 0 ? offsets[offsets.Count - 1] : Vector2.zero;
			Vector3 a = matrix.MultiplyPoint3x4(new Vector3(r.x + o.x, r.y + o.y, 0f));
			Vector3 b = matrix.MultiplyPoint3x4(new Vector3(r.x + r.width + o.x, r.y + r.height + o.y, 0f));
			return new Rect(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y), Mathf.Abs(b.x - a.x), Mathf.Abs(b.y - a.y));
		}

		// The mouse (origin top left) is over the screen rect and inside the open scroll views.
		static bool Under(Rect screen) {
			Vector2 m = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
			if(!screen.Contains(m)) return false;
			foreach(Rect c in clips) if(!c.Contains(m)) return false;
			return true;
		}

		static Rect Add(string kind, Rect r, GUIContent c) {
			Rect s = ToScreen(r);
			frameControls.Add(new GUIRecord { kind = kind, text = c.text, rect = s, alpha = color.a });
			if(!string.IsNullOrEmpty(c.tooltip) && Under(s)) tooltip = c.tooltip;
			return s;
		}

		static bool Hit(Rect s) {
			if(!Input.clicked || Input.clickUsed || !Under(s)) return false;
			Input.clickUsed = true;
			return true;
		}

		public static void Label(Rect position, string text, GUIStyle style) { Label(position, new GUIContent(text), style); }
		/// <summary>
		/// The style is ignored here, while Unity draws the control with it.
		/// </summary>
		public static void Label(Rect position, GUIContent content, GUIStyle style) { Add("Label", position, content); }

		public static void Box(Rect position, string text, GUIStyle style) { Box(position, new GUIContent(text), style); }
		public static void Box(Rect position, GUIContent content, GUIStyle style) { Add("Box", position, content); }

		public static bool Button(Rect position, string text, GUIStyle style) { return Button(position, new GUIContent(text), style); }
		public static bool Button(Rect position, GUIContent content) { return Button(position, content, skin.button); }
		public static bool Button(Rect position, GUIContent content, GUIStyle style) { return Hit(Add("Button", position, content)); }

		public static string TextField(Rect position, string text, int maxLength, GUIStyle style) { return Field(position, text, maxLength); }

		// A click on the field focuses it; the focused field takes the frame's typed text ('\b' erases).
		static string Field(Rect position, string text, int maxLength) {
			int id = fieldCount++;
			if(Hit(ToScreen(position))) focused = id;
			if(focused == id) {
				foreach(char ch in Input.inputString) {
					if(ch == '\b') { if(text.Length > 0) text = text.Substring(0, text.Length - 1); }
					else if(maxLength < 0 || text.Length < maxLength) text += ch;
				}
			}
			Add("TextField", position, new GUIContent(text));
			return text;
		}

		public static void DrawTexture(Rect position, Texture image) { DrawTexture(position, image, ScaleMode.StretchToFill, true, 0f); }
		/// <summary>
		/// scaleMode, alphaBlend and imageAspect are ignored, and the record keeps the whole rect;
		/// Unity fits the image inside that rect according to scaleMode.
		/// </summary>
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect) {
			frameControls.Add(new GUIRecord { kind = "DrawTexture", text = image == null ? "" : image.name, rect = ToScreen(position), alpha = color.a });
		}

		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical) {
			clips.Add(ToScreen(position));
			Vector2 o = offsets.Count > 0 ? offsets[offsets.Count - 1] : Vector2.zero;
			offsets.Add(new Vector2(o.x + position.x - viewRect.x - scrollPosition.x, o.y + position.y - viewRect.y - scrollPosition.y));
			// Returns the position unchanged, so the view never scrolls by wheel or drag, as it
			// would in Unity.
			return scrollPosition;
		}

		public static void EndScrollView() {
			if(offsets.Count == 0) return;
			offsets.RemoveAt(offsets.Count - 1);
			clips.RemoveAt(clips.Count - 1);
		}
	}
}
