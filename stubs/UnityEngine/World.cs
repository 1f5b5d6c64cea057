// Stand-in for the Unity 4 engine, not Unity: the scene behind the stand-in (objects, messages, activation, destroy, cloning).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	internal static class World
	{
		#region State
		internal static readonly List<GameObject> _objects = new List<GameObject>();			// scene objects (assets left out)
		internal static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();	// scripts on scene objects
		internal static readonly List<KeyValuePair<Object, float>> _pendingDestroys = new List<KeyValuePair<Object, float>>();
		[ThreadStatic] internal static GameObject _constructing;
		static int _lastId;
		const BindingFlags _cAll = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> _methods = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();
		static readonly Dictionary<string, Type> _typesByName = new Dictionary<string, Type>();
		static readonly Assembly _engine = typeof(World).Assembly;

		internal static int NextId() { return Interlocked.Increment(ref _lastId); }

		/// The finalizer thread, found once by letting a probe object be finalized.
		static readonly int _finalizerThread = FindFinalizerThread();

		sealed class Probe
		{
			internal static int _thread;
			~Probe() { _thread = Thread.CurrentThread.ManagedThreadId; }
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		static void MakeProbe() { new Probe(); }

		static int FindFinalizerThread()
		{
			MakeProbe();
			GC.Collect();
			GC.WaitForPendingFinalizers();
			return Probe._thread;
		}

		/// True on the finalizer thread (a pool's destructor), where Unity refuses engine calls: they are ignored.
		internal static bool OffThread { get { return _finalizerThread != 0 && Thread.CurrentThread.ManagedThreadId == _finalizerThread; } }
		#endregion

		#region Messages
		/// The methods called `name` (taking at most one parameter) of the most-derived script class that declares one.
		internal static MethodInfo[] Methods(Type type, string name)
		{
			Dictionary<string, MethodInfo[]> byName;
			if (!_methods.TryGetValue(type, out byName)) _methods[type] = byName = new Dictionary<string, MethodInfo[]>();
			MethodInfo[] found;
			if (byName.TryGetValue(name, out found)) return found;
			found = new MethodInfo[0];
			for (Type t = type; t != null && t.Assembly != _engine; t = t.BaseType)
			{
				List<MethodInfo> list = new List<MethodInfo>();
				foreach (MemberInfo m in t.GetMember(name, MemberTypes.Method, _cAll))
				{
					MethodInfo mi = (MethodInfo)m;
					if (!mi.IsGenericMethodDefinition && mi.GetParameters().Length <= 1) list.Add(mi);
				}
				if (list.Count > 0) { found = list.ToArray(); break; }
			}
			byName[name] = found;
			return found;
		}

		/// Calls a message on one script: with the value when the method takes one parameter, without it when it takes none.
		/// Returns false when the script has no such method; `report` logs Unity's error when the method cannot take the call.
		internal static bool Call(Component target, string name, object value, bool report = false)
		{
			MethodInfo[] ms = Methods(target.GetType(), name);
			if (ms.Length == 0) return false;
			MethodInfo pick = null;
			bool withValue = false;
			foreach (MethodInfo m in ms)
			{
				ParameterInfo[] p = m.GetParameters();
				if (p.Length == 1 && value != null && p[0].ParameterType.IsInstanceOfType(value)) { pick = m; withValue = true; break; }
				if (p.Length == 0 && pick == null) pick = m;
			}
			if (pick == null)
			{
				if (report) Debug.LogError("Failed to call function " + name + " of class " + target.GetType().Name + "\n" + (value == null
					? "Calling function " + name + " with no parameters but the function requires 1."
					: "Calling function " + name + " with a " + value.GetType().Name + " parameter that does not match."));
				return report;
			}
			Invoke(target, pick, withValue ? new object[] { value } : null);
			return true;
		}

		internal static void Invoke(Component target, MethodInfo m, object[] args)
		{
			object r;
			try { r = m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return; }
			IEnumerator routine = r as IEnumerator;
			MonoBehaviour mb = target as MonoBehaviour;
			if (routine != null && mb != null) mb.StartCoroutine(routine);
		}

		/// SendMessage and its kin: 0 this object, 1 upwards through the parents, 2 down through the children.
		internal static void Send(GameObject go, string name, object value, SendMessageOptions options, int direction)
		{
			if (go == null) return;
			bool received = false;
			List<GameObject> targets = new List<GameObject>();
			if (direction == 1) for (Transform t = go._transform; t != null; t = t._parent) targets.Add(t.gameObject);
			else if (direction == 2) Collect(go, targets, false);
			else targets.Add(go);
			foreach (GameObject g in targets)
			{
				if (g == null || !g.activeInHierarchy) continue;
				foreach (Component c in g._components.ToArray())
				{
					if (c is MonoBehaviour && !c._destroyed && Call(c, name, value, true)) received = true;
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		/// Sends a message to every script of the object, whether enabled or not (trigger messages go to disabled scripts too).
		internal static void SendToScripts(GameObject go, string name, object value)
		{
			foreach (Component c in go._components.ToArray())
			{
				if (c is MonoBehaviour && !c._destroyed && go.activeInHierarchy) Call(c, name, value);
			}
		}

		/// The object and its descendants, parents first.
		internal static void Collect(GameObject go, List<GameObject> into, bool activeOnly)
		{
			if (activeOnly && !go._activeSelf) return;
			into.Add(go);
			foreach (Transform child in go._transform._children) Collect(child.gameObject, into, activeOnly);
		}

		internal static Type FindType(string className)
		{
			Type found;
			lock (_typesByName)
			{
				if (_typesByName.TryGetValue(className, out found)) return found;
			}
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try { types = a.GetTypes(); }
				catch (ReflectionTypeLoadException e) { types = e.Types; }
				foreach (Type t in types)
				{
					if (t != null && typeof(Component).IsAssignableFrom(t) && (t.Name == className || t.FullName == className))
					{
						found = t;
						if (a != _engine) break;
					}
				}
				if (found != null && a != _engine) break;
			}
			if (found != null) lock (_typesByName) { _typesByName[className] = found; }
			return found;
		}
		#endregion

		#region Components and activation
		internal static Component NewComponent(GameObject go, Type type)
		{
			GameObject before = _constructing;
			_constructing = go;
			Component c;
			try { c = (Component)Activator.CreateInstance(type, true); }
			finally { _constructing = before; }
			c._gameObject = go;
			go._components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && !go._asset) _behaviours.Add(mb);
			return c;
		}

		internal static Component AddComponent(GameObject go, Type type)
		{
			if (go == null || type == null) return null;
			if (type == typeof(Transform)) return go._transform;
			if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
			{
				Debug.LogError("AddComponent: " + type.Name + " is not a component that can be added");
				return null;
			}
			foreach (object a in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type r in ((RequireComponent)a)._types)
				{
					if (r != null && go.GetComponent(r) == null) AddComponent(go, r);
				}
			}
			Component c = NewComponent(go, type);
			if (go.activeInHierarchy) Wake(c);
			return c;
		}

		/// Awake (once) and OnEnable of a script whose object is active in the hierarchy.
		static void Wake(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null || mb._destroyed) return;
			if (!mb._awoken)
			{
				mb._awoken = true;
				Call(mb, "Awake", null);
			}
			if (mb._enabled && !mb._destroyed && mb._gameObject.activeInHierarchy) Call(mb, "OnEnable", null);
		}

		/// The object became active in the hierarchy: its scripts and its active children wake.
		internal static void Activate(GameObject go)
		{
			foreach (Component c in go._components.ToArray())
			{
				if (!go.activeInHierarchy) return;
				Wake(c);
			}
			foreach (Transform child in go._transform._children.ToArray())
			{
				if (child.gameObject._activeSelf && go.activeInHierarchy) Activate(child.gameObject);
			}
		}

		/// The object stops being active in the hierarchy: OnDisable on its enabled scripts, and its coroutines stop.
		internal static void Deactivate(GameObject go)
		{
			foreach (Component c in go._components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb._destroyed) continue;
				Coroutines.StopAll(mb, null);
				if (mb._awoken && mb._enabled) Call(mb, "OnDisable", null);
			}
			foreach (Transform child in go._transform._children.ToArray())
			{
				if (child.gameObject._activeSelf) Deactivate(child.gameObject);
			}
		}

		/// Runs the callbacks a change of activeInHierarchy calls for.
		internal static void ActiveChanged(GameObject go, bool was)
		{
			bool now = go.activeInHierarchy;
			if (now && !was) Activate(go);
			else if (was && !now) Deactivate(go);
		}

		/// Takes an object and its children out of the scene as an asset (a prefab), or puts them back; `was`: active before.
		internal static void SetAsset(GameObject go, bool asset, bool was)
		{
			if (asset && was) Deactivate(go);
			List<GameObject> all = new List<GameObject>();
			Collect(go, all, false);
			foreach (GameObject g in all)
			{
				if (g._asset == asset) continue;
				g._asset = asset;
				if (asset) _objects.Remove(g);
				else _objects.Add(g);
				foreach (Component c in g._components)
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null) continue;
					if (asset) _behaviours.Remove(mb);
					else _behaviours.Add(mb);
				}
			}
			if (!asset && !was && go.activeInHierarchy) Activate(go);
		}
		#endregion

		#region Destroy
		internal static void Destroy(Object obj, float delay)
		{
			if (obj == null || OffThread) return;
			lock (_pendingDestroys) { _pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay)); }
		}

		/// Destroys what is due (at the end of the frame).
		internal static void FlushDestroys(bool all)
		{
			List<Object> due = new List<Object>();
			lock (_pendingDestroys)
			{
				for (int i = 0; i < _pendingDestroys.Count; i++)
				{
					if (all || _pendingDestroys[i].Value <= Time.time)
					{
						due.Add(_pendingDestroys[i].Key);
						_pendingDestroys.RemoveAt(i--);
					}
				}
			}
			foreach (Object o in due) DestroyNow(o);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			GameObject go = obj as GameObject;
			Component c = obj as Component;
			if (go != null) DestroyGameObject(go);
			else if (obj is Transform) Debug.LogError("Destroying the transform component is not allowed.");
			else if (c != null) DestroyComponent(c);
			else obj._destroyed = true;
		}

		static void DestroyGameObject(GameObject go)
		{
			if (go._destroying) return;
			List<GameObject> all = new List<GameObject>();
			Collect(go, all, false);
			foreach (GameObject g in all) g._destroying = true;
			if (go.activeInHierarchy) Deactivate(go);
			foreach (GameObject g in all)
			{
				foreach (Component c in g._components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && !mb._destroyed && mb._awoken) Call(mb, "OnDestroy", null);
				}
			}
			Transform parent = go._transform._parent;
			if (parent != null) parent._children.Remove(go._transform);
			go._transform._parent = null;
			foreach (GameObject g in all)
			{
				g._destroyed = true;
				_objects.Remove(g);
				foreach (Component c in g._components)
				{
					c._destroyed = true;
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null) { _behaviours.Remove(mb); Coroutines.StopAll(mb, null); }
				}
			}
		}

		static void DestroyComponent(Component c)
		{
			if (c._destroyed) return;
			MonoBehaviour mb = c as MonoBehaviour;
			GameObject go = c._gameObject;
			if (mb != null)
			{
				if (mb._destroying) return;
				mb._destroying = true;
				if (mb._awoken && mb._enabled && go != null && go.activeInHierarchy) Call(mb, "OnDisable", null);
				if (mb._awoken) Call(mb, "OnDestroy", null);
				_behaviours.Remove(mb);
				Coroutines.StopAll(mb, null);
			}
			c._destroyed = true;
			if (go != null) go._components.Remove(c);
		}

		/// Destroys every object, assets included, without leaving any behind.
		internal static void DestroyAll()
		{
			for (int pass = 0; pass < 10 && _objects.Count > 0; pass++)
			{
				foreach (GameObject go in _objects.ToArray())
				{
					if (!go._destroyed && go._transform._parent == null) DestroyNow(go);
				}
			}
			foreach (GameObject go in _objects) go._destroyed = true;
			_objects.Clear();
			_behaviours.Clear();
			lock (_pendingDestroys) { _pendingDestroys.Clear(); }
		}
		#endregion

		#region Finding
		/// The GameObject itself, or the GameObject a component is on; null for any other object.
		internal static GameObject GameObjectOf(Object o)
		{
			Component c = o as Component;
			return (object)c != null ? c._gameObject : o as GameObject;
		}

		internal static IEnumerable<Object> Live(Type type)
		{
			foreach (GameObject go in _objects.ToArray())
			{
				if (go._destroyed || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) yield return go;
				foreach (Component c in go._components.ToArray())
				{
					if (!c._destroyed && type.IsInstanceOfType(c)) yield return c;
				}
			}
		}

		/// Components of a type on the scene objects (active or not); the callers pick the live ones.
		internal static List<T> SceneComponents<T>() where T : Component
		{
			List<T> list = new List<T>();
			foreach (GameObject go in _objects)
			{
				if (go._destroyed) continue;
				foreach (Component c in go._components)
				{
					T t = c as T;
					if (t != null && !t._destroyed) list.Add(t);
				}
			}
			return list;
		}

		internal static GameObject Find(string path)
		{
			if (string.IsNullOrEmpty(path)) return null;
			bool rooted = path[0] == '/';
			string[] parts = path.TrimStart('/').Split('/');
			foreach (GameObject go in _objects.ToArray())
			{
				if (go._destroyed || go.name != parts[0] || !go.activeInHierarchy) continue;
				if (rooted && go._transform._parent != null) continue;
				Transform t = go._transform;
				for (int i = 1; i < parts.Length && t != null; i++) t = t.FindChild(parts[i]);
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}
		#endregion

		#region Instantiate
		internal static Object Instantiate(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			if (original == null) throw new ArgumentException("The thing you want to instantiate is null.");
			Component comp = original as Component;
			GameObject source = GameObjectOf(original);
			if (source == null)
			{
				Object copy = original.CloneAsset();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject root = CloneTree(source, null, map);
			root.name = source.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				Component from = pair.Key as Component;
				if (from != null && !(from is Transform)) Serializer.CopyComponent(from, (Component)pair.Value, map);
			}
			if (place)
			{
				root._transform._localPosition = position;
				root._transform._localRotation = rotation;
			}
			else
			{
				root._transform._localPosition = source._transform.position;
				root._transform._localRotation = source._transform.rotation;
			}
			SetAsset(root, false, false);
			return comp != null ? map[comp] : root;
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.name, true);
			map[source] = go;
			map[source._transform] = go._transform;
			go._activeSelf = source._activeSelf;
			go.layer = source.layer;
			go.tag = source.tag;
			go.hideFlags = source.hideFlags;
			Transform t = go._transform, st = source._transform;
			t._localPosition = st._localPosition;
			t._localRotation = st._localRotation;
			t._localScale = st._localScale;
			if (parent != null)
			{
				t._parent = parent;
				parent._children.Add(t);
			}
			foreach (Component c in source._components)
			{
				if (c is Transform || c._destroyed) continue;
				map[c] = NewComponent(go, c.GetType());
			}
			foreach (Transform child in st._children) CloneTree(child.gameObject, t, map);
			return go;
		}
		#endregion
	}

	/// Copies a component's fields the way Unity's serialisation does: public fields and [SerializeField] ones of types
	/// Unity saves; references to objects inside the cloned hierarchy point at the clones. Engine components copy their state.
	internal static class Serializer
	{
		const BindingFlags _cFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static void CopyComponent(Component from, Component to, Dictionary<Object, Object> map)
		{
			Behaviour b = from as Behaviour;
			if (b != null) ((Behaviour)to)._enabled = b._enabled;
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				bool engine = t.Assembly == typeof(Serializer).Assembly;
				foreach (FieldInfo f in t.GetFields(_cFields))
				{
					if (engine)
					{
						// Fields of a generic collection type on engine components are not copied,
						// so the clone keeps whatever its own constructor put there; Unity carries
						// an engine component's whole state into the clone.
						if (!IsCollection(f.FieldType)) f.SetValue(to, Remap(f.GetValue(from), map, true));
					}
					else if (Saved(f)) f.SetValue(to, Copy(f.GetValue(from), f.FieldType, map, 0));
				}
			}
		}

		static bool IsCollection(Type t) { return t.IsGenericType && typeof(IEnumerable).IsAssignableFrom(t); }

		static bool Saved(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
			if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) return false;
			return Savable(f.FieldType, true);
		}

		static bool Savable(Type t, bool allowCollection)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return allowCollection && t.GetArrayRank() == 1 && Savable(t.GetElementType(), false);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return allowCollection && Savable(t.GetGenericArguments()[0], false);
			if (t.IsValueType && t.Assembly == typeof(Serializer).Assembly) return true;
			// the game's own [Serializable] classes and structs; not the framework's
			string assembly = t.Assembly.GetName().Name;
			if (t.Assembly == typeof(object).Assembly || assembly.StartsWith("System") || assembly.StartsWith("Microsoft")) return false;
			return !t.IsAbstract && !t.IsGenericType && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t);
		}

		static object Remap(object value, Dictionary<Object, Object> map, bool cloneArrays)
		{
			Object o = value as Object;
			Object to;
			if ((object)o != null && map.TryGetValue(o, out to)) return to;
			Array a = value as Array;
			// Only arrays of reference elements are cloned; an array of value-type elements (a
			// Vector3[], say) is handed back as it is, so the original and the clone share one
			// array, whereas Unity gives each instance its own data.
			if (a != null && cloneArrays && !a.GetType().GetElementType().IsValueType)
			{
				Array copy = (Array)a.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map, false), i);
				return copy;
			}
			return value;
		}

		static object Copy(object value, Type type, Dictionary<Object, Object> map, int depth)
		{
			if (type.IsPrimitive || type.IsEnum) return value;
			if (type == typeof(string)) return value ?? "";
			if (typeof(Object).IsAssignableFrom(type)) return Remap(value, map, false);
			if (type.IsArray)
			{
				Type e = type.GetElementType();
				Array src = value as Array;
				Array dst = Array.CreateInstance(e, src == null ? 0 : src.Length);
				for (int i = 0; i < dst.Length; i++) dst.SetValue(Copy(src.GetValue(i), e, map, depth), i);
				return dst;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type e = type.GetGenericArguments()[0];
				IList dst = (IList)Activator.CreateInstance(type);
				if (value != null) foreach (object item in (IList)value) dst.Add(Copy(item, e, map, depth));
				return dst;
			}
			if (type.IsValueType && type.Assembly == typeof(Serializer).Assembly) return value;
			if (depth > 7) return type.IsValueType ? value : null;
			object result = value != null && type.IsValueType ? value : Activator.CreateInstance(type, true);
			if (value == null) return result;
			for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(_cFields))
				{
					if (Saved(f)) f.SetValue(result, Copy(f.GetValue(value), f.FieldType, map, depth + 1));
				}
			}
			return result;
		}
	}
}
