// Stand-in for the Unity engine (not the engine itself): attributes and small enums the scripts use.
using System;

namespace UnityEngine {
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute {
		public AddComponentMenu(string menuName) { }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute {
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HeaderAttribute : Attribute {
		/// <summary>
		/// Takes no PropertyAttribute base and drops the text, which Unity's HeaderAttribute keeps
		/// in its header field.
		/// </summary>
		public HeaderAttribute(string header) { }
	}

	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
}

namespace UnityEngine.Serialization {
	[AttributeUsage(AttributeTargets.Field)]
	public class FormerlySerializedAsAttribute : System.Attribute {
		public FormerlySerializedAsAttribute(string oldName) { }
	}
}
