/*
 * Draws a chain of camera-facing textured quads between consecutive transforms in positions,
 * merged into one mesh on this object. Awake adds the mesh components, sets up shared UVs and
 * eight vertex-colour sets, and allocates one mesh per segment with a randomly chosen colour set.
 * Each Update rebuilds every segment's quad from the current positions and the camera found by
 * FindCamera, then combines the segments into _Mesh. The per-segment arrays are rebuilt whenever
 * the number of positions changes.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Security;

public class ForceLightning : MonoBehaviour {
    public Transform[] positions;
    public Material lightningMaterial;
    public float lineWidth = 0.5f;
    public float lineLength = 1.0f;

    private Mesh[] _Meshes;
    private int[] _ColorIndexes;
    private Camera _Camera;
    private MeshFilter _MeshFilter;
    private MeshRenderer _MeshRenderer;
    private CombineInstance[] _CombineInstances;
    private Mesh _Mesh;

    private Vector2[] _uvs = new Vector2[4];
    /// <summary>
    /// These two triangles use the vertex order MakeQuad returns: the two start corners, then the
    /// two end corners.
    /// </summary>
    private int[] _tris = new int[6] { 0, 1, 2, 3, 2, 1 };
    private Vector3[] _verts = new Vector3[4];

    private List<Color[]> _colorList = new List<Color[]>();

    void Awake() {
        FindCamera();

        _MeshFilter = gameObject.AddComponent<MeshFilter>();
        _MeshRenderer = gameObject.AddComponent<MeshRenderer>();
        _MeshRenderer.sharedMaterial = lightningMaterial;

        _uvs[0] = new Vector2(0, 0);
        _uvs[1] = new Vector2(0, 1);
        _uvs[2] = new Vector2(1, 0);
        _uvs[3] = new Vector2(1, 1);

        // Red steps through 0, 0.125 and so on up to 0.875, while green, blue and alpha stay at 1.
        for (int x = 0; x < 8; x++) {
            float xOff = 0.125f * x;

            _colorList.Add(new Color[4] {
                    new Color(xOff, 1, 1, 1),
                    new Color(xOff, 1, 1, 1),
                    new Color(xOff, 1, 1, 1),
                    new Color(xOff, 1, 1, 1)
                }
            );
        }

        CreateMeshes();
    }


    private void CreateMeshes() {
        Debug.Log("Create Meshes");
        // n positions give n - 1 segments, each with its own mesh, colour index and combine slot.
        _Meshes = new Mesh[positions.Length - 1];
        _ColorIndexes = new int[positions.Length - 1];
        _CombineInstances = new CombineInstance[positions.Length - 1];

        for (int i = 0; i < positions.Length - 1; i++) {
            _Meshes[i] = new Mesh();
            // The integer Random.Range excludes its upper bound, so the index is 0 to 7; it stays
            // fixed until CreateMeshes runs again.
            _ColorIndexes[i] = UnityEngine.Random.Range(0, _colorList.Count);
            _CombineInstances[i].mesh = _Meshes[i];
        }

        _Mesh = new Mesh();
    }

    private void FindCamera() {
        // The camera under the player-character object is preferred. If that object exists without
        // the child camera, _Camera stays null and Update retries every frame.
        GameObject obj = GameObject.Find("PlayerCharacter(Clone)");
        if (obj != null) {
            Transform cam = obj.transform.FindChild("Main Camera");

            if (cam != null) {
                _Camera = cam.camera;
            }
        } else {
            _Camera = Camera.main;
        }
    }

    private Vector3[] MakeQuad(Vector3 startPos, Vector3 endPos, float width) {
        // The width is halved because each side is offset by this amount, giving the full width
        // across the quad.
        width /= 2;
        Vector3[] vertices = new Vector3[4];

        Vector3 v1 = startPos - _Camera.transform.position;
        Vector3 v2 = startPos - endPos;

        // The cross product of the segment direction and the camera-to-start vector points
        // sideways, perpendicular to both, so the quad's face turns toward the camera.
        Vector3 v3 = Vector3.Cross(v2, v1);
        v3.Normalize();
        Vector3 v4 = v3;
        v4.Normalize();

        Vector3 v5 = v2.normalized;
        // The quad runs lineLength units from startPos toward endPos, not all the way to endPos.
        // For example, points 3 apart with lineLength 1 draw only the first unit.
        Vector3 v6 = startPos - v5 * lineLength;

        // Vertices are converted to this object's local space because the segments are combined
        // with identity matrices.
        vertices[0] = transform.InverseTransformPoint(startPos + v4 * width);
        vertices[1] = transform.InverseTransformPoint(startPos + v4 * -width);
        vertices[2] = transform.InverseTransformPoint(v6 + v4 * width);
        vertices[3] = transform.InverseTransformPoint(v6 + v4 * -width);

        return vertices;
    }

    void Update() {
        if (_Camera == null) {
            FindCamera();
            if (_Camera == null)
                return;
        }

        // Changing the length of positions at runtime rebuilds all segment meshes and rerolls
        // their colours.
        if (positions.Length - 1 != _Meshes.Length) {
            CreateMeshes();
        }

        for (int i = 0; i < positions.Length - 1; i++) {
            // A segment with a null endpoint keeps its previous geometry, or stays empty, and is
            // still included in the combine.
            if (positions[i] == null || positions[i + 1] == null)
                continue;

            Vector3[] vertices = MakeQuad(positions[i].position, positions[i + 1].position, lineWidth);

            _Meshes[i].vertices = vertices;
            _Meshes[i].triangles = _tris;
            _Meshes[i].uv = _uvs;
            _Meshes[i].colors = _colorList[_ColorIndexes[i]];
            _Meshes[i].RecalculateBounds();

            _CombineInstances[i].mesh = _Meshes[i];
            _CombineInstances[i].transform = Matrix4x4.identity;
        }


        // All segments are recombined into the same _Mesh every frame.
        _Mesh.CombineMeshes(_CombineInstances);
        _MeshFilter.mesh = _Mesh;
    }

    void OnDrawGizmos() {
        for (int i = 0; i < positions.Length - 1; i++) {
            if (positions[i] == null || positions[i + 1] == null)
                continue;

            // In OnDrawGizmos this draws the editor lines between consecutive positions.
            Debug.DrawLine(positions[i].position, positions[i + 1].position);
        }
    }

}
