// Stand-in for the Unity 4 engine, not Unity: Object (identity, destroyed == null, Destroy, Instantiate, finding) and attributes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Object
	{
		internal int _id;
		internal bool _destroyed;
		internal string _objectName = "";

		public Object() { _id = World.NextId(); }

		public string name
		{
			get
			{
				Component c = this as Component;
				return c != null && (object)c._gameObject != null ? c._gameObject._objectName : _objectName;
			}
			set
			{
				Component c = this as Component;
				if (c != null && (object)c._gameObject != null) c._gameObject._objectName = value;
				else _objectName = value;
			}
		}
		public HideFlags hideFlags { get; set; }
		public int GetInstanceID() { return _id; }

		/// A copy of a plain asset (not a GameObject or Component) for Instantiate.
		internal virtual Object CloneAsset()
		{
			// MemberwiseClone is shallow, so arrays and other reference fields of the copy share
			// their objects with the original; Unity copies an asset through its serialised data,
			// so such fields are new in the clone.
			Object copy = (Object)MemberwiseClone();
			copy._id = World.NextId();
			return copy;
		}

		public static void Destroy(Object obj) { World.Destroy(obj, 0f); }
		public static void DestroyImmediate(Object obj)
		{
			if (!World.OffThread) World.DestroyNow(obj);
		}
		public static void DontDestroyOnLoad(Object target)
		{
			Component c = target as Component;
			GameObject go = c != null ? c._gameObject : target as GameObject;
			if (go != null) go._dontDestroy = true;
		}
		public static Object Instantiate(Object original) { return World.Instantiate(original, false, Vector3.zero, Quaternion.identity); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return World.Instantiate(original, true, position, rotation); }
		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in World.Live(type)) return o;
			return null;
		}
		public static Object[] FindObjectsOfType(Type type) { return new List<Object>(World.Live(type)).ToArray(); }
		public static Object[] FindSceneObjectsOfType(Type type) { return FindObjectsOfType(type); }

		static bool IsNull(Object o) { return (object)o == null || o._destroyed; }
		public static implicit operator bool(Object exists) { return !IsNull(exists); }
		public static bool operator ==(Object x, Object y)
		{
			if ((object)x == null || (object)y == null) return IsNull(x) && IsNull(y);
			return ReferenceEquals(x, y);
		}
		public static bool operator !=(Object x, Object y) { return !(x == y); }
		public override bool Equals(object o)
		{
			Object other = o as Object;
			if (o != null && (object)other == null) return false;
			return this == other;
		}
		public override int GetHashCode() { return _id; }
		public override string ToString() { return IsNull(this) ? "null" : name + " (" + GetType().FullName + ")"; }
	}

	/// <summary>
	/// Only some of Unity's flags are named here; HideInInspector and NotEditable are missing.
	/// </summary>
	public enum HideFlags { HideInHierarchy = 1, DontSave = 4, HideAndDontSave = 13 }
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	[AttributeUsage(AttributeTargets.Field)] public sealed partial class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public sealed partial class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed partial class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed partial class RequireComponent : Attribute
	{
		internal readonly Type[] _types;
		/// <summary>
		/// Only the one-type form exists here; Unity's RequireComponent also takes two or three
		/// types in one attribute.
		/// </summary>
		public RequireComponent(Type requiredComponent) { _types = new[] { requiredComponent }; }
	}
}
