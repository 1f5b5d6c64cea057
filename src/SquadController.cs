/// <summary>
/// Sits on the HUD beside ScreenControllerHud and turns its move presses into orders for the
/// player's squad. The pressed screen point is cast from the game camera into the world: a build
/// point opens its build screen, a unit's click box makes that unit the squad's manual target,
/// and the ground sends the squad to the point hit. Nothing happens while moving is not allowed.
/// </summary>
using UnityEngine;

public class SquadController : MonoBehaviour
{
	#region Constants
	private const int _cLayerMaskTapTargets = (1 << GlobalDefines.GameDefines._cLayerBuildPoint) | (1 << GlobalDefines.GameDefines._cLayerUnitClickBox);
	private const int _cLayerMaskGround = (1 << GlobalDefines.GameDefines._cLayerDefault) | (1 << GlobalDefines.GameDefines._cLayerEnvironment) | (1 << GlobalDefines.GameDefines._cLayerNavMesh);
	#endregion

	public void OnValidMove(GUIEd_Object sender)
	{
		if (!GlobalInGameData._pCanMove)
		{
			return;
		}

		Camera cam = GlobalInGameData._pActiveCamera != null ? GlobalInGameData._pActiveCamera.GetComponent<Camera>() : Camera.main;
		if (cam == null)
		{
			Debug.LogWarning("SquadController::OnValidMove - no camera to cast the press from");
			return;
		}

		Ray ray = cam.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit, cam.farClipPlane, _cLayerMaskTapTargets) && OnTap(hit.collider))
		{
			return;
		}

		if (Physics.Raycast(ray, out hit, cam.farClipPlane, _cLayerMaskGround))
		{
			SquadPlayer._pInstance.MoveTo(hit.point);
		}
	}

	/// <summary>
	/// A tap on a build point or on a unit's click box; false when the collider is neither.
	/// </summary>
	private bool OnTap(Collider tapped)
	{
		BuildPoint buildPoint = tapped.GetComponent<BuildPoint>();
		if (buildPoint != null)
		{
			buildPoint.OnBuildPointClicked();
			return true;
		}

		for (Transform t = tapped.transform; t != null; t = t.parent)
		{
			Character character = t.GetComponent<Character>();
			if (character != null && character._pOwnerActor != null)
			{
				SquadPlayer._pInstance.SetManualTarget(character._pOwnerActor._pIdActor);
				return true;
			}
		}

		return false;
	}
}
