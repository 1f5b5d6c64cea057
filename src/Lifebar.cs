/*
 * Draws a health bar as a camera-facing quad on a child object that keeps a constant on-screen
 * size and follows this object's screen position. OnResolutionChange builds the quad. It measures
 * how large one screen pixel is in world units just beyond the near clip plane and converts width
 * and height from pixels to world units. It also stores health in the red channel of every vertex
 * colour. LateUpdate re-projects the quad each frame, rebuilds it when the screen size changes,
 * and rewrites the colours after SetHealth. The child is recreated whenever it is missing, except
 * during shutdown.
 */
using UnityEngine;

public class Lifebar : MonoBehaviour
{
	const float _cBaseWidth = 700; // user input value based on this resulution

	/// <summary>
	/// Half-extents of the quad in pixels at the 700-pixel base width; the quad spans twice these
	/// values on screen.
	/// </summary>
	public int width;
	public int height;
	/// <summary>
	/// Written into the red channel of the vertex colours, with the other channels kept at 1.
	/// </summary>
	public float health;
	public Material material;

	Mesh mesh;
	int[] _triangles;
	Vector2[] _texCoords;

	MeshFilter _MeshFilter;
	MeshRenderer _MeshRenderer;
	GameObject _renderableObject;
	
	Vector3 _PixelInWorldSpace;
	/// <summary>
	/// Screen size the quad was last built for; LateUpdate compares it with the current size to
	/// detect a resolution change.
	/// </summary>
	Vector2 _knownScreenRes;
	
	Vector3 _lastScreenPos = Vector3.zero;
	
	bool _healthChanged = false;

	bool _isEnabled = false;
	
	/// <summary>
	/// Set on quit or destroy so that disable callbacks during teardown do not create a new
	/// renderer object.
	/// </summary>
	bool _shuttingDown=false;
	
	void Awake()
	{
		Initialise();
		OnResolutionChange();
	}
	
	void Initialise()
	{
		if (_shuttingDown) { return; }

		if (mesh != null) { Destroy(mesh); }
		mesh = new Mesh();
		
		// build a quad for this health
		_triangles = new int[]
		{ 
			0, 1, 2, // triangle 1 | base to top right | clockwise order
			2, 3, 0, // triangle 2 | top right to top left
		};
		
		_texCoords = new Vector2[]
		{ 
			new Vector2(0, 0),// bottom left
			new Vector2(0, 1),// top left
			new Vector2(1, 1),// top right
			new Vector2(1, 0),// bottom right
		};
		
		// Visibility is switched on this child rather than on this object, so the component keeps
		// its state while the bar is hidden.
		_renderableObject = new GameObject("LifebarRenderer");
		_MeshFilter = _renderableObject.AddComponent<MeshFilter>();
		_MeshRenderer = _renderableObject.AddComponent<MeshRenderer>();
		_renderableObject.transform.parent = transform;
		
		_MeshRenderer.sharedMaterial = material;
	}

	public void OnResolutionChange()
	{
		_knownScreenRes.x = Screen.width;
		_knownScreenRes.y = Screen.height;

		if (_shuttingDown) { return; }

		// Rebuilds a missing renderer and calls itself once; the nested call finds the object
		// present, so the recursion stops there.
		if (_renderableObject == null) 
		{
			Initialise();
			OnResolutionChange();
		}


		if (Camera.main == null) { return; }

		// store the camera rotation and set to identity for conversion edge case
		Quaternion camRot = Camera.main.transform.rotation;
		// With an identity rotation, the screen-to-world difference below lies along world X and
		// Y, which match the quad's local axes before the quad is rotated to face the camera.
		Camera.main.transform.rotation = Quaternion.identity;
		
		// find out how big a pixel in screen space is in world space
		Vector3 worldTopLeftScreenPos = Camera.main.ScreenToWorldPoint(new Vector3(0, 0, Camera.main.nearClipPlane+1));
		Vector3 worldBottomRightScreenPos = Camera.main.ScreenToWorldPoint(new Vector3(1f, 1f, Camera.main.nearClipPlane+1));
		// The difference between screen pixels (0,0) and (1,1) at depth near+1 gives the world
		// size of one pixel on each axis.
		_PixelInWorldSpace = worldBottomRightScreenPos-worldTopLeftScreenPos;
		
		Vector3 screenPos = Camera.main.WorldToScreenPoint(transform.position);
		Vector3 scrPosition =new Vector3(screenPos.x, screenPos.y, Camera.main.nearClipPlane+1);
		_renderableObject.transform.position = Camera.main.ScreenToWorldPoint(scrPosition);
		_renderableObject.transform.rotation = Camera.main.transform.rotation;
		
		// make sure this is place upto the rescaling we are doing for bigger screen resolutions than normally designed
		float cappedVal = Screen.width/_cBaseWidth;
		// Example: at 1400 pixels wide the scale is 1400/700 = 2, so width 50 gives a half-extent
		// of 100 pixels' worth of world units and a full bar 200 pixels wide.
		Vector2 modSize = new Vector2(_PixelInWorldSpace.x * (width*cappedVal), _PixelInWorldSpace.y * (height*cappedVal));

		Vector3[] newVertices = new Vector3[]
		{
			new Vector3(-modSize.x, -modSize.y, 0),
			new Vector3(-modSize.x, modSize.y, 0),
			new Vector3(modSize.x, modSize.y, 0),
			new Vector3(modSize.x, -modSize.y, 0),
		};

		Color[] verticesColors = new Color[4];
		Color res = new Color(health, 1, 1, 1);
		for (int i=0; i<4; i++)
		{
			verticesColors[i] = res;
		}

		mesh.vertices = newVertices;
		mesh.triangles = _triangles;
		mesh.RecalculateNormals();
		mesh.uv = _texCoords;
		mesh.colors = verticesColors;	

		_MeshFilter.mesh = mesh;
		
		// revert to saved rotation
		Camera.main.transform.rotation = camRot;
	}
	
