/*
 * Builds the root dock for one GUI screen, in the editor and at play time. Start calls Refresh,
 * which generates a new GUIScreenDock named after the game object. Refresh then walks the
 * transform tree depth first, handing each GUIEd_Object the camera and the object it should attach
 * to. In play mode the screen survives scene loads, leaves its dock inactive and registers it with
 * the layout facade after the refresh. Static gizmo helpers map normalized rectangles onto an
 * orthographic camera and outline them.
 */
using System;
using DeepThought;
using DeepThought.Media.Util;
using UnityEngine;

/// <summary>
/// Base screen component. All GUI levels need to have one of these
/// </summary>
[ExecuteInEditMode]
public class GUIEd_Screen : MonoBehaviour
{
	public bool overlay;
	public bool modal;
	public bool solo;
	public bool fadeIntoScreen;
	public bool isActive = true;
	public bool interactive = true;
	public string localisationRoot = string.Empty;

	public GUIScreenDock _object;
	public GameObject renderObject;
	private Camera _guiCamera;

	private void Awake()
	{
		if (Application.isPlaying)
		{
			DontDestroyOnLoad(this);
		}
	}

	private void Start()
	{
		Debug.Log("Init screen (1): " + name);
		Refresh();
		if (Application.isPlaying)
		{
			Facades<GUILayoutFacade>.Instance.AddScreenDock(_object);
		}
	}

	/// <summary>
	/// The camera is cached once found. In the editor, a screen with no parent returns null without
	/// caching, so later reads try again.
	/// </summary>
	public Camera GuiCamera
	{
		get
		{
			if (_guiCamera == null)
			{
				if (Application.isPlaying)
				{
					_guiCamera = Facades<GUIRenderFacade>.Instance.GetCamera("gui00");
				}
				else
				{
					if (transform.parent == null)
					{
						return null;
					}
					_guiCamera = GUIEd_Layout.Instance.GuiCamera;
				}
			}
			return _guiCamera;
		}
	}

	public GUIEd_Object GetGUIObject(string path)
	{
		Transform child = transform.Find(path);
		if (child == null)
		{
			return null;
		}

		return child.gameObject.GetComponent<GUIEd_Object>();
	}

	/// <summary>
	/// CreateObject must run first because top-level children attach to the new _object. Each call
	/// replaces the previous dock.
	/// </summary>
	public void Refresh()
	{
		CreateObject();
		Camera cam = GuiCamera;
		int cc = transform.GetChildCount();
		for (int ii = 0; ii < cc; ++ii)
		{
			Transform child = transform.GetChild(ii);
			GUIEd_Object eo = child.GetComponent<GUIEd_Object>();
			if (eo != null)
			{
				eo.Refresh(cam, _object);
				// Recursion happens only under children that carry a GUIEd_Object, so anything
				// below a plain child is never refreshed.
				RefreshChildren(child, eo._object, cam);
			}
		}

		renderObject = _object.gameObject;
		if (Application.isPlaying)
		{
			_object.active = false;
		}
	}

	private void RefreshChildren(Transform t, DeepThought.Neuron parent, Camera camera)
	{
		int cc = t.GetChildCount();
		for (int ii = 0; ii < cc; ++ii)
		{
			Transform child = t.GetChild(ii);
			GUIEd_Object eo = child.GetComponent<GUIEd_Object>();
			if (eo != null)
			{
				eo.Refresh(camera, parent);
				RefreshChildren(child, eo._object, camera);
			}
		}		
	}
	
	public void SendRefreshMessage()
	{
		gameObject.SendMessage("OnRefresh");
	}
	
	private void CreateObject()
	{
		// A "(Clone)" suffix is stripped, so an instance named "Menu(Clone)" yields <dock
		// name="Menu"/>.
		string js = string.Format("<dock name=\"{0}\"/>", name.Replace("(Clone)", string.Empty));
		_object = DeepThought.Neuron.generate(js, this) as GUIScreenDock;
	}

	#region Gizmos and editors stuff
	public enum EditorDrawStyle : int { Box, BoxCross, Text, Screen, Ellipse }
	void OnDrawGizmos() {
		Camera cam = GuiCamera;
		if(_object != null) {
			DrawGizmos(cam, _object.GetNormalizedScreenRect(ScreenSpace.TLOrigin), Color.red, EditorDrawStyle.Screen);
		}
	}

