// Stand-in for the GizmosPlus editor plugin (extra gizmo shapes drawn in the Unity editor's scene view). A player
// draws no gizmos, so it draws nothing.
using UnityEngine;

public static class GizmosPlus
{
	public static void DrawBoundingBox(Vector3 position, Quaternion rotation, Bounds bounds)
	{
	}
}
