// Stand-in for the Unity engine (not the engine itself): the base Object with destroy, instantiate, find and null-equality.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		internal bool m_Destroyed;
		string m_Name = "";
		static int s_NextId = 1;
		readonly int m_Id = s_NextId++;

		public virtual string name { get { return m_Name; } set { m_Name = value; } }
		public int GetInstanceID() { return m_Id; }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		static bool IsNull(Object o) { return (object)o == null || o.m_Destroyed; }
		public static bool operator ==(Object a, Object b) {
			bool an = IsNull(a), bn = IsNull(b);
			if(an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return o == null ? m_Destroyed : ReferenceEquals(this, o); }
		public override int GetHashCode() { return m_Id; }

		// Destroy takes effect at the end of the frame (or after t seconds).
		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) {
			if(IsNull(obj)) return;
			Engine.ScheduleDestroy(obj, t);
		}
		public static void DestroyImmediate(Object obj) {
			if(!IsNull(obj)) Engine.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if(go != null) go.transform.root.gameObject.m_KeepOnLoad = true;
		}

		public static Object[] FindObjectsOfType(Type type) {
			var found = new List<Object>();
			foreach(GameObject go in Engine.AllGameObjects()) {
				if(!go.activeInHierarchy) continue;
				if(type.IsInstanceOfType(go)) found.Add(go);
				foreach(Component c in go.m_Components)
					if(type.IsInstanceOfType(c)) found.Add(c);
			}
			Object[] arr = (Object[])Array.CreateInstance(type, found.Count);
			for(int i = 0; i < arr.Length; i++) arr[i] = found[i];
			return arr;
		}
		public static Object FindObjectOfType(Type type) {
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}

		/// <summary>
		/// Only GameObjects and Components can be cloned in this stub and any other Object throws
		/// ArgumentException, whereas Unity also clones other objects such as materials.
		/// </summary>
		public static Object Instantiate(Object original) {
			if(original is GameObject go) return Clone(go, go.transform.position, go.transform.rotation);
			if(original is Component c) {
				var map = new Dictionary<Object, Object>();
				GameObject clone = CloneGameObject(c.gameObject, null, map);
				Finish(clone, map, c.transform.position, c.transform.rotation);
				return map[c];
			}
			throw new ArgumentException("Instantiate: unsupported " + original);
		}
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			GameObject go = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			GameObject clone = CloneGameObject(go, null, map);
			Finish(clone, map, position, rotation);
			return original is GameObject ? clone : map[original];
		}

		static GameObject Clone(GameObject go, Vector3 pos, Quaternion rot) {
			var map = new Dictionary<Object, Object>();
			GameObject clone = CloneGameObject(go, null, map);
			Finish(clone, map, pos, rot);
			return clone;
		}

		static GameObject CloneGameObject(GameObject src, Transform parent, Dictionary<Object, Object> map) {
			var dst = new GameObject(parent == null ? src.name + "(Clone)" : src.name, false);
			dst.tag = src.tag; dst.layer = src.layer; dst.m_Active = src.m_Active;
			map[src] = dst; map[src.transform] = dst.transform;
			Transform t = dst.transform;
			if(parent != null) t.AttachRaw(parent);
			t.m_LocalPosition = src.transform.m_LocalPosition;
			t.m_LocalRotation = src.transform.m_LocalRotation;
			t.m_LocalScale = src.transform.m_LocalScale;
			foreach(Component c in src.m_Components) {
				if(c is Transform) continue;
				var nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.m_GameObject = dst;
				dst.m_Components.Add(nc);
				map[c] = nc;
			}
			foreach(Transform child in src.transform.m_Children)
				CloneGameObject(child.gameObject, t, map);
			return dst;
		}

		static void Finish(GameObject clone, Dictionary<Object, Object> map, Vector3 pos, Quaternion rot) {
			foreach(var pair in new List<KeyValuePair<Object, Object>>(map)) {
				if(pair.Key is Component src && !(src is Transform)) {
					CopyFields(src, pair.Value, map);
					((Component)pair.Value).OnCloned(src);
				}
			}
			clone.transform.position = pos;
			clone.transform.rotation = rot;
			Engine.AwakeHierarchy(clone);
		}

		static readonly Dictionary<Type, List<FieldInfo>> s_Fields = new Dictionary<Type, List<FieldInfo>>();
		static List<FieldInfo> FieldsOf(Type t) {
			if(s_Fields.TryGetValue(t, out var list)) return list;
			list = new List<FieldInfo>();
			for(Type x = t; x != null && x != typeof(Component) && x != typeof(Object) && x != typeof(object); x = x.BaseType) {
				if(x == typeof(Behaviour)) continue;
				foreach(FieldInfo f in x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					list.Add(f);
			}
			s_Fields[t] = list;
			return list;
		}

		/// <summary>
		/// Every instance field, private and non-serialized ones included, is copied to the clone
		/// here, while Unity's Instantiate copies only the fields it serializes.
		/// </summary>
		static void CopyFields(object src, object dst, Dictionary<Object, Object> map) {
			foreach(FieldInfo f in FieldsOf(src.GetType()))
				f.SetValue(dst, CopyValue(f.GetValue(src), map));
			if(src is Behaviour b) ((Behaviour)dst).m_Enabled = b.m_Enabled;
		}

		static object CopyValue(object v, Dictionary<Object, Object> map) {
			if(v == null) return null;
			if(v is Object o) return map.TryGetValue(o, out var m) ? m : o;
			Type t = v.GetType();
			if(t.IsValueType || v is string || v is Delegate) return v;
			if(v is Array a) {
				Array na = Array.CreateInstance(t.GetElementType(), a.Length);
				for(int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
				return na;
			}
			if(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				var nl = (IList)Activator.CreateInstance(t);
				foreach(object e in (IList)v) nl.Add(CopyValue(e, map));
				return nl;
			}
			if(t.IsDefined(typeof(SerializableAttribute), false) && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null) {
				object n = Activator.CreateInstance(t, true);
				for(Type x = t; x != null && x != typeof(object); x = x.BaseType)
					foreach(FieldInfo f in x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						f.SetValue(n, CopyValue(f.GetValue(v), map));
				return n;
			}
			return v;
		}
	}
}
