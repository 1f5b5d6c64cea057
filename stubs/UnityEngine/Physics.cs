// Stand-in for the Unity 4 engine, not Unity: colliders as world-space boxes, trigger messages, raycasts and layers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Collider : Component
	{
		bool _enabled = true;
		public bool enabled { get { return _enabled; } set { _enabled = value; } }
		public bool isTrigger { get; set; }
		/// World-space box: a plain Collider is the unit cube of its transform.
		public virtual Bounds bounds { get { return transform.WorldBox(new Bounds(Vector3.zero, Vector3.one)); } }
		public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.ClosestPoint(position); }

		/// Takes part in physics: enabled, on an active scene object.
		internal bool Live { get { return _enabled && !_destroyed && _gameObject.activeInHierarchy; } }
	}

	public partial class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		Vector3 _size = Vector3.one;
		public Vector3 size { get { return _size; } set { _size = value; } }
		public override Bounds bounds { get { return transform.WorldBox(new Bounds(center, _size)); } }
	}

	public partial struct RaycastHit
	{
		internal Collider _collider;
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get { return _collider; } }
	}

	public partial struct LayerMask
	{
		static readonly string[] _names =
		{
			"Default", "TransparentFX", "Ignore Raycast", null, "Water", null, null, null,
			"GUI", "Environment", "Actor", "NavMesh", "Sith", "Jedi", "BuildPoint", "Collateral",
			"Triggers", "PathBlocker", "Walls", "UnitClickBox", "GUIBake", "InvisibleWalls"
		};
		int _mask;
		/// The project's layers (numbered as GlobalDefines.GameDefines has them); a number given as text is itself.
		public static int NameToLayer(string layerName)
		{
			int n = Array.IndexOf(_names, layerName);
			if (n >= 0) return n;
			// A number written as text counts as that layer here, so "5" gives 5; Unity's
			// NameToLayer looks up layer names only and gives -1 for a name that no layer has.
			return int.TryParse(layerName, out n) && n >= 0 && n < 32 ? n : -1;
		}
		public static implicit operator int(LayerMask mask) { return mask._mask; }
		public static implicit operator LayerMask(int intVal) { LayerMask m = new LayerMask(); m._mask = intVal; return m; }
	}

	public sealed partial class Physics
	{
		public const int DefaultRaycastLayers = ~4;
		public const int AllLayers = -1;

		#region Queries
		static List<Collider> Colliders(int layerMask)
		{
			List<Collider> list = new List<Collider>();
			foreach (Collider c in World.SceneComponents<Collider>())
			{
				if (c.Live && (layerMask & (1 << c._gameObject.layer)) != 0) list.Add(c);
			}
			return list;
		}

		/// A ray against one collider's box; a ray that starts inside the box does not hit it.
		internal static bool Hit(Collider c, Ray ray, float distance, ref RaycastHit hit)
		{
			// The ray is tested against the world-aligned box around the collider, so a rotated
			// box or any other shape is hit as that enclosing box; Unity tests the collider's own
			// shape.
			Bounds b = c.bounds;
			float d;
			if (b.Contains(ray.origin) || !b.IntersectRay(ray, out d) || d > distance) return false;
			Vector3 p = ray.GetPoint(d), n = Vector3.zero, e = b.extents, rel = p - b.center;
			float best = float.MaxValue;
			for (int i = 0; i < 3; i++)
			{
				float gap = Mathf.Abs(Mathf.Abs(rel[i]) - e[i]);
				if (gap < best) { best = gap; n = Vector3.zero; n[i] = Mathf.Sign(rel[i]); }
			}
			hit._collider = c;
			hit.point = p;
			hit.normal = n;
			hit.distance = d;
			return true;
		}

		public static RaycastHit[] RaycastAll(Ray ray, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in Colliders(layerMask))
			{
				RaycastHit h = new RaycastHit();
				if (Hit(c, ray, distance, ref h)) hits.Add(h);
			}
			hits.Sort(delegate(RaycastHit a, RaycastHit b) { return a.distance.CompareTo(b.distance); });
			return hits.ToArray();
		}
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			RaycastHit[] hits = RaycastAll(ray, distance, layerMask);
			hitInfo = hits.Length > 0 ? hits[0] : new RaycastHit();
			return hits.Length > 0;
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, distance, layerMask);
		}
		#endregion

		#region Triggers
		static Dictionary<long, KeyValuePair<Collider, Collider>> _touching = new Dictionary<long, KeyValuePair<Collider, Collider>>();

		/// Once a frame: OnTriggerEnter/Stay/Exit to both objects of every pair in which a trigger's box meets another
		/// collider's box. A pair whose collider went away (disabled, deactivated, destroyed) is dropped without Exit, as in Unity 4.
		internal static void StepTriggers()
		{
			List<Collider> all = Colliders(AllLayers);
			Dictionary<long, KeyValuePair<Collider, Collider>> now = new Dictionary<long, KeyValuePair<Collider, Collider>>();
			Bounds[] boxes = new Bounds[all.Count];
			for (int i = 0; i < all.Count; i++) boxes[i] = all[i].bounds;
			for (int i = 0; i < all.Count; i++)
			{
				for (int j = i + 1; j < all.Count; j++)
				{
					Collider a = all[i], b = all[j];
					// A pair here needs only one trigger and overlapping enclosing world boxes;
					// Unity also needs a Rigidbody or CharacterController on one of the two, and
					// it tests the true shapes.
					if (!a.isTrigger && !b.isTrigger) continue;
					if (a.transform.IsChildOf(b.transform) || b.transform.IsChildOf(a.transform)) continue;
					if (!boxes[i].Intersects(boxes[j])) continue;
					if (a._id > b._id) { Collider s = a; a = b; b = s; }
					now[((long)a._id << 32) | (uint)b._id] = new KeyValuePair<Collider, Collider>(a, b);
				}
			}
			Dictionary<long, KeyValuePair<Collider, Collider>> before = _touching;
			_touching = now;
			foreach (KeyValuePair<long, KeyValuePair<Collider, Collider>> p in now)
			{
				Deliver(p.Value.Key, p.Value.Value, before.ContainsKey(p.Key) ? "OnTriggerStay" : "OnTriggerEnter");
			}
			foreach (KeyValuePair<long, KeyValuePair<Collider, Collider>> p in before)
			{
				if (!now.ContainsKey(p.Key) && p.Value.Key.Live && p.Value.Value.Live) Deliver(p.Value.Key, p.Value.Value, "OnTriggerExit");
			}
		}

		static void Deliver(Collider a, Collider b, string message)
		{
			if (!a.Live || !b.Live) return;
			World.SendToScripts(a._gameObject, message, b);
			if (a.Live && b.Live) World.SendToScripts(b._gameObject, message, a);
		}

		internal static void Reset() { _touching.Clear(); }
		#endregion
	}
}
