// Stand-in for the Unity 4 engine, not Unity: GameObject, Component, Behaviour and MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed partial class GameObject : Object
	{
		internal readonly List<Component> _components = new List<Component>();
		internal Transform _transform;
		internal bool _activeSelf = true, _asset, _dontDestroy, _destroying;
		int _layer;
		string _tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		internal GameObject(string name, bool asset)
		{
			this.name = name;
			_asset = asset;
			if (!asset) World._objects.Add(this);
			_transform = (Transform)World.NewComponent(this, typeof(Transform));
		}

		public Transform transform { get { return _transform; } }
		public int layer
		{
			get { return _layer; }
			set
			{
				if (value < 0 || value > 31) Debug.LogError("A game object can only be in one layer. The layer needs to be in the range [0...31]");
				else _layer = value;
			}
		}
		/// <summary>
		/// Any string is accepted as a tag here, with null becoming Untagged; Unity gives an error
		/// for a tag not defined in its tag manager, both here and in CompareTag.
		/// </summary>
		public string tag { get { return _tag; } set { _tag = value ?? "Untagged"; } }
		public bool CompareTag(string tag) { return _tag == tag; }
		public bool activeSelf { get { return _activeSelf; } }
		public bool activeInHierarchy
		{
			get
			{
				if (_destroyed) return false;
				for (Transform t = _transform; t != null; t = t._parent)
				{
					if (!t._gameObject._activeSelf || t._gameObject._asset) return false;
				}
				return true;
			}
		}
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }

		public void SetActive(bool value)
		{
			if (_destroyed || _activeSelf == value) return;
			bool was = activeInHierarchy;
			_activeSelf = value;
			World.ActiveChanged(this, was);
		}

		#region Components
		public Component GetComponent(Type type)
		{
			foreach (Component c in _components)
			{
				if (!c._destroyed && type.IsInstanceOfType(c)) return c;
			}
			return null;
		}
		public T GetComponent<T>() where T : Component { return GetComponent(typeof(T)) as T; }
		public Component[] GetComponents(Type type)
		{
			List<Component> list = new List<Component>();
			foreach (Component c in _components)
			{
				if (!c._destroyed && type.IsInstanceOfType(c)) list.Add(c);
			}
			return list.ToArray();
		}
		public T[] GetComponents<T>() where T : Component { return Cast<T>(GetComponents(typeof(T))); }
		public Component GetComponentInChildren(Type type)
		{
			if (activeInHierarchy)
			{
				Component c = GetComponent(type);
				if (c != null) return c;
			}
			foreach (Transform child in _transform._children)
			{
				Component c = child._gameObject.GetComponentInChildren(type);
				if (c != null) return c;
			}
			return null;
		}
		public T GetComponentInChildren<T>() where T : Component { return GetComponentInChildren(typeof(T)) as T; }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			List<GameObject> all = new List<GameObject>();
			World.Collect(this, all, false);
			List<Component> list = new List<Component>();
			foreach (GameObject go in all)
			{
				if (includeInactive || go.activeInHierarchy) list.AddRange(go.GetComponents(type));
			}
			return list.ToArray();
		}
		public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component { return Cast<T>(GetComponentsInChildren(typeof(T), includeInactive)); }
		internal static T[] Cast<T>(Component[] all) where T : Component
		{
			T[] result = new T[all.Length];
			for (int i = 0; i < all.Length; i++) result[i] = (T)all[i];
			return result;
		}

		public T AddComponent<T>() where T : Component { return (T)World.AddComponent(this, typeof(T)); }
		public Component AddComponent(Type componentType) { return World.AddComponent(this, componentType); }
		public Component AddComponent(string className)
		{
			Type t = World.FindType(className);
			if (t == null) Debug.LogError("AddComponent asking for invalid class name '" + className + "'");
			return World.AddComponent(this, t);
		}
		#endregion

		#region Messages
		public void SendMessage(string methodName) { World.Send(this, methodName, null, SendMessageOptions.RequireReceiver, 0); }
		public void SendMessage(string methodName, object value) { World.Send(this, methodName, value, SendMessageOptions.RequireReceiver, 0); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { World.Send(this, methodName, value, options, 0); }
		public void SendMessage(string methodName, SendMessageOptions options) { World.Send(this, methodName, null, options, 0); }
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) { World.Send(this, methodName, value, options, 1); }
		#endregion

		public static GameObject Find(string name) { return World.Find(name); }
	}

	public partial class Component : Object
	{
		internal GameObject _gameObject;

		/// <summary>
		/// No warning is given for a component made with new; Unity warns when a MonoBehaviour is
		/// created that way instead of through AddComponent.
		/// </summary>
		public Component() { _gameObject = World._constructing; }

		public GameObject gameObject { get { return _gameObject; } }
		public Transform transform { get { return _gameObject == null ? null : _gameObject._transform; } }
		public string tag { get { return _gameObject.tag; } set { _gameObject.tag = value; } }
		public bool CompareTag(string tag) { return _gameObject.CompareTag(tag); }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }

		public T GetComponent<T>() where T : Component { return _gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return _gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponents<T>() where T : Component { return _gameObject.GetComponents<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component { return _gameObject.GetComponentsInChildren<T>(includeInactive); }

		public void SendMessage(string methodName) { _gameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, SendMessageOptions options) { _gameObject.SendMessage(methodName, options); }
	}

	public partial class Behaviour : Component
	{
		internal bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (mb != null && mb._awoken && !_destroyed && _gameObject != null && _gameObject.activeInHierarchy)
					World.Call(mb, value ? "OnEnable" : "OnDisable", null);
			}
		}
	}

	public partial class MonoBehaviour : Behaviour
	{
		internal bool _awoken, _started, _destroying;

		public Coroutine StartCoroutine(IEnumerator routine) { return Coroutines.Start(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			foreach (System.Reflection.MethodInfo m in World.Methods(GetType(), methodName))
			{
				if (!typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) continue;
				int n = m.GetParameters().Length;
				if (n == 0 || value != null)
				{
					IEnumerator routine;
					try { routine = (IEnumerator)m.Invoke(this, n == 0 ? null : new[] { value }); }
					catch (System.Reflection.TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
					return Coroutines.Start(this, routine, methodName);
				}
			}
			Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
			return null;
		}
		public void StopCoroutine(string methodName) { Coroutines.StopAll(this, methodName); }
	}
}
