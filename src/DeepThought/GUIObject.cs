using UnityEngine;
using DeepThought;

/// <summary>
/// The runtime twin of a GUIEd_Object: a neuron under its screen's dock (or under the GUIObject of its parent
/// element) that lays the element out in screen pixels, draws its image and text, and passes activation and
/// ticks on to its buttons and draggers.
///
/// Layout, per axis, inside the parent's screen bounds: offsets and sizes are pixels, or fractions of the parent's
/// size where that axis's anchor mode is Stretch. Anchored to the near edge (left, top) the offset runs from that
/// edge; to the far edge (right, bottom) from that one, inwards; to both, offset and size are the two margins;
/// to neither, the element is centred and the offset moves it. A locked aspect takes the other side from lockratio.
/// </summary>
public class GUIObject : Neuron, IGUIObject
{
	#region Members
	public static float _ppos;

	private const float _cDepthStep = 0.01f;

	private static Neuron _tickMessage;

	private GUIEd_Object _monoObject;
	private GUIRect _bounds;
	private GUIAnchor _anchor;
	private GUIObjectTextData _textData;
	private GUIObjectImageData _imageData;
	private string _textId;
	private bool _active = true;
	private bool _visible = true;
	private bool _initialised;
	private float _alphaInShader = 1f;
	private Rect _normalisedRect;
	private Rect _drawnBounds;
	#endregion

	public GUIObject(Neuron parent, CreationParameters parameters) : base(parent, parameters)
	{
		_monoObject = parameters != null ? parameters.param as GUIEd_Object : null;
		if (_monoObject != null)
		{
			_bounds = new GUIRect(_monoObject);
			_anchor = new GUIAnchor(_monoObject);
			_active = _monoObject.gameObject.activeSelf;
		}
	}

	#region Statics
	public static void StaticInitialise()
	{
		// Direct3D 9 (the Windows player) maps texels to pixels half a pixel off: glyphs drawn at their own size
		// move back by it; OpenGL maps them exactly
		_ppos = Application.platform == RuntimePlatform.WindowsPlayer ? 0.5f : 0f;
	}

	/// Screen pixels (top-left origin) to fractions of the screen, from the top or, for BLOrigin, from the bottom.
	public static void NormalizeRect(Rect rect, ref Rect result, ScreenSpace screenSpace)
	{
		float screenWidth = Facades<GUILayoutFacade>.Instance.ScreenWidth;
		float screenHeight = Facades<GUILayoutFacade>.Instance.ScreenHeight;
		result.xMin = rect.xMin / screenWidth;
		result.xMax = rect.xMax / screenWidth;
		if (screenSpace == ScreenSpace.BLOrigin)
		{
			result.yMin = 1f - rect.yMin / screenHeight;
			result.yMax = 1f - rect.yMax / screenHeight;
		}
		else
		{
			result.yMin = rect.yMin / screenHeight;
			result.yMax = rect.yMax / screenHeight;
		}
	}
	#endregion

	#region Properties
	public GUIEd_Object monoObject { get { return _monoObject; } }
	public GameObject gameObject { get { return _monoObject != null ? _monoObject.gameObject : null; } }
	public IGUIObject uiGroup { get { return getParent() as IGUIObject; } }
	public IGUIAnchor anchor { get { return _anchor; } }
	public GUIRect bounds { get { return _bounds; } }
	public GUIObjectImageData imageData { get { return _imageData; } }
	public GUIObjectTextData textData { get { return _textData; } }
	public bool initialised { get { return _initialised; } }

	/// The dock of the screen this element is on.
	public GUIScreenDock Screen
	{
		get
		{
			Neuron n = getParent();
			while (n != null && !(n is GUIScreenDock))
			{
				n = n.getParent();
			}
			return n as GUIScreenDock;
		}
	}

	public float depth
	{
		get
		{
			IGUIObject parentObject = getParent() as IGUIObject;
			return parentObject != null ? parentObject.depth + 1f : 1f;
		}
	}

	/// z of the element's meshes: deeper elements sit nearer the GUI camera.
	public float inverseDepth { get { return -depth * _cDepthStep; } }

