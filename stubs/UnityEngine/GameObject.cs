// Stand-in for the Unity engine (not the engine itself): GameObject with components, tags, layers, activation and messages.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public sealed class GameObject : Object {
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_Active = true;
		internal bool m_KeepOnLoad;
		Transform m_Transform;
		string m_Tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		public GameObject(string name, params Type[] components) : this(name, true) {
			foreach(Type t in components) AddComponent(t);
		}
		internal GameObject(string name, bool register) {
			this.name = name;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			Engine.Register(this);
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any string is accepted as a tag in this stub and null becomes "Untagged"; Unity instead
		/// reports an error when the tag is not defined in its tag manager.
		/// </summary>
		public string tag { get { return m_Tag; } set { m_Tag = value ?? "Untagged"; } }
		/// <summary>
		/// Any int is stored as the layer here, while Unity only accepts layers 0 to 31 and logs an
		/// error otherwise.
		/// </summary>
		public int layer { get; set; }
		public bool CompareTag(string t) { return m_Tag == t; }
		public bool activeSelf { get { return m_Active; } }
		public bool activeInHierarchy {
			get { return m_Active && !m_Destroyed && (m_Transform.parent == null || m_Transform.parent.gameObject.activeInHierarchy); }
		}
		/// <summary>
		/// Setting false only clears the flag in this stub; Unity also calls OnDisable on the
		/// enabled scripts of this object and its active children.
		/// </summary>
		public void SetActive(bool value) {
			if(m_Active == value) return;
			m_Active = value;
			if(value) Engine.AwakeHierarchy(this);
		}

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type) {
			// Only the first type named by each RequireComponent is added here; Unity also adds
			// its second and third types.
			foreach(RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				if(rc.m_Type0 != null && GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
			var c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = this;
			m_Components.Add(c);
			if(activeInHierarchy) Engine.AwakeComponent(c);
			return c;
		}

		public Component GetComponent(Type type) {
			foreach(Component c in m_Components)
				if(!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Component GetComponent(string type) {
			foreach(Component c in m_Components)
				if(!c.m_Destroyed && c.GetType().Name == type) return c;
			return null;
		}
		public T[] GetComponents<T>() where T : Component {
			var list = new List<T>();
			foreach(Component c in m_Components)
				if(!c.m_Destroyed && c is T t) list.Add(t);
			return list.ToArray();
		}
		public Component GetComponentInChildren(Type type) {
			if(!activeInHierarchy) return null;
			Component c = GetComponent(type);
			if(c != null) return c;
			foreach(Transform child in m_Transform.m_Children) {
				c = child.gameObject.GetComponentInChildren(type);
				if(c != null) return c;
			}
			return null;
		}
		public T GetComponentInChildren<T>() where T : Component { return (T)GetComponentInChildren(typeof(T)); }
		public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component {
			var list = new List<T>();
			Collect(this, includeInactive, list);
			return list.ToArray();
		}
		static void Collect<T>(GameObject go, bool includeInactive, List<T> list) where T : Component {
			if(!includeInactive && !go.activeInHierarchy) return;
			list.AddRange(go.GetComponents<T>());
			foreach(Transform child in go.m_Transform.m_Children) Collect(child.gameObject, includeInactive, list);
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) {
			if(!Deliver(methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object value) { BroadcastMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object value, SendMessageOptions options) {
			if(!Broadcast(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}
		static bool Broadcast(GameObject go, string methodName, object value) {
			bool got = go.Deliver(methodName, value);
			foreach(Transform child in go.m_Transform.m_Children.ToArray())
				got |= Broadcast(child.gameObject, methodName, value);
			return got;
		}

		// Calls the named method on every script of this object; messages are not sent to inactive objects.
		internal bool Deliver(string methodName, object value) {
			if(!activeInHierarchy) return false;
			bool got = false;
			foreach(Component c in m_Components.ToArray()) {
				if(!(c is MonoBehaviour) || c.m_Destroyed) continue;
				MethodInfo m = Engine.FindMessage(c.GetType(), methodName, value);
				if(m == null) continue;
				got = true;
				ParameterInfo[] ps = m.GetParameters();
				object[] args = ps.Length == 0 ? null : new object[] { Engine.Convert(value, ps[0].ParameterType) };
				try { m.Invoke(c, args); }
				catch(TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
			}
			return got;
		}

		public static GameObject Find(string name) {
			if(name.Contains("/")) {
				string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
				foreach(GameObject go in Engine.AllGameObjects())
					if(go.activeInHierarchy && go.transform.parent == null && go.name == parts[0]) {
						Transform t = go.transform.Find(parts[1]);
						if(t != null) return t.gameObject;
					}
				return null;
			}
			foreach(GameObject go in Engine.AllGameObjects())
				if(go.activeInHierarchy && go.name == name) return go;
			return null;
		}
		public static GameObject FindWithTag(string tag) {
			GameObject[] all = FindGameObjectsWithTag(tag);
			return all.Length > 0 ? all[0] : null;
		}
		public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }
		/// <summary>
		/// Tags are matched as plain strings here, so a tag that is not defined gives an empty
		/// array (and null from FindWithTag), unlike Unity, which throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) {
			var list = new List<GameObject>();
			foreach(GameObject go in Engine.AllGameObjects())
				if(go.activeInHierarchy && go.m_Tag == tag) list.Add(go);
			return list.ToArray();
		}
	}
}
