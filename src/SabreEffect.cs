/*
 * Draws a camera-facing quad between the start and end transforms, rebuilding its mesh every
 * frame. Awake records the blade length and its direction in local space, finds a camera and adds
 * the mesh components. Holster and Unholster only set flags and a start time; Update then slides
 * end along the stored direction over holsterTime and hides the renderer once holstering finishes.
 * Holster re-measures length and direction, so a later Unholster grows the blade back to its
 * length at the moment it was holstered.
 */
using UnityEngine;

public class SabreEffect : MonoBehaviour {
	public float lineWidth = 0.5f;

	public Transform start;
	public Transform end;
	public Material sabreMaterial;
	public Color sabreColor;
	
	public float holsterTime = 0.2f;
	
    /// <summary>
    /// Flips as soon as an animation starts, not when it finishes.
    /// </summary>
    public bool _pIsHolstered
    {
        get
        {
            return _holstered;
        }
    }

	private bool _holstered = false;

	private Vector2[] _uvs = new Vector2[4];

	// Indexes of verts
	private int[] _tris = new int[6]{0,1,2, 3,2,1};
	private Mesh _Mesh;
	private MeshFilter _MeshFilter;
	private MeshRenderer _MeshRenderer;
	/// <summary>
	/// Reused by MakeQuad on every call, so its returned array is overwritten the next frame.
	/// </summary>
	private Vector3[] _verts = new Vector3[4];

    private Camera _Camera;
    private Color[] _colors;
    private float _lineLength = 0.0f;
    private Vector3 _lineDirection = Vector3.zero;
    private float _animStartTime = 0.0f;
    private bool _animatingHolster = false;

    public void Holster()
    {
		// Calls made while either animation is running are ignored rather than reversing it.
		if( _holstered || _animatingHolster )
			return;
		
		_lineLength = Vector3.Distance( start.position, end.position );
		// Stored in local space so the blade follows the object's rotation; Update converts it
		// back with TransformDirection.
		_lineDirection = transform.InverseTransformDirection( end.position - start.position );
		_lineDirection.Normalize();
		_holstered = true;
		_animStartTime = Time.time;
		_animatingHolster = true;
	}

    public void Unholster()
    {
		if( !_holstered || _animatingHolster )
			return;
	
		_holstered = false;
		_animStartTime = Time.time;
		// Must be re-enabled here because a finished holster animation disabled it.
		_MeshRenderer.enabled = true;
		_animatingHolster = true;
	}

	private void FindCamera()
	{
		// If the player is found but has no child camera, _Camera stays null and Update retries
		// each frame.
		GameObject player = GameObject.Find( "PlayerCharacter(Clone)" );
		if( player != null )
		{
			Transform obj = player.transform.FindChild("Main Camera");
			if( obj != null )
            {
                _Camera = obj.camera;
            }
		}
		else
		{
			// We never loaded a player character, so we're probably in the Free Form Tests scene; default to camera
			_Camera = Camera.main;
		}
	}

	private Vector3[] MakeQuad( Vector3 startPos, Vector3 endPos, float width )
	{
		width /= 2.0f;

		// Crossing the blade axis with the view vector gives a sideways vector perpendicular to
		// both, so the quad faces the camera; with lineWidth 0.5 each edge sits 0.25 either side,
		// and points are made local because the mesh lives in object space.
		_verts[0] = transform.InverseTransformPoint( startPos + (Vector3.Cross(startPos - endPos, startPos - _Camera.transform.position)).normalized * width );
		_verts[1] = transform.InverseTransformPoint( startPos + (Vector3.Cross(startPos - endPos, startPos - _Camera.transform.position)).normalized * -width );
		_verts[2] = transform.InverseTransformPoint( endPos + (Vector3.Cross(startPos - endPos, startPos - _Camera.transform.position)).normalized * width );
		_verts[3] = transform.InverseTransformPoint( endPos + (Vector3.Cross(startPos - endPos, startPos - _Camera.transform.position)).normalized * -width );	
	
		return _verts;
	}

	void Awake() 
	{
		_lineLength = Vector3.Distance( start.position, end.position );
		_lineDirection = transform.InverseTransformDirection( end.position - start.position );
		_lineDirection.Normalize();

	    FindCamera();

		_Mesh = new Mesh();
		_MeshFilter = gameObject.AddComponent< MeshFilter >();
		_MeshRenderer = gameObject.AddComponent< MeshRenderer >();

		_MeshRenderer.sharedMaterial = sabreMaterial;

		_uvs[0] = new Vector2(0.0f, 0.0f);
		_uvs[1] = new Vector2(0.0f, 1.0f);
		_uvs[2] = new Vector2(1.0f, 0.0f);
		_uvs[3] = new Vector2(1.0f, 1.0f);

		_colors = new Color[4];
		for( int i = 0; i < 4; ++i )
			_colors[i] = sabreColor;
	}

	private void Update() 
	{
		if( _Camera == null )
		{
		    FindCamera();
			if( _Camera == null )
				return;
		}

		// All four entries always hold the same colour, so checking the first is enough to detect
		// a runtime change to sabreColor.
		if( _colors[0] != sabreColor )
		{
			for( int i = 0; i < 4; ++i )
				_colors[i] = sabreColor;
		}
		
		if( _animatingHolster )
		{
			if( _holstered )
			{			
				// t runs from 1 down to 0; with holsterTime 0.2 and 0.1 s elapsed, t is 0.5 and
				// end sits halfway along the blade.
				float t = 1.0f - Mathf.Clamp01( (Time.time - _animStartTime) / holsterTime );
				Vector3 pos = start.transform.position + (transform.TransformDirection(_lineDirection) * _lineLength * t);

				end.position = pos;
				// Clamp01 makes exactly 0 reachable, so this equality test does end the animation.
				if( t == 0.0f )
				{
					_MeshRenderer.enabled = false;
					_animatingHolster = false;
				}
			}
			else
			{
				float t = Mathf.Clamp01( (Time.time - _animStartTime) / holsterTime );
				Vector3 pos = start.transform.position + (transform.TransformDirection(_lineDirection) * _lineLength * t);
				
				end.position = pos;
				if( t == 1.0f )
				{
					_animatingHolster = false;
				}
			}
		}
		
        // Rebuilt even when not animating, since the camera-facing sideways vector changes
        // whenever the camera moves.
        Vector3[] VERTICES = MakeQuad(start.position, end.position, lineWidth);
		_Mesh.vertices = VERTICES;
		_Mesh.triangles = _tris;
		_Mesh.uv = _uvs;	
		_Mesh.colors = _colors;
		_Mesh.RecalculateBounds();

		_MeshFilter.mesh = _Mesh;
	}
	
    private void OnDrawGizmos()
    {
		if( start != null && end != null )
		   Debug.DrawLine( start.position, end.position, sabreColor );
    }
}