	/// Pixels, top-left origin.
	public Rect screenBounds
	{
		get
		{
			IGUIObject parentObject = getParent() as IGUIObject;
			Rect p = parentObject != null ? parentObject.screenBounds : GUIRect.FullScreenBounds();
			if (_monoObject == null)
			{
				return p;
			}

			float width = _monoObject.width;
			float height = _monoObject.height;
			float xoffset = _monoObject.xoffset;
			float yoffset = _monoObject.yoffset;
			if (_monoObject.anchorModeH == AnchorMode.Stretch)
			{
				width *= p.width;
				xoffset *= p.width;
			}
			if (_monoObject.anchorModeV == AnchorMode.Stretch)
			{
				height *= p.height;
				yoffset *= p.height;
			}
			if (_monoObject.lockratio > 0f)
			{
				if (_monoObject.lockaspect == GUIAnchor.LockAspect.Horizontal)
				{
					height = width * _monoObject.lockratio;
				}
				else if (_monoObject.lockaspect == GUIAnchor.LockAspect.Vertical)
				{
					width = height * _monoObject.lockratio;
				}
			}

			float x, y;
			Place(p.x, p.width, xoffset, width, _monoObject.left, _monoObject.right, out x, out width);
			Place(p.y, p.height, yoffset, height, _monoObject.top, _monoObject.bottom, out y, out height);
			return new Rect(x, y, width, height);
		}
	}

	public bool active
	{
		get { return _active; }
		set
		{
			_active = value;
			if (_monoObject != null)
			{
				_monoObject.gameObject.SetActive(value);
			}
			if (Application.isPlaying && Facades<GUILayoutFacade>.Instance != null)
			{
				Facades<GUILayoutFacade>.Instance.SendMessage(this, value ? GUILayoutFacade.Message.Activate : GUILayoutFacade.Message.Deactivate);
			}
		}
	}

	public bool interactive
	{
		get { return _monoObject == null || _monoObject.isInteractive; }
		set
		{
			if (_monoObject != null)
			{
				_monoObject.isInteractive = value;
			}
			if (Application.isPlaying && Facades<GUILayoutFacade>.Instance != null)
			{
				Facades<GUILayoutFacade>.Instance.SendMessage(this, value ? GUILayoutFacade.Message.Interactive : GUILayoutFacade.Message.NonInteractive);
			}
		}
	}

	/// Shows or hides the element's image and text, leaving it active.
	public bool visible
	{
		get { return _visible; }
		set
		{
			_visible = value;
			if (_imageData != null)
			{
				_imageData.visible = value;
			}
			if (_textData != null)
			{
				_textData.active = value;
			}
		}
	}

	/// The text id (or literal text) shown, localised through the screen's localisation root.
	public string guiText
	{
		set
		{
			if (_monoObject != null)
			{
				_monoObject.textid = value;
				RefreshText();
			}
		}
	}

	public float alphaInShader
	{
		get { return _alphaInShader; }
		set
		{
			_alphaInShader = value;
			if (_imageData != null)
			{
				_imageData.alphaInShader = value;
			}
			if (_textData != null)
			{
				_textData.alphaInShader = value;
			}
		}
	}
	#endregion

	#region Implementation
	/// Builds (or rebuilds) the element's image and text from its GUIEd_Object.
	public void Refresh()
	{
		if (_monoObject == null)
		{
			return;
		}
		if (_monoObject.image != null)
		{
			CheckForImageData();
			_imageData.Initialise(true);
		}
		_drawnBounds = screenBounds;
		if (_monoObject.fontPack != null && !string.IsNullOrEmpty(_monoObject.textid))
		{
			RefreshText();
		}
		_initialised = true;
	}

	public void CheckForImageData()
	{
		if (_imageData == null)
		{
			_imageData = new GUIObjectImageData(this);
			_imageData.alphaInShader = _alphaInShader;
		}
	}

	public void SetImageAsset(Texture texture)
	{
		if (_monoObject != null)
		{
			_monoObject.image = texture;
		}
		if (_imageData != null)
		{
			_imageData.Initialise(true);
		}
	}

	/// A change of the element (such as "bounds", sent after its layout was changed) redraws it; changes inside its
	/// buttons, draggers and scroll areas do not. It goes no further up.
	public override bool onChange(string changePath)
	{
		int slash = changePath.IndexOf('/');
		Neuron changed = slash > 0 ? tryGetChild(changePath.Substring(0, slash)) : null;
		if (!(changed is GUIInputButton || changed is GUIDragger || changed is GUIScrollArea))
		{
			Redraw(changePath);
		}
		return true;
	}

	public Rect GetNormalizedScreenRect(ScreenSpace screenSpace)
	{
		NormalizeRect(screenBounds, ref _normalisedRect, screenSpace);
		return _normalisedRect;
	}

