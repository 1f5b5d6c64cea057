/*
 * Wraps a GUIEd_Object, whose offset and size properties read and write straight through to it,
 * plus a cached Rect that shows changes only after UpdateRect is called.
 */
using UnityEngine;

public class GUIRect
{
	private GUIEd_Object	_o;
	private	Rect			_rect;
	
	public GUIRect(GUIEd_Object o)
	{
		_o = o;
		UpdateRect();
	}
	
	public	Rect		rect	{ get {return _rect;}}
	
	public void UpdateRect()
	{
		_rect = new Rect(_o.xoffset,_o.yoffset,_o.width,_o.height);
	}
	
	public float xoffset
	{
		get {return _o.xoffset;}
		set {_o.xoffset = value;}
	}

	public float yoffset
	{
		get {return _o.yoffset;}
		set {_o.yoffset = value;}
	}

	public float width
	{
		get {return _o.width;}
		set {_o.width = value;}
	}

	public float height
	{
		get {return _o.height;}
		set {_o.height = value;}
	}

	
    /// <summary>
    /// Built fresh on each call from the layout facade's current screen width and height.
    /// </summary>
    public static Rect FullScreenBounds()
	{
		return new Rect(0f, 0f, Facades<GUILayoutFacade>.Instance.ScreenWidth, Facades<GUILayoutFacade>.Instance.ScreenHeight);
	}
 

}
