/*
 * Adapts a GUIEd_Screen component into the Neuron tree as an IGUIObject that always covers the
 * full screen with zero depth and has no local bounds. The constructor takes the screen component
 * from the creation parameters. Display flags are read straight from that component, and one fixed
 * anchor is shared by every instance. Setting active or interactive updates the component and,
 * during play, notifies the layout facade and messages the screen.
 */
using UnityEngine;

using DeepThought;

public class GUIScreenDock : Neuron, IGUIObject
{
	#region Classes
	/// <summary>
	/// Fixed anchor pinned to the left and top, with centred modes, a lock ratio of 1 and no aspect
	/// lock; every setter ignores its value.
	/// </summary>
	internal class GUIScreenAnchor : IGUIAnchor
	{
		public	bool			left
		{
			get { return true;}
			set	{}
		}
		
		public	bool			top
		{
			get { return true;}
			set	{}
		}
		
		public	bool			bottom
		{
			get { return false;}
			set	{}
		}
		
		public	bool			right	
		{
			get { return false;}
			set	{}
		}
		
		public	bool			horizontal	
		{
			get { return false;}
			set	{}
		}
		
		public	bool			vertical	
		{	
			get { return false;}
			set	{}
		}
		
		public	float			lockratio	
		{
			get { return 1f;}
			set	{}
		}
		
		public	GUIAnchor.LockAspect lockaspect	
		{
			get { return GUIAnchor.LockAspect.None;}
			set	{}
		}
		public AnchorMode anchorModeH
		{
			get { return AnchorMode.Center;}
			set {}
		}

		public AnchorMode anchorModeV
		{
			get { return AnchorMode.Center;}
			set {}
		}
	}
	#endregion
	
	#region Members
	/// <summary>
	/// Created by the first constructor and shared by every dock after that.
	/// </summary>
	static GUIScreenAnchor	s_anchor;
	/// <summary>
	/// Reused buffers that the screen-rect methods overwrite; callers receive Rect copies.
	/// </summary>
	Rect					_rect;
	Rect					_screenBoundsNormalised;
	GUIEd_Screen 	    	_monoScreen;
	GameObject				_gameObject;
	#endregion
	
	#region Properties
	public	GUIEd_Screen	MonoScreen		{ get {return _monoScreen;}}
	public	IGUIObject		uiGroup			{ get {return this;}}
	public	GameObject		gameObject		{ get {return _gameObject;}}
	public	IGUIAnchor		anchor			{ get {return s_anchor;}}
	
	public	GUIRect			bounds
	{ 
		get 
		{
			// no local bounds for screens
			Debug.LogWarning("Screen Dock has no local bounds, use screenBounds instead.");
			return null;
		}
	}
		
	public	Rect			screenBounds	{ get {return GetScreenRect();}}
	public	float			depth			{ get {return 0;}}
	public	string			localisationRoot{ get {return _monoScreen.localisationRoot;}}
	public	bool			overlay			{ get {return _monoScreen.overlay;}}
	public	bool			modal			{ get {return _monoScreen.modal;}}
	public	bool			solo			{ get {return _monoScreen.solo;}}
	
	public bool active
	{		
		get
		{
			return _monoScreen.isActive;
		}
		
		// Activation sets the GameObject active first and deactivation sets it inactive last, so
		// the facade and screen messages are always sent while the object is still active. Each
		// child's GUIEd_Object is set to match, and messages go out only in play mode.
		set
		{
			if (value)
			{
				_monoScreen.gameObject.SetActive(true);
			}

			_monoScreen.isActive = value;
			
			// Iterating a Transform visits direct children only; deeper descendants are not
			// changed here.
			foreach (Transform t in _monoScreen.transform)
			{
				GUIEd_Object go = t.GetComponent<GUIEd_Object>();
				if (go != null)
				{
					go._object.active = value;
				}
			}

			if (Application.isPlaying)
			{
				if (value)
				{
					Facades<GUILayoutFacade>.Instance.SendMessage(this, GUILayoutFacade.Message.Activate, null);
					if(_monoScreen != null)
					{
						_monoScreen.enabled = true;
						_monoScreen.SendMessage("OnScreenActivated", SendMessageOptions.DontRequireReceiver);
					}
				}
				else
				{
					Facades<GUILayoutFacade>.Instance.SendMessage(this, GUILayoutFacade.Message.Deactivate, null);
					if(_monoScreen != null)
					{
						_monoScreen.enabled = true;
						_monoScreen.SendMessage("OnScreenDeactivated", SendMessageOptions.DontRequireReceiver);
					}
				}
			}
			
			if (!value)
			{
				_monoScreen.gameObject.SetActive(false);
			}
		}
	}
	
	public bool interactive
	{
		get
		{
			return _monoScreen.interactive;
		}
		
		set
		{
			_monoScreen.interactive = value;

			if (Application.isPlaying)
			{
				if (value)
				{
					Facades<GUILayoutFacade>.Instance.SendMessage(this, GUILayoutFacade.Message.Interactive, null);
				}
				else
				{
					Facades<GUILayoutFacade>.Instance.SendMessage(this, GUILayoutFacade.Message.NonInteractive, null);
				}
			}
		}
	}
	#endregion

	public GUIScreenDock(Neuron parent, CreationParameters parameters)
		: base(parent, parameters)
	{
		if (s_anchor == null)
		{
			s_anchor = new GUIScreenAnchor();
		}
		// The parameter is expected to be a GUIEd_Screen; for anything else the as-cast gives null
		// and the next line throws.
		_monoScreen = parameters.param as GUIEd_Screen;
		_gameObject = _monoScreen.gameObject;
	}

	#region Implementation
	/// <summary>
	/// Always the full screen in layout units, for example 0,0 to 1024,768 when the facade reports
	/// that size.
	/// </summary>
	private Rect GetScreenRect()
	{
		_rect.xMin = 0f;
		_rect.yMin = 0f;
		_rect.xMax = Facades<GUILayoutFacade>.Instance.ScreenWidth;
		_rect.yMax = Facades<GUILayoutFacade>.Instance.ScreenHeight;
		return _rect;
	}
	
	public Rect GetNormalizedScreenRect(ScreenSpace screenSpace)
	{
		_screenBoundsNormalised.xMin = 0f;
		_screenBoundsNormalised.yMin = 0f;
		_screenBoundsNormalised.xMax = 1f;
		_screenBoundsNormalised.yMax = 1f;
		// For a bottom-left origin the vertical range is flipped to yMin 1 and yMax 0, so the
		// returned Rect has y 1 and height -1.
		if (screenSpace == ScreenSpace.BLOrigin)
		{
			_screenBoundsNormalised.yMin = 1f;
			_screenBoundsNormalised.yMax = 0f;
		}
		return _screenBoundsNormalised;
	}

	#endregion
}