	/// The element's rectangle in GUI world space: origin at the screen centre, y up, x and y its top-left corner.
	public Rect GetWorldSpaceRect()
	{
		Rect r = screenBounds;
		float halfWidth = Facades<GUILayoutFacade>.Instance.ScreenWidth * 0.5f;
		float halfHeight = Facades<GUILayoutFacade>.Instance.ScreenHeight * 0.5f;
		return new Rect(r.x - halfWidth, halfHeight - r.y, r.width, r.height);
	}

	public GUITextStyle GetTextStyleRef()
	{
		GUIEd_TextStyle style = _monoObject != null ? _monoObject.GetComponent<GUIEd_TextStyle>() : null;
		if (style == null)
		{
			return null;
		}
		if (style._style == null)
		{
			style.Refresh();
		}
		return style._style;
	}

	public bool HasVertexColours()
	{
		return _monoObject != null && !(IsWhite(_monoObject.topLeft) && IsWhite(_monoObject.topRight) && IsWhite(_monoObject.bottomLeft) && IsWhite(_monoObject.bottomRight));
	}

	/// The corner colours blended at a text vertex: across the element by x, down each line by y (position is
	/// relative to the text, y moved up by one line height, glyphWidth).
	public Color FindVertexColourForPosition(Vector2 position, float glyphWidth)
	{
		Rect area = GetWorldSpaceRect();
		float x = position.x;
		if (_textData != null && _textData._textGameObject != null)
		{
			x += _textData._textGameObject.transform.position.x;
		}
		float u = area.width > 0f ? Mathf.Clamp01((x - area.x) / area.width) : 0f;
		float v = glyphWidth != 0f ? Mathf.Clamp01(1f - position.y / glyphWidth) : 0f;
		return Color.Lerp(Color.Lerp(_monoObject.topLeft, _monoObject.topRight, u), Color.Lerp(_monoObject.bottomLeft, _monoObject.bottomRight, u), v);
	}

	/// Draws the text again, for a new text id or localisation root.
	internal void RefreshText()
	{
		if (_monoObject.fontPack == null)
		{
			return;
		}
		_textId = _monoObject.textid;
		_drawnBounds = screenBounds;
		if (_textData == null)
		{
			_textData = new GUIObjectTextData(this);
			_textData.Initialise();
		}
		else
		{
			_textData.Refresh(true);
		}
		if (!_visible)
		{
			_textData.active = false;
		}
	}

	/// Redraws the element when its text id or its place on the screen changed since it was drawn.
	internal void Poll()
	{
		if (_monoObject.fontPack != null && _textId != _monoObject.textid)
		{
			RefreshText();
		}
		if (screenBounds != _drawnBounds)
		{
			Redraw("bounds");
		}
	}

	private void Redraw(string changePath)
	{
		if (_monoObject == null)
		{
			return;
		}
		_drawnBounds = screenBounds;
		if (_imageData != null)
		{
			_imageData.Initialise(false);
		}
		if (_textData != null)
		{
			_textData.OnChange(changePath);
			_textData.Refresh();
		}
	}

	internal void OnLocalisationRootChanged()
	{
		if (_textData != null)
		{
			_textData._locNode = null;
			_textId = null;
		}
	}

	/// Redraws image and text with the GUIEd_Object's corner colours.
	internal void RefreshColours()
	{
		if (_imageData != null)
		{
			_imageData.Initialise(false);
		}
		if (_textData != null)
		{
			_textData.Refresh(true);
		}
	}

	/// Passes a tick to the buttons and draggers of this element.
	internal void Tick()
	{
		if (_tickMessage == null)
		{
			_tickMessage = TICK_STRING.CreateMessage();
		}
		foreach (Neuron child in this)
		{
			if (child is GUIInputButton || child is GUIDragger)
			{
				child.message(_tickMessage);
			}
		}
	}

	private static void Place(float parentMin, float parentSize, float offset, float size, bool near, bool far, out float min, out float length)
	{
		length = size;
		if (near && far)
		{
			min = parentMin + offset;
			length = parentSize - offset - size;
		}
		else if (far)
		{
			min = parentMin + parentSize - offset - size;
		}
		else if (near)
		{
			min = parentMin + offset;
		}
		else
		{
			min = parentMin + (parentSize - size) * 0.5f + offset;
		}
	}

	private static bool IsWhite(Color c)
	{
		return c.r == 1f && c.g == 1f && c.b == 1f && c.a == 1f;
	}
	#endregion
}