	/// <summary>
	/// Normalized rect coordinates run from the top-left, with y downward. Example:
	/// orthographicSize 5 and aspect 2 give height 10, width 20 and origin (-10, 5). The rect (0.5,
	/// 0.5, 0.25, 0.5) maps to x 0, top 0, width 5 and height 5, and is returned with y set to -5,
	/// its lower edge. A null camera gives an all-zero rect.
	/// </summary>
	public static Rect GetWorldSpaceRectFromCamera(Camera camera, Rect rect) {
		if(camera == null) { return Rect.MinMaxRect(0, 0, 0, 0); }

		float orthographicHeight = camera.orthographicSize * 2;
		float orthographicWidth = orthographicHeight * camera.aspect;

		Vector2 origin = new Vector2(-(orthographicWidth * 0.5f), (orthographicHeight * 0.5f));
		rect.x = origin.x + rect.x * orthographicWidth;
		rect.y = origin.y - rect.y * orthographicHeight;

		orthographicWidth *= rect.width;
		orthographicHeight *= rect.height;
		rect.Set(rect.x, rect.y - orthographicHeight, orthographicWidth, orthographicHeight);

		return rect;
	}

	public static void DrawGizmos(Camera camera, Rect bounds, Color color, EditorDrawStyle drawStyle, params object[] extraData) 
		{
		// make sure there's a camera to work with!
		if(camera == null) { return; }

		// Text outlines are drawn at half the incoming alpha, and every other style at three
		// quarters.
		if(drawStyle == EditorDrawStyle.Text) {
			color.a *= 0.5f;
		} else {
			color.a *= 0.75f;
		}

		Rect rect = GetWorldSpaceRectFromCamera(camera, bounds);

		Gizmos.color = color;
		Vector3 tl, br, tr, bl;

		if(drawStyle == EditorDrawStyle.Screen) {
			// The Screen style pulls the xMax edge in by one world unit and lifts the yMin edge by
			// one.
			tl = new Vector3(rect.xMin, rect.yMin + 1, 0);
			br = new Vector3(rect.xMax - 1, rect.yMax, 0);
			tr = new Vector3(rect.xMax - 1, rect.yMin + 1, 0);
			bl = new Vector3(rect.xMin, rect.yMax, 0);
		} else {
			tl = new Vector3(rect.xMin, rect.yMin, 0);
			br = new Vector3(rect.xMax, rect.yMax, 0);
			tr = new Vector3(rect.xMax, rect.yMin, 0);
			bl = new Vector3(rect.xMin, rect.yMax, 0);
		}

		// draw an ellipse?
		if(drawStyle == EditorDrawStyle.Ellipse) {
			Gizmos.color = Color.green;
			// extraData[0] must be a boxed float giving a percentage of the rect. 100 fills it and
			// 50 draws at half size. Any other boxed type fails the cast.
			float size = ((float) extraData[0]) / 100f;
			Vector3 vWidth = tr - tl;
			Vector3 vHeight = bl - tl;
			float width = vWidth.magnitude;
			float height = vHeight.magnitude;
			Vector3 vhWidth = new Vector3(width / 2, 0, 0);
			Vector3 vhHeight = new Vector3(0, height / 2, 0);
			Vector3 cp = tl + vhWidth + vhHeight;
			int DegreeIncrement = 30;

			// Apply size
			vhWidth *= size;
			vhHeight *= size;

			Vector3 lp = Mathf.Cos(0) * vhWidth + Mathf.Sin(0) * vhHeight + cp;
			Vector3 cur;
			// Twelve 30-degree steps. The loop runs through 360 so the last segment closes back on
			// the start point.
			for(int degree = DegreeIncrement; degree <= 360; degree += DegreeIncrement) {
				float rad = ((float) Math.PI) * (((float) degree) / 180);
				cur = Mathf.Cos(rad) * vhWidth + Mathf.Sin(rad) * vhHeight + cp;
				Gizmos.DrawLine(lp, cur);
				lp = cur;
			}
			return;
		}

		// basic rectangle
		Gizmos.DrawLine(tl, tr);
		Gizmos.DrawLine(tr, br);
		Gizmos.DrawLine(br, bl);
		Gizmos.DrawLine(bl, tl);

		// with a cross?
		if(drawStyle == EditorDrawStyle.BoxCross) {
			color.a *= 0.5f;
			Gizmos.color = color;
			
			Vector3 cp = (tl + br) * 0.5f;
			// The cross has a fixed half-size of 9 world units, whatever the size of the rect.
			// Shifting x afterwards turns the first diagonal into the second.
			Vector3 sv = new Vector3(9, 9, 0);
			Vector3 cl = cp - sv;
			Vector3 cb = cp + sv;
			Gizmos.DrawLine(cl, cb);
			
			cl.x += sv.x * 2;
			cb.x -= sv.x * 2;
			Gizmos.DrawLine(cl, cb);
		}
	}
	#endregion
}
