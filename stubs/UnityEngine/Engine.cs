// Stand-in for the Unity engine (not the engine itself): the frame loop a host drives, with Time and Screen.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public static class Time {
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		/// <summary>
		/// Returns the frame's own dt in this stub; in Unity fixedDeltaTime is a separate, settable
		/// fixed step.
		/// </summary>
		public static float fixedDeltaTime { get { return deltaTime; } }
		public static int frameCount { get; internal set; }
	}

	public static class Screen {
		/// <summary>
		/// Plain fields the host can set, where Unity's Screen.width and Screen.height are
		/// read-only properties giving the actual resolution.
		/// </summary>
		public static int width = 1024;
		public static int height = 768;
	}

	// The host's part: a test or the example builds a scene in code, then calls Frame() once per frame.
	public static class Engine {
		static readonly List<GameObject> s_Objects = new List<GameObject>();
		static readonly List<KeyValuePair<Object, float>> s_Destroys = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();

		internal static void Register(GameObject go) { s_Objects.Add(go); }
		internal static List<GameObject> AllGameObjects() { return new List<GameObject>(s_Objects); }
		internal static List<T> ActiveComponents<T>() where T : Component {
			var list = new List<T>();
			foreach(GameObject go in s_Objects)
				if(go.activeInHierarchy)
					foreach(Component c in go.m_Components)
						if(c is T t && !c.m_Destroyed) list.Add(t);
			return list;
		}

		// Runs one frame: FixedUpdate, physics, Update, LateUpdate, engine clocks, OnGUI, destroys, level loads.
		public static void Frame(float dt = 0.02f) {
			Time.deltaTime = dt;
			Time.time += dt;
			Time.frameCount++;
			StartPending();
			// FixedUpdate runs exactly once per frame with the frame's dt here; Unity runs it zero
			// or more times per frame on its fixed step.
			Call("FixedUpdate");
			Physics.Simulate(dt);
			StartPending();
			Call("Update");
			Call("LateUpdate");
			foreach(Component c in ActiveComponents<Component>()) if(!c.m_Destroyed) c.EngineTick(dt);
			GUI.RunFrame(() => Call("OnGUI"));
			ProcessDestroys();
			Application.ProcessPendingLoad();
			Input.EndFrame();
		}
		public static void Frames(int count, float dt = 0.02f) { for(int i = 0; i < count; i++) Frame(dt); }

		// Destroys every object and clears the engine's state, for a fresh scene.
		public static void Reset() {
			foreach(GameObject go in AllGameObjects()) if(go.transform.parent == null) DestroyNow(go);
			s_Objects.Clear();
			s_Destroys.Clear();
			Time.time = 0f; Time.deltaTime = 0f; Time.frameCount = 0;
			Input.ResetState();
			GUI.ResetState();
			Application.ResetState();
			Physics.ResetState();
		}

		static void Call(string method) {
			foreach(Behaviour b in ActiveComponents<MonoBehaviour>()) {
				if(b.m_Destroyed || !b.m_Enabled || !b.m_Started || !b.gameObject.activeInHierarchy) continue;
				Invoke(b, method);
			}
		}
		static void StartPending() {
			foreach(Behaviour b in ActiveComponents<MonoBehaviour>()) {
				if(b.m_Started || !b.m_Enabled || b.m_Destroyed || !b.gameObject.activeInHierarchy) continue;
				if(!b.m_Awoken) AwakeComponent(b);
				b.m_Started = true;
				Invoke(b, "Start");
			}
		}
		static void Invoke(Component c, string method) {
			MethodInfo m = FindMethod(c.GetType(), method, 0);
			if(m == null) return;
			// A script's exception is rethrown and ends the frame here; Unity logs it and goes on
			// with the other scripts.
			try { m.Invoke(c, null); }
			catch(TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
		}

		internal static void AwakeComponent(Component c) {
			if(c.m_Awoken) return;
			c.m_Awoken = true;
			// Only Awake is sent here; Unity follows Awake with OnEnable on an enabled component.
			if(c is MonoBehaviour) Invoke(c, "Awake");
		}
		internal static void AwakeHierarchy(GameObject go) {
			if(!go.activeInHierarchy) return;
			foreach(Component c in go.m_Components.ToArray()) if(!c.m_Destroyed) AwakeComponent(c);
			foreach(Transform child in go.transform.m_Children.ToArray()) AwakeHierarchy(child.gameObject);
		}

		// The method a message or engine call reaches: declared on the type or a base, public or private.
		internal static MethodInfo FindMethod(Type type, string name, int maxParams) {
			string key = type.FullName + ":" + name + ":" + maxParams;
			if(s_Methods.TryGetValue(key, out var found)) return found;
			for(Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
				foreach(MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if(m.Name == name && m.GetParameters().Length <= maxParams && !m.IsGenericMethod && (found == null || m.GetParameters().Length > found.GetParameters().Length))
						found = m;
			return s_Methods[key] = found;
		}
		internal static MethodInfo FindMessage(Type type, string name, object value) {
			MethodInfo m = FindMethod(type, name, 1);
			if(m == null || m.GetParameters().Length == 0 || value == null) return m;
			Type p = m.GetParameters()[0].ParameterType;
			return p.IsInstanceOfType(value) || Convert(value, p) != null ? m : null;
		}
		internal static object Convert(object value, Type to) {
			if(value == null) return to.IsValueType ? Activator.CreateInstance(to) : null;
			if(to.IsInstanceOfType(value)) return value;
			if(value is IConvertible && to.IsPrimitive) {
				try { return System.Convert.ChangeType(value, to); } catch(Exception) { }
			}
			return null;
		}

		internal static void BroadcastAll(string message, object arg) {
			foreach(GameObject go in AllGameObjects()) if(!go.m_Destroyed) go.Deliver(message, arg);
		}

		internal static void ScheduleDestroy(Object obj, float t) {
			foreach(var p in s_Destroys) if(ReferenceEquals(p.Key, obj) && t <= 0f) return;
			s_Destroys.Add(new KeyValuePair<Object, float>(obj, t <= 0f ? -1f : Time.time + t));
		}
		static void ProcessDestroys() {
			var due = new List<Object>();
			for(int i = s_Destroys.Count - 1; i >= 0; i--)
				if(s_Destroys[i].Value <= Time.time) { due.Insert(0, s_Destroys[i].Key); s_Destroys.RemoveAt(i); }
			foreach(Object o in due) if(!o.m_Destroyed) DestroyNow(o);
		}
		internal static void DestroyNow(Object obj) {
			if(obj is GameObject go) {
				foreach(Transform child in go.transform.m_Children.ToArray()) DestroyNow(child.gameObject);
				foreach(Component c in go.m_Components.ToArray()) if(!(c is Transform)) DestroyNow(c);
				go.transform.AttachRaw(null);
				go.transform.m_Destroyed = true;
				go.m_Destroyed = true;
				s_Objects.Remove(go);
			}
			else if(obj is Component c) {
				if(c is Transform) { DestroyNow(c.gameObject); return; }
				if(c is MonoBehaviour && c.m_Awoken) Invoke(c, "OnDestroy");
				c.m_Destroyed = true;
				c.gameObject.m_Components.Remove(c);
			}
			else obj.m_Destroyed = true;
		}

		internal static void DestroyAllExceptKept() {
			foreach(GameObject go in AllGameObjects())
				if(!go.m_Destroyed && go.transform.parent == null && !go.m_KeepOnLoad) DestroyNow(go);
		}
	}
}
