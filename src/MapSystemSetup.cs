/*
 * Runs in the editor as well as at play time. Each frame it moves four marker objects to the
 * corners of this object's camera view, and it draws spheres at them as gizmos.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class MapSystemSetup : MonoBehaviour
{
    public GameObject p1;
    public GameObject p2;
    public GameObject p3;
    public GameObject p4;
	
	void Update ()
    {
        if( p1 == null || p2 == null || p3 == null || p4 == null ) {return;}

        // The depth is half of (far − near). For example, near 1 and far 1001 place the markers
        // 500 units from the camera.
        float dist = ( camera.farClipPlane - camera.nearClipPlane ) * 0.5f;

        // Viewport (0,0) is the bottom-left corner, so p2 is top-left, p3 bottom-right and p4
        // top-right.
        p1.transform.position = camera.ViewportToWorldPoint( new Vector3( 0, 0, dist ) );
        p2.transform.position = camera.ViewportToWorldPoint( new Vector3( 0, 1, dist ) );
        p3.transform.position = camera.ViewportToWorldPoint( new Vector3( 1, 0, dist ) );
        p4.transform.position = camera.ViewportToWorldPoint( new Vector3( 1, 1, dist ) );
    }

    void OnDrawGizmos()
    {
        if( p1 == null || p2 == null || p3 == null || p4 == null ) { return; }

        Gizmos.DrawSphere( p1.transform.position, 10.0f );
        Gizmos.DrawSphere( p2.transform.position, 10.0f );
        Gizmos.DrawSphere( p3.transform.position, 10.0f );
        Gizmos.DrawSphere( p4.transform.position, 10.0f );
    }

}
