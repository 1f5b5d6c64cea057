/*
 * Exposes the four corner colours of a GUIEd_Object as read-write properties that pass straight
 * through to it.
 */
using UnityEngine;

public class GUIVertexColours
{
	private GUIEd_Object	_o;
	
	public GUIVertexColours(GUIEd_Object o)
	{
		_o = o;
	}
	
	public Color topLeft
	{
		get {return _o.topLeft;}
		set {_o.topLeft = value;}
	}

	public Color topRight
	{
		get {return _o.topRight;}
		set {_o.topRight = value;}
	}

	public Color bottomLeft
	{
		get {return _o.bottomLeft;}
		set {_o.bottomLeft = value;}
	}

	public Color bottomRight
	{
		get {return _o.bottomRight;}
		set {_o.bottomRight = value;}
	}

	/// <summary>
	/// Reading gives the largest of the four corner alphas. Writing sets all four alphas to the
	/// value and keeps each corner's RGB.
	/// </summary>
	public float alpha
	{
		get {return Mathf.Max(topLeft.a, topRight.a, bottomLeft.a, bottomRight.a);}
		set 
		{
			Color tl = _o.topLeft;
			tl.a = value;
			_o.topLeft = tl;
			
			Color tr = _o.topRight;
			tr.a = value;
			_o.topRight = tr;

			Color bl = _o.bottomLeft;
			bl.a = value;
			_o.bottomLeft = bl;

			Color br = _o.bottomRight;
			br.a = value;
			_o.bottomRight = br;
		}
	}
}
