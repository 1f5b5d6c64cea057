/*
 * Builds, on Awake, one quad mesh for the attached MeshFilter from the public arrays. The quad
 * spans -1 to 1 in x and y at depth 1.1, and both UV sets map the full texture.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class MovieTextureQuad : MonoBehaviour
{

	// Use this for initialization
	void Awake ()
    {
       init();
	}

    public Vector3[] newVertices = new Vector3[] {
                new Vector3(-1, 1, 1.1f),  
                new Vector3(1, 1, 1.1f), 
                new Vector3(-1, -1, 1.1f), 
                new Vector3(1, -1, 1.1f),
            };

    public Vector2[] newUV = new Vector2[] {
                new Vector2(0, 1), 
                new Vector2(1, 1), 
                new Vector2(0, 0), 
                new Vector2(1, 0),
            };

    public Vector2[] newUV2 = new Vector2[] {
                new Vector2(0, 1), 
                new Vector2(1, 1), 
                new Vector2(0, 0), 
                new Vector2(1, 0),
            };

    /// <summary>
    /// Two triangles share the 1–2 diagonal: top-left, top-right, bottom-left, then bottom-left,
    /// top-right, bottom-right.
    /// </summary>
    public int[] newTriangles = new int[] {0,1,2,2,1,3};

    public void init()
    {
        // Each call replaces the filter's mesh with a new one. Vertices are set before triangles
        // so that the indices refer to existing vertices.
        Mesh mesh = new Mesh();
        GetComponent<MeshFilter>().mesh = mesh;

        mesh.vertices = newVertices;
        mesh.uv = newUV;
        mesh.uv2 = newUV2;
        mesh.triangles = newTriangles;

    }
	
}
