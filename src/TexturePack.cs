/*
 * Loads a texture atlas and a text map of named regions, then scales each region from the size the
 * map was authored at to the loaded texture's size. Init must succeed before HasRect, GetRect or
 * GetNames are used, because the region table is built only there. After one success, later calls
 * to Init return true at once; after a failure, the next call tries again.
 */
using UnityEngine;
using System.Collections.Generic;

public class TexturePack : MonoBehaviour
{

	[System.NonSerialized]
	private Texture _texture;
	
	[System.NonSerialized]
	private bool isInitialised = false;

	public Texture texture { get { return _texture; } }

	public TextAsset map;
	public Vector2 originalSize;
	public string resourceLocation;
	public string resourceLocationLowMemory;

	private Dictionary<string, Rect> _rects;

	public bool Init()
	{
		if (isInitialised)
		{
			return true;
		}

		if (_texture == null)
		{
			// In mono-screen mode the low-memory resource is tried first, and the normal location
			// is used if that fails to load.
			if (GUILayoutFacade.IS_MONO_SCREEN_MODE && resourceLocationLowMemory != null && resourceLocationLowMemory.Length > 0)
			{
				_texture = Resources.Load(resourceLocationLowMemory) as Texture2D;
			}
			if (_texture == null && resourceLocation != null && resourceLocation.Length > 0)
			{
				_texture = Resources.Load(resourceLocation) as Texture2D;
			}
		}
		
		if (_texture == null || map == null)
		{
			return false;
		}
		
		if (originalSize.x == 0 || originalSize.y == 0)
		{
			Debug.LogWarning(name + " doesn't have original size set");
			return false;
		}

		this.isInitialised = this.CalculateRects() > 0;
		return this.isInitialised;
	}

	private int CalculateRects()
	{
		// Splitting on both \n and \r turns each CRLF into an extra empty entry, which the loop
		// skips.
		string[] output = map.text.Split(new char[] {'\n','\r'});
		int count = output.Length;
		if (count == 0)
		{
			return 0;
		}
		_rects = new Dictionary<string, Rect>(count);

		// Example: a map authored at 2048 wide against a 1024-wide texture gives scaleX 0.5, so an
		// x of 100 becomes 50.
		float scaleX = _texture.width / originalSize.x;
		float scaleY = _texture.height / originalSize.y;
		
		foreach (string s in output)
		{
			if (s.Length == 0)
			{
				continue;
			}

			// Each line has the form name=x y w h. A line with no '=', or with more than one, is
			// logged and skipped.
			var splitString = s.Split(new char[] { '=' });
			if (splitString.Length != 2)
			{
				Debug.LogError("Texture Pack Parse Error: " + _texture.name);
				count--;
				continue;
			}
			string name = splitString[0].Trim();
			string data = splitString[1].Trim();

			string[] values = data.Split(' ');
			float x, y, w, h;
			if (		!	float.TryParse(values[0], out x) 
					||	!	float.TryParse(values[1], out y)
					||	!	float.TryParse(values[2], out w)
					||	!	float.TryParse(values[3], out h)
				)
			{
				count--;
				continue;
			}

			var rect = new Rect(scaleX * x, scaleY * y, scaleX * w, scaleY * h);
			_rects.Add(name, rect);
		}
		_names = new string[_rects.Count];
		int i = 0;
		foreach (KeyValuePair<string, Rect> pair in _rects)
		{
			_names[i++] = pair.Key;
		}


		// The count starts at the number of split pieces, empty ones included, minus the skipped
		// lines, so it can be higher than the number of stored rects.
		return count;
	}
	
	string[]	_names;
	public string[]	GetNames()	{ return _names; }
	
	public bool HasRect(string name)
	{
		return _rects.ContainsKey(name);
	}

	public Rect GetRect(string name)
	{
		return _rects[name];
	}
}
