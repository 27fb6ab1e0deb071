using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// The host's part for the tests: a fresh scene per test, scene building in code, frames and input.
public static class World {
	static Dictionary<FieldInfo, object> s_Statics;

	// Clears the engine, the saved prefs and every static of the game's code back to its first value.
	public static void New() {
		Engine.Reset();
		PlayerPrefs.DeleteAll();
		UnityEngine.Random.InitState(1);
		Screen.width = 1024; Screen.height = 768;
		if(s_Statics == null) {
			s_Statics = new Dictionary<FieldInfo, object>();
			foreach(Type t in typeof(Response).Assembly.GetTypes()) {
				if(t.IsGenericTypeDefinition) continue;
				RuntimeHelpers.RunClassConstructor(t.TypeHandle);
				foreach(FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
					if(!f.IsLiteral && !f.IsInitOnly) s_Statics[f] = Copy(f.GetValue(null));
			}
		}
		else foreach(var p in s_Statics) p.Key.SetValue(null, Copy(p.Value));
	}
	static object Copy(object v) {
		if(v is Array a) return a.Clone();
		if(v is IList l && v.GetType().IsGenericType) return Activator.CreateInstance(v.GetType(), l);
		return v;
	}

	public static GameObject Make(string name, Vector3 position) {
		var go = new GameObject(name);
		go.transform.position = position;
		return go;
	}
	public static T Add<T>(string name, Vector3 position = default) where T : Component {
		return Make(name, position).AddComponent<T>();
	}
	public static void Run(int frames) { Engine.Frames(frames); }

	// A mouse click at a GUI point (y down), released in the next frame.
	public static void Click(Vector2 guiPoint) {
		Input.mousePosition = new Vector3(guiPoint.x, Screen.height - guiPoint.y, 0f);
		Input.SetMouseButton(0, true);
		Engine.Frame();
		Input.SetMouseButton(0, false);
		Engine.Frame();
	}
	public static void Click(Rect guiRect) { Click(new Vector2(guiRect.x + guiRect.width / 2f, guiRect.y + guiRect.height / 2f)); }
}