	// Managed via the ActorValHealthLBar script as a once only visibility must be able to be toggled
	public void SetEnabled(bool enabledValue)
	{
		if (_renderableObject == null) 
		{
			Initialise();
			OnResolutionChange();
		}

		// Remembered so that OnEnable restores the same visibility and LateUpdate skips all work
		// while the bar is hidden.
		_isEnabled = enabledValue; 

		if (_renderableObject == null)
			return;

		_renderableObject.SetActive(enabledValue);
	}

	/// <summary>
	/// Only marks the change; the colours are rewritten in the next LateUpdate that runs while the
	/// bar is enabled.
	/// </summary>
	public void SetHealth(float newHealth)
	{
		health = newHealth;
		_healthChanged = true;
	}

	void OnEnable()
	{
		if (_renderableObject == null) 
		{
			Initialise();
			OnResolutionChange();
		}

		if (_isEnabled)
			_renderableObject.SetActive(true);
		else
			_renderableObject.SetActive(false);
	}

	void OnDisable()
	{
		if (_shuttingDown) { return; }

		if (_renderableObject == null) 
		{
			Initialise();
			OnResolutionChange();
		}

		_renderableObject.SetActive(false);
	}
	
	void OnApplicationQuit()
	{
		_shuttingDown = true;
	}
	
	void OnDestroy()
	{
		_shuttingDown = true;
		if (mesh != null) { Destroy(mesh); }
	}

	void LateUpdate()
	{
		if (!_isEnabled) { return; }
        if (Camera.main == null) { return; }
        if (_renderableObject == null)
		{
			Initialise();
			OnResolutionChange();
		}

        // Rebuild the quad when the screen resolution has changed
        if (_knownScreenRes.x != Screen.width || _knownScreenRes.y != Screen.height)
        {
            OnResolutionChange();
        }


		
		Vector3 screenPos = Camera.main.WorldToScreenPoint(transform.position);

		Vector3 updateDiff;
		updateDiff = _lastScreenPos-screenPos;		
		updateDiff.x = Mathf.Abs(updateDiff.x);
		updateDiff.y = Mathf.Abs(updateDiff.y);
		

		// Placing the quad at the same depth, near+1, that was used to measure a pixel keeps its
		// on-screen size matching the pixel sizes.
		Vector3 scrPosition =new Vector3(screenPos.x, screenPos.y, Camera.main.nearClipPlane+1);
		_renderableObject.transform.position = Camera.main.ScreenToWorldPoint(scrPosition);
		_renderableObject.transform.rotation = Camera.main.transform.rotation;

		if (_healthChanged)
		{
			_healthChanged = false;

			Color[] verticesColors = new Color[4];
			Color res = new Color(health, 1, 1, 1);
			for (int i=0; i<4; i++)
			{
				verticesColors[i] = res;
			}

			mesh.colors = verticesColors;	
			_MeshFilter.mesh = mesh;

		}

		_lastScreenPos = screenPos;
	}
}
