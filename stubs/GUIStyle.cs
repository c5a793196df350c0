// Stand-in for the game engine (UnityEngine): GUI styles, skin, textures and fonts.
namespace UnityEngine {
	public class Texture : Object {
		public Texture(string name) { this.name = name; }
	}

	public class Texture2D : Texture {
		public Texture2D(string name) : base(name) { }
	}

	public class Font : Object {
		public Font(string name) { this.name = name; }
	}

	public class RectOffset {
		public int left, right, top, bottom;
		public RectOffset() { }
		public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
		public int horizontal { get { return left + right; } }
		public int vertical { get { return top + bottom; } }
	}

	public class GUIStyleState {
		public Color textColor = Color.black;
		public Texture2D background;
		public GUIStyleState Copy() { return new GUIStyleState { textColor = textColor, background = background }; }
	}

	public class GUIStyle {
		public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState(), active = new GUIStyleState(), onHover = new GUIStyleState();
		public RectOffset padding = new RectOffset();
		public Font font;
		public int fontSize;
		public TextAnchor alignment;
		public bool wordWrap;

		public GUIStyle() { }
		public GUIStyle(GUIStyle other) {
			normal = other.normal.Copy(); hover = other.hover.Copy(); active = other.active.Copy(); onHover = other.onHover.Copy();
			padding = new RectOffset(other.padding.left, other.padding.right, other.padding.top, other.padding.bottom);
			font = other.font; fontSize = other.fontSize; alignment = other.alignment; wordWrap = other.wordWrap;
		}

		// Size 0 means the default font size; a character is half the font size wide.
		float Size { get { return fontSize == 0 ? 13f : Mathf.Max(fontSize, 0); } }

		/// <summary>
		/// The size is estimated from character counts, not from the font's glyphs as in Unity, and
		/// font is never read: "abc" at fontSize 0 measures 3 × 13 × 0.5 = 19.5 wide plus padding.
		/// </summary>
		public Vector2 CalcSize(GUIContent content) {
			float w = 0f;
			string[] lines = (content.text ?? "").Split('\n');
			foreach(string l in lines) w = Mathf.Max(w, l.Length * Size * 0.5f);
			return new Vector2(w + padding.horizontal, lines.Length * Size * 1.2f + padding.vertical);
		}

		public float CalcHeight(GUIContent content, float width) {
			int n = 0;
			float inner = Mathf.Max(width - padding.horizontal, 1f);
			foreach(string l in (content.text ?? "").Split('\n'))
				n += wordWrap ? Mathf.Max(1, Mathf.CeilToInt(l.Length * Size * 0.5f / inner)) : 1;
			return n * Size * 1.2f + padding.vertical;
		}
	}

	public class GUISkin {
		public GUIStyle label = Make(true, 2), button = Make(false, 6), box = Make(true, 4), textField = Make(false, 3), textArea = Make(true, 3);

		static GUIStyle Make(bool wrap, int pad) {
			GUIStyle s = new GUIStyle { wordWrap = wrap, padding = new RectOffset(pad, pad, pad, pad) };
			s.normal.textColor = Color.white;
			return s;
		}
	}
}
