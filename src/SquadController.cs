/// <summary>
/// Sits on the HUD beside ScreenControllerHud and turns its move presses into orders for the
/// player's squad. The pressed screen point is cast from the game camera into the world: a build
/// point opens its build screen, a unit's click box makes that unit the squad's manual target
/// (its marker shown), and the ground sends the squad to the point hit (the click effect shown
/// there). While moving is not allowed a ground tap shows the invalid click effect and no more.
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
		Camera cam = GlobalInGameData._pActiveCamera != null ? GlobalInGameData._pActiveCamera.GetComponent<Camera>() : Camera.main;
		if (cam == null)
		{
			Debug.LogWarning("SquadController::OnValidMove - no camera to cast the press from");
			return;
		}

		Ray ray = cam.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;
		if (GlobalInGameData._pCanMove && Physics.Raycast(ray, out hit, cam.farClipPlane, _cLayerMaskTapTargets) && OnTap(hit.collider))
		{
			return;
		}

		if (!Physics.Raycast(ray, out hit, cam.farClipPlane, _cLayerMaskGround))
		{
			return;
		}

		CursorFX fx = CursorFX.Instance;
		if (!GlobalInGameData._pCanMove)
		{
			if (fx != null)
			{
				fx.OnInValidTerrainClick(hit.point, hit.normal);
			}
			return;
		}

		SquadPlayer._pInstance.MoveTo(hit.point);
		if (fx != null)
		{
			fx.OnTargetDeselected();
			fx.OnValidTerrainClick(hit.point, hit.normal);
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
				Actor actor = character._pOwnerActor;
				SquadPlayer._pInstance.SetManualTarget(actor._pIdActor);
				CursorFX fx = CursorFX.Instance;
				if (fx != null && SquadPlayer._pInstance._pHasManualTarget)
				{
					fx.OnTargetSelected(actor.transform, actor);
				}
				else if (fx != null)
				{
					fx.OnTargetDeselected();
				}
				return true;
			}
		}

		return false;
	}
}
