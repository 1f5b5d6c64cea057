/*
 * Plays a flipbook explosion on a quad that faces the camera. Awake adds the mesh components,
 * builds the quad and precomputes corner UVs for every cell of an atlasSize grid. LateUpdate turns
 * the quad to the camera and advances one cell each time more than updateRate seconds have passed.
 * When frames run out it hides the renderer and hands the object back to PrefabPool. Explode
 * resets playback to the first cell, and OnEnable calls it on every enable except the first.
 */
using UnityEngine;


public class Explosion : MonoBehaviour
{
	/// <summary>
	/// Holds the four corner UVs of one atlas cell, in the same order as the quad's vertices.
	/// </summary>
	class UVSet
	{
		public Vector2[] uvList;
	}
	
    public Material material;
    public Vector2 objectSize = Vector2.one;
    public Vector2 atlasSize = new Vector2(8,8);
    public float heightOffset = 0.0f;
    public int numFramesToUse = 32;
    public float updateRate = 0.05f;

    private int[] _triangles;
    private Vector2[] _texCoords;
    private MeshFilter _MeshFilter;
    private MeshRenderer _MeshRenderer;
    private UVSet[] _uvLookup;
    private int _currentFrame;
    private int _maxFrames;
    private float _lastUpdate;

    private bool _firstTime = false;


	// Use this for initialization
	void Awake ()
    {
        _MeshFilter = gameObject.AddComponent<MeshFilter>();
        _MeshRenderer = gameObject.AddComponent<MeshRenderer>();
        _MeshRenderer.sharedMaterial = material;

        _triangles = new int[6] { 0, 1, 2, 2, 3, 0 };

        // This is the size of one cell as a fraction of the texture; with an 8x8 atlas each cell
        // is 0.125 wide and 0.125 tall.
        Vector2 singleUVPercent = new Vector2(1.0f / atlasSize.x, 1.0f / atlasSize.y);
        // This is the total cell count, for example 8 * 8 = 64.
        _maxFrames = (int)(atlasSize.x * atlasSize.y);
        _uvLookup = new UVSet[_maxFrames];

        int cnt = 0;

        // Cells are numbered row by row, and y counts down from the top of the texture (v = 1).
        // For example, x=1, y=0 spans u 0.125 to 0.25 and v 0.875 to 1.
        for (int y = 0; y < atlasSize.y; y++)
        {
            for (int x = 0; x < atlasSize.x; x++)
            {
                _uvLookup[cnt] = new UVSet();
                _uvLookup[cnt].uvList = new Vector2[4];

                // The corners are bottom-left, top-left, top-right and bottom-right, matching the
                // vertex order below.
                _uvLookup[cnt].uvList[0] = new Vector2(singleUVPercent.x * (x + 0), 1 - singleUVPercent.y * (y + 1));
                _uvLookup[cnt].uvList[1] = new Vector2(singleUVPercent.x * (x + 0), 1 - singleUVPercent.y * (y + 0));
                _uvLookup[cnt].uvList[2] = new Vector2(singleUVPercent.x * (x + 1), 1 - singleUVPercent.y * (y + 0));
                _uvLookup[cnt].uvList[3] = new Vector2(singleUVPercent.x * (x + 1), 1 - singleUVPercent.y * (y + 1));

                cnt++;
            }
        }

        _texCoords = _uvLookup[0].uvList;

        Vector3[] _verts = new Vector3[4]; ;


        // The quad extends plus and minus objectSize about its centre, so its full width is 2 *
        // objectSize.x.
        _verts[0] = new Vector3(-objectSize.x, -objectSize.y, 0);
        _verts[1] = new Vector3(-objectSize.x, objectSize.y, 0);
        _verts[2] = new Vector3( objectSize.x, objectSize.y, 0);
        _verts[3] = new Vector3( objectSize.x, -objectSize.y, 0);

        for (int i = 0; i < 4; i++)
        {
            _verts[i].y += heightOffset;
        }

        _MeshFilter.mesh = new Mesh();
        _MeshFilter.mesh.vertices = _verts;
        _MeshFilter.mesh.triangles = _triangles;
        _MeshFilter.mesh.uv = _texCoords;
	}
	
	void OnEnable ()
    {
        // The first enable follows Awake, which already leaves the renderer enabled on cell 0.
        // Only later re-enables, such as reuse from the pool, need Explode to reset playback.
        if (!_firstTime)
        {
            _firstTime = true;
            return;
        }

        Explode();
	}

    public void Explode()
    {
        _currentFrame = 0;
        _texCoords = _uvLookup[_currentFrame].uvList;
        _MeshFilter.mesh.uv = _texCoords;
        _MeshRenderer.enabled = true;
	}

    void OnExplodeComplete()
    {
        // Without a pool the object stays in the scene, with only its renderer hidden.
        if (PrefabPool.Instance != null)
            PrefabPool.Instance.FreeObject(this.gameObject);
    }

	
	void LateUpdate ()
    {

        if (Camera.main == null)
            return;

        if (!_MeshRenderer.enabled)
            return;

        // Keeps the index inside _uvLookup.
        if (_currentFrame < 0 || _currentFrame >= _maxFrames)
            return;


        // Copying the camera's rotation keeps the quad parallel to the view plane.
        transform.rotation = Camera.main.transform.rotation;

        _texCoords = _uvLookup[_currentFrame].uvList;
        _MeshFilter.mesh.uv = _texCoords;

        if (Time.time - _lastUpdate > updateRate)
        {
            _lastUpdate = Time.time;
            _currentFrame++;

            // Playback ends at the smaller of numFramesToUse and the cell count. For example, 32
            // of 64 cells at 0.05 s per step lasts at least about 1.6 s.
            if (_currentFrame < _maxFrames && _currentFrame < numFramesToUse) {
                // next frame
                _texCoords = _uvLookup[_currentFrame].uvList;
                _MeshFilter.mesh.uv = _texCoords;
            }
            else 
            {
                _MeshRenderer.enabled = false;
                OnExplodeComplete();
            }
        }
	}
}
