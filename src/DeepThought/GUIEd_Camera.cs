using UnityEngine;

/// <summary>
/// The editor's GUI camera: an orthographic camera one unit per pixel of the game view, as GUIRenderFacade makes
/// the player's GUI cameras.
/// </summary>
public class GUIEd_Camera : MonoBehaviour
{
	public float Width { get { return Screen.width; } }
	public float Height { get { return Screen.height; } }

	public void Refresh()
	{
		Camera cam = GetComponent<Camera>();
		if (cam != null)
		{
			cam.orthographic = true;
			cam.orthographicSize = Height * 0.5f;
		}
	}
}
