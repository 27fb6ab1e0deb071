// Stand-in for the Unity engine (not the engine itself): Input (fed by the host before each frame), Touch, TouchPhase, KeyCode.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276
	}

	public struct Touch
	{
		public Touch(int fingerId, Vector2 position, TouchPhase phase, Vector2 deltaPosition = default)
		{
			this.fingerId = fingerId; this.position = position; this.phase = phase; this.deltaPosition = deltaPosition;
		}
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		// A held switch (mouse button, key, named button) with edges that last one frame.
		class Switches<K>
		{
			readonly HashSet<K> held = new HashSet<K>(), down = new HashSet<K>(), up = new HashSet<K>();
			public void Set(K k, bool on)
			{
				if (on && held.Add(k)) down.Add(k);
				else if (!on && held.Remove(k)) up.Add(k);
			}
			public bool Held(K k) { return held.Contains(k); }
			public bool Down(K k) { return down.Contains(k); }
			public bool Up(K k) { return up.Contains(k); }
			public void EndFrame() { down.Clear(); up.Clear(); }
			public void Clear() { held.Clear(); EndFrame(); }
		}

		static Touch[] touchList = new Touch[0];
		static readonly Switches<int> mouse = new Switches<int>();
		static readonly Switches<KeyCode> keys = new Switches<KeyCode>();
		static readonly Switches<string> buttons = new Switches<string>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		public static Vector3 mousePosition { get; set; }
		public static Vector3 acceleration { get; set; }

		public static void SetTouches(params Touch[] t) { touchList = t == null ? new Touch[0] : (Touch[])t.Clone(); }
		public static Touch[] touches { get { return (Touch[])touchList.Clone(); } }
		public static int touchCount { get { return touchList.Length; } }
		public static Touch GetTouch(int i) { return touchList[i]; }

		public static void SetMouseButton(int button, bool held) { mouse.Set(button, held); }
		public static bool GetMouseButton(int button) { return mouse.Held(button); }
		public static bool GetMouseButtonDown(int button) { return mouse.Down(button); }
		public static bool GetMouseButtonUp(int button) { return mouse.Up(button); }

		public static void SetKey(KeyCode key, bool held) { keys.Set(key, held); }
		public static bool GetKey(KeyCode key) { return keys.Held(key); }
		public static bool GetKeyDown(KeyCode key) { return keys.Down(key); }
		public static bool GetKeyUp(KeyCode key) { return keys.Up(key); }

		public static void SetButton(string name, bool held) { buttons.Set(name, held); }
		/// <summary>
		/// A button that was never set reads false in this stub, unlike Unity, which throws for a
		/// button name missing from its input settings.
		/// </summary>
		public static bool GetButton(string name) { return buttons.Held(name); }
		public static bool GetButtonDown(string name) { return buttons.Down(name); }
		public static bool GetButtonUp(string name) { return buttons.Up(name); }

		public static void SetAxis(string name, float value) { axes[name] = value; }
		/// <summary>
		/// An axis that was never set reads 0 in this stub, unlike Unity, which throws an
		/// ArgumentException for an axis missing from its input settings.
		/// </summary>
		public static float GetAxis(string name) { float v; return axes.TryGetValue(name, out v) ? v : 0f; }

		internal static void EndFrame() { mouse.EndFrame(); keys.EndFrame(); buttons.EndFrame(); }

		internal static void ResetState()
		{
			touchList = new Touch[0];
			mouse.Clear(); keys.Clear(); buttons.Clear(); axes.Clear();
			mousePosition = Vector3.zero; acceleration = Vector3.zero;
		}
	}
}
