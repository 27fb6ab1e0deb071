// Stand-in for the Unity engine (not the engine itself): the immediate-mode GUI (GUI, GUIUtility, GUISkin, GUIStyle, GUIStyleState, RectOffset, ScaleMode), recording what is drawn and answering clicks.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

	[Serializable]
	public class RectOffset
	{
		public int left, right, top, bottom;
		public RectOffset() { }
		public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
		public int horizontal { get { return left + right; } }
		public int vertical { get { return top + bottom; } }
		internal RectOffset Copy() { return new RectOffset(left, right, top, bottom); }
	}

	[Serializable]
	public class GUIStyleState
	{
		public Texture2D background;
		public Color textColor = new Color(0f, 0f, 0f, 1f);
		internal GUIStyleState Copy() { return new GUIStyleState { background = background, textColor = textColor }; }
	}

	[Serializable]
	public class GUIStyle
	{
		public string name = "";
		public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState(), active = new GUIStyleState(), focused = new GUIStyleState();
		public RectOffset padding = new RectOffset(), margin = new RectOffset(), border = new RectOffset();
		public int fontSize;

		public GUIStyle() { }
		public GUIStyle(GUIStyle other)
		{
			if (other == null) return;
			name = other.name; fontSize = other.fontSize;
			normal = other.normal.Copy(); hover = other.hover.Copy(); active = other.active.Copy(); focused = other.focused.Copy();
			padding = other.padding.Copy(); margin = other.margin.Copy(); border = other.border.Copy();
		}
		internal GUIStyle(string name) { this.name = name; }

		public static implicit operator GUIStyle(string name) { return GUI.skin.GetStyle(name); }
		public override string ToString() { return "GUIStyle '" + name + "'"; }
	}

	public class GUISkin : Object
	{
		public GUIStyle box = new GUIStyle("box"), button = new GUIStyle("button"), label = new GUIStyle("label"),
			textField = new GUIStyle("textfield"), textArea = new GUIStyle("textarea"), window = new GUIStyle("window");
		public GUIStyle[] customStyles = new GUIStyle[0];

		public GUIStyle FindStyle(string styleName)
		{
			foreach (GUIStyle s in new[] { box, button, label, textField, textArea, window })
				if (s != null && string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase)) return s;
			if (customStyles != null)
				foreach (GUIStyle s in customStyles)
					if (s != null && string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase)) return s;
			return null;
		}

		public GUIStyle GetStyle(string styleName)
		{
			GUIStyle s = FindStyle(styleName);
			if (s != null) return s;
			Debug.LogError("Unable to find style '" + styleName + "' in skin '" + name + "'");
			return new GUIStyle();
		}

		// Host helper: adds (or returns the existing) named custom style.
		public GUIStyle AddStyle(string styleName)
		{
			GUIStyle s = FindStyle(styleName);
			if (s != null) return s;
			s = new GUIStyle(styleName);
			var list = new List<GUIStyle>(customStyles ?? new GUIStyle[0]) { s };
			customStyles = list.ToArray();
			return s;
		}
	}

	public static class GUIUtility
	{
		// Rotates the GUI around a point given in the current (group-local) GUI coordinates; positive is clockwise on screen.
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
		{
			Vector3 p = new Vector3(pivotPoint.x + GUI.offset.x, pivotPoint.y + GUI.offset.y, 0f);
			GUI.matrix = GUI.matrix * Matrix4x4.TRS(p, Quaternion.Euler(0f, 0f, angle), Vector3.one)
				* Matrix4x4.TRS(-p, Quaternion.identity, Vector3.one);
		}
	}

	public static class GUI
	{
		public class Drawn
		{
			public string kind, text, style;
			public Rect rect, clip; // clip: the visible area of the group or scroll view it was drawn in
			public Texture image;
			public Color color;
			public int fontSize;
			public Matrix4x4 matrix; // the GUI matrix it was drawn with (rotation)
			public override string ToString() { return kind + " " + rect + " '" + text + "' style=" + style; }
		}

		public static List<Drawn> drawn = new List<Drawn>();
		public static Drawn Find(string text)
		{
			foreach (Drawn d in drawn) if (d.text != null && d.text.Contains(text)) return d;
			return null;
		}

		static GUISkin defaultSkin, current;
		public static GUISkin skin
		{
			get { if (current == null) current = DefaultSkin(); return current; }
			set { current = value; }
		}
		static GUISkin DefaultSkin()
		{
			if (defaultSkin == null) defaultSkin = new GUISkin { name = "Default Skin" };
			return defaultSkin;
		}

		public static Color color = new Color(1f, 1f, 1f, 1f);
		/// <summary>
		/// Reset each pass but never read in this stub; Unity orders the OnGUI calls of different
		/// scripts by it.
		/// </summary>
		public static int depth;
		public static bool enabled = true;
		public static Matrix4x4 matrix = Matrix4x4.identity;

		// Group stack: offset of the current group in top-level GUI space, and its clip area.
		struct Group { public Vector2 offset; public Rect clip; }
		static readonly Stack<Group> groups = new Stack<Group>();
		internal static Vector2 offset = Vector2.zero;
		static Rect clip;

		static int pass = -1;
		const int passes = 2;
		static readonly List<Vector2> clicks = new List<Vector2>();

		internal static void RunFrame(Action callAllOnGUI)
		{
			drawn.Clear();
			clicks.Clear();
			if (Input.GetMouseButtonUp(0)) clicks.Add(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y));
			foreach (Touch t in Input.touches)
				if (t.phase == TouchPhase.Ended) clicks.Add(new Vector2(t.position.x, Screen.height - t.position.y));
			try
			{
				for (pass = 0; pass < passes; pass++)
				{
					matrix = Matrix4x4.identity; color = new Color(1f, 1f, 1f, 1f); enabled = true; depth = 0;
					current = DefaultSkin();
					groups.Clear(); offset = Vector2.zero; clip = new Rect(0, 0, Screen.width, Screen.height);
					callAllOnGUI();
				}
			}
			finally { pass = -1; }
		}

		internal static void ResetState()
		{
			drawn.Clear(); clicks.Clear(); groups.Clear();
			defaultSkin = null; current = null; pass = -1;
			matrix = Matrix4x4.identity; color = new Color(1f, 1f, 1f, 1f); enabled = true; depth = 0; offset = Vector2.zero;
		}

		static void Record(string kind, Rect r, string text, Texture image, GUIStyle style)
		{
			if (pass != passes - 1) return;
			float x0 = float.MaxValue, y0 = float.MaxValue, x1 = float.MinValue, y1 = float.MinValue;
			for (int i = 0; i < 4; i++)
			{
				Vector3 p = matrix.MultiplyPoint3x4(new Vector3(offset.x + r.x + (i % 2) * r.width, offset.y + r.y + (i / 2) * r.height, 0f));
				x0 = Math.Min(x0, p.x); y0 = Math.Min(y0, p.y); x1 = Math.Max(x1, p.x); y1 = Math.Max(y1, p.y);
			}
			drawn.Add(new Drawn { kind = kind, rect = new Rect(x0, y0, x1 - x0, y1 - y0), text = text, image = image, style = style == null ? null : style.name, fontSize = style == null ? 0 : style.fontSize, color = color, clip = clip, matrix = matrix });
		}

		// True (once per click) when a click of this frame lies inside r, in the input pass only.
		static bool Clicked(Rect r)
		{
			if (pass != 0 || !enabled) return false;
			Matrix4x4 inv = matrix.inverse;
			// Only a release inside the rect counts here; a Unity button also needs the press to
			// have started on that button.
			for (int i = 0; i < clicks.Count; i++)
			{
				Vector3 p = inv.MultiplyPoint3x4(new Vector3(clicks[i].x, clicks[i].y, 0f));
				Vector2 q = new Vector2(p.x, p.y);
				if (clip.Contains(q) && new Rect(r.x + offset.x, r.y + offset.y, r.width, r.height).Contains(q))
				{
					clicks.RemoveAt(i);
					return true;
				}
			}
			return false;
		}

		public static void Label(Rect position, string text) { Label(position, text, skin.label); }
		public static void Label(Rect position, string text, GUIStyle style) { Record("Label", position, text, null, style); }

		public static void Box(Rect position, string text) { Box(position, text, skin.box); }
		public static void Box(Rect position, Texture image) { Record("Box", position, null, image, skin.box); }
		public static void Box(Rect position, string text, GUIStyle style) { Record("Box", position, text, null, style); }

		public static bool Button(Rect position, string text) { return Button(position, text, skin.button); }
		public static bool Button(Rect position, Texture image) { return Button(position, image, skin.button); }
		public static bool Button(Rect position, string text, GUIStyle style) { Record("Button", position, text, null, style); return Clicked(position); }
		public static bool Button(Rect position, Texture image, GUIStyle style) { Record("Button", position, null, image, style); return Clicked(position); }

		public static void DrawTexture(Rect position, Texture image) { DrawTexture(position, image, ScaleMode.StretchToFill); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode)
		{
			// ScaleToFit shrinks the rect to the texture's shape, centred; the other modes cover the whole rect.
			if (scaleMode == ScaleMode.ScaleToFit && image != null && image.width > 0 && image.height > 0 && position.width > 0 && position.height > 0)
			{
				float s = Math.Min(position.width / image.width, position.height / image.height), w = image.width * s, h = image.height * s;
				position = new Rect(position.x + (position.width - w) / 2f, position.y + (position.height - h) / 2f, w, h);
			}
			Record("DrawTexture", position, null, image, null);
		}

		/// <summary>
		/// Returns the text unchanged; Unity's TextField returns the string as edited by keyboard
		/// input.
		/// </summary>
		public static string TextField(Rect position, string text) { Record("TextField", position, text, null, skin.textField); return text; }

		public static void BeginGroup(Rect position) { Push(position, position.x, position.y); }
		/// <summary>
		/// The style and text are ignored, so nothing is drawn for the group; Unity draws them as
		/// the group's background.
		/// </summary>
		public static void BeginGroup(Rect position, GUIStyle style) { BeginGroup(position); }
		public static void BeginGroup(Rect position, string text, GUIStyle style) { BeginGroup(position); }
		public static void EndGroup() { Pop("EndGroup"); }

		/// <summary>
		/// No scrollbars are drawn and the scroll position comes back unchanged; Unity draws
		/// scrollbars and returns the position after dragging or the wheel.
		/// </summary>
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical)
		{
			Push(position, position.x - viewRect.x - scrollPosition.x, position.y - viewRect.y - scrollPosition.y);
			return scrollPosition;
		}
		public static void EndScrollView() { Pop("EndScrollView"); }

		static void Push(Rect area, float dx, float dy)
		{
			groups.Push(new Group { offset = offset, clip = clip });
			Rect a = new Rect(area.x + offset.x, area.y + offset.y, area.width, area.height);
			float x0 = Math.Max(a.x, clip.x), y0 = Math.Max(a.y, clip.y);
			float x1 = Math.Min(a.x + a.width, clip.x + clip.width), y1 = Math.Min(a.y + a.height, clip.y + clip.height);
			clip = new Rect(x0, y0, Math.Max(0f, x1 - x0), Math.Max(0f, y1 - y0));
			offset = new Vector2(offset.x + dx, offset.y + dy);
		}
		static void Pop(string what)
		{
			if (groups.Count == 0) { Debug.LogError(what + ": no group or scroll view is open"); return; }
			Group g = groups.Pop();
			offset = g.offset; clip = g.clip;
		}
	}
}
