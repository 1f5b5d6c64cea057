// Stand-in for the Unity 4 engine, not Unity: Camera projection maths (perspective and orthographic); it draws nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3 }
	public enum RenderingPath { UsePlayerSettings = -1, VertexLit = 0 }

	public partial class Camera : Behaviour
	{
		float _aspect = -1f;
		Rect _rect = new Rect(0, 0, 1, 1);

		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (Camera c in allCameras)
				{
					if (c.CompareTag("MainCamera")) return c;
					if (first == null) first = c;
				}
				// With no camera tagged MainCamera this returns the enabled camera of lowest
				// depth, whereas Unity's Camera.main gives null.
				return first;
			}
		}
		/// The enabled cameras on active objects, by depth.
		public static Camera[] allCameras
		{
			get
			{
				List<Camera> list = new List<Camera>();
				foreach (Camera c in World.SceneComponents<Camera>())
				{
					if (c._enabled && c._gameObject.activeInHierarchy) list.Add(c);
				}
				list.Sort(delegate(Camera a, Camera b) { return a.depth.CompareTo(b.depth); });
				return list.ToArray();
			}
		}

		public Camera()
		{
			fieldOfView = 60f;
			nearClipPlane = 0.3f;
			farClipPlane = 1000f;
			orthographicSize = 5f;
			cullingMask = -1;
			clearFlags = CameraClearFlags.Skybox;
			renderingPath = RenderingPath.UsePlayerSettings;
			backgroundColor = new Color(0.192f, 0.302f, 0.475f, 0.02f);
		}

		public float fieldOfView { get; set; }
		public float nearClipPlane { get; set; }
		public float farClipPlane { get; set; }
		public RenderingPath renderingPath { get; set; }
		public float orthographicSize { get; set; }
		public bool orthographic { get; set; }
		public float depth { get; set; }
		public float aspect { get { return _aspect > 0f ? _aspect : pixelWidth / (float)pixelHeight; } set { _aspect = value; } }
		public int cullingMask { get; set; }
		public Color backgroundColor { get; set; }
		public Rect rect { get { return _rect; } set { _rect = value; } }
		public RenderTexture targetTexture { get; set; }
		public CameraClearFlags clearFlags { get; set; }
		public Rect pixelRect
		{
			get
			{
				float w = targetTexture != null ? targetTexture.width : Screen.width, h = targetTexture != null ? targetTexture.height : Screen.height;
				return new Rect(_rect.x * w, _rect.y * h, _rect.width * w, _rect.height * h);
			}
		}
		public float pixelWidth { get { return Mathf.Max(1f, pixelRect.width); } }
		public float pixelHeight { get { return Mathf.Max(1f, pixelRect.height); } }

		#region Projection
		/// Half the view's height and width at distance 1 (perspective) or in world units (orthographic).
		void HalfSize(out float w, out float h)
		{
			h = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			w = h * aspect;
		}
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float w, h;
			HalfSize(out w, out h);
			float scale = orthographic ? 1f : p.z;
			return new Vector3(0.5f + p.x / (2f * w * scale), 0.5f + p.y / (2f * h * scale), p.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float w, h;
			HalfSize(out w, out h);
			float scale = orthographic ? 1f : position.z;
			Vector3 p = new Vector3((position.x - 0.5f) * 2f * w * scale, (position.y - 0.5f) * 2f * h * scale, position.z);
			return transform.position + transform.rotation * p;
		}
		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
		}
		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3((position.x - r.x) / pixelWidth, (position.y - r.y) / pixelHeight, position.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }
		public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }
		public Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 near = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			return new Ray(near, orthographic ? transform.forward : near - transform.position);
		}
		public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }
		#endregion

		/// Draws nothing.
		public void Render() { }

		/// The render step of a frame: OnPreRender and OnPostRender on the scripts of each enabled camera, by depth.
		internal static void RenderAll()
		{
			foreach (Camera c in allCameras)
			{
				foreach (string message in new[] { "OnPreRender", "OnPostRender" })
				{
					foreach (Component s in c._gameObject._components.ToArray())
					{
						MonoBehaviour mb = s as MonoBehaviour;
						if (mb != null && mb._enabled && !mb._destroyed && c._gameObject.activeInHierarchy) World.Call(mb, message, null);
					}
				}
			}
		}
	}
}
