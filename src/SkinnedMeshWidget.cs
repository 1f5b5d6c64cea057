/*
 * Draws a small sphere gizmo in the editor at the object's position.
 */
using UnityEngine;

public class SkinnedMeshWidget : MonoBehaviour
{
	private void OnDrawGizmos()
	{
		Gizmos.DrawSphere(transform.position, 0.1f);
	}
}
