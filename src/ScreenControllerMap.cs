/*
 * Shows a paused overhead map. Activation stops game time, loads the MapSystem texture and places
 * the markers, and deactivation restores normal time. UpdateMapPositions converts world positions
 * to map UV through MapSystem.GetUVPosition and writes them into marker offsets for the player's
 * squad, objectives, bonus objectives and build points. Marker slots are editor-assigned arrays.
 * Any slot without matching MapSystem data, or whose objective is not in use, is hidden.
 */
using UnityEngine;

public class ScreenControllerMap : ScreenController
{
	public GUIEd_Object map;
	public GUIEd_Object[] objectives;
	public GUIEd_Object[] bonusObjectives;
	public GUIEd_Object[] buildPointsJedi;
	public GUIEd_Object[] buildPointsSith;
	public GUIEd_Object jediGround;
	public GUIEd_Object jediVehicle;
	public GUIEd_Object jediAir;
	public GUIEd_Object sithGround;
	public GUIEd_Object sithVehicle;
	public GUIEd_Object sithAir;

	protected override void OnInitialiseInherited()
	{
		
	}

	protected override void OnScreenActivatedInherited()
	{
		// A time scale of 0 freezes scaled time while the map is open;
		// OnScreenDeactivatedInherited sets it back to 1.
		Time.timeScale = 0.0f;
		// Without a MapSystem instance neither the texture nor any marker is updated, because
		// UpdateMapPositions also returns early.
		if (MapSystem._pInstance != null)
			ChangeGUIObjectTexture(map, MapSystem._pInstance.mapTexture);
		UpdateMapPositions();
	}

	protected override void OnScreenDeactivatedInherited()
	{
		Time.timeScale = 1.0f;
	}
	
	protected override void OnLocationChangeInherited(string[] info)
	{
		
	}

	protected override void OnUpdateInherited()
	{
		
	}

	private void UpdateMapPositions()
	{
		if (MapSystem._pInstance == null)
			return;
		
		// One UV position, taken from the player squad's world position, is shared by all three of
		// the side's squad icons.
		Vector2 uvPosition = MapSystem._pInstance.GetUVPosition(SquadPlayer._pInstance._pPosition);
		GlobalDefines.GROUP squadGroup = SquadPlayer._pInstance.GetFirstSquadMemberGroup();
		
		// Only the icon matching the first squad member's group is shown, and every icon of the
		// other side is hidden.
		if (ActorAllegiance._pPlayerAllegiance == GlobalDefines.ALLEGIANCE.JEDI)
		{
			jediGround.gameObject.SetActive(squadGroup == GlobalDefines.GROUP.TROOP);
			jediVehicle.gameObject.SetActive(squadGroup == GlobalDefines.GROUP.GROUND_VEHICLE);
			jediAir.gameObject.SetActive(squadGroup == GlobalDefines.GROUP.AIR_SHIP);
			sithGround.gameObject.SetActive(false);
			sithVehicle.gameObject.SetActive(false);
			sithAir.gameObject.SetActive(false);

			SetGUIObjectUV(ref jediGround, uvPosition);
			SetGUIObjectUV(ref jediVehicle, uvPosition);
			SetGUIObjectUV(ref jediAir, uvPosition);
		}
		else
		{
			sithGround.gameObject.SetActive(squadGroup == GlobalDefines.GROUP.TROOP);
			sithVehicle.gameObject.SetActive(squadGroup == GlobalDefines.GROUP.GROUND_VEHICLE);
			sithAir.gameObject.SetActive(squadGroup == GlobalDefines.GROUP.AIR_SHIP);
			jediGround.gameObject.SetActive(false);
			jediVehicle.gameObject.SetActive(false);
			jediAir.gameObject.SetActive(false);
			
			SetGUIObjectUV(ref sithGround, uvPosition);
			SetGUIObjectUV(ref sithVehicle, uvPosition);
			SetGUIObjectUV(ref sithAir, uvPosition);
		}

		// Set up objectives
		for (int i = 0; i < objectives.Length; i++)
		{
			// Slots beyond the MapSystem list are hidden: with 5 slots and 3 objectives, slots 3
			// and 4 go inactive.
			if (MapSystem._pInstance.objectives.Length-1 < i)
			{
				objectives[i].gameObject.SetActive(false);
			}
			else
			{
				// A slot inside the list is shown only while IsObjectiveInUse is true; the
				// uvPosition variable is reused for its location.
				if (MapSystem._pInstance.IsObjectiveInUse(i))
				{
					objectives[i].gameObject.SetActive(true);
					uvPosition = MapSystem._pInstance.GetUVPosition(MapSystem._pInstance.objectives[i].position);
					objectives[i].yoffset = uvPosition.y;
					objectives[i].xoffset = uvPosition.x;
				}
				else
				{
					objectives[i].gameObject.SetActive(false);
				}
			}
		}

		// Set up bonus objectives
		for (int i = 0; i < bonusObjectives.Length; i++)
		{
			// Same rule as for objectives, checked against the bonus list and
			// IsBonusObjectiveInUse.
			if (MapSystem._pInstance.bonusObjectives.Length-1 < i)
			{
				bonusObjectives[i].gameObject.SetActive(false);
			}
			else
			{
				if (MapSystem._pInstance.IsBonusObjectiveInUse(i))
				{
					bonusObjectives[i].gameObject.SetActive(true);
					uvPosition = MapSystem._pInstance.GetUVPosition(MapSystem._pInstance.bonusObjectives[i].position);
					bonusObjectives[i].yoffset = uvPosition.y;
					bonusObjectives[i].xoffset = uvPosition.x;
				}
				else
				{
					bonusObjectives[i].gameObject.SetActive(false);
				}
			}
		}

		// Set up build points
		GUIEd_Object[] buildPointsPlayer = buildPointsJedi;
		GUIEd_Object[] buildPointsEnemy = buildPointsSith;
		
		// Swapping the arrays for Sith lets the loop below treat player and enemy markers the same
		// way for both sides.
		if (ActorAllegiance._pPlayerAllegiance == GlobalDefines.ALLEGIANCE.SITH)
		{
			buildPointsPlayer = buildPointsSith;
			buildPointsEnemy = buildPointsJedi;
		}
		
		// The player and enemy arrays are paired slot by slot through the same index. Each build
		// point shows exactly one of its two markers, chosen by _pEnemyOwned, and only that marker
		// is moved.
		for (int i = 0; i < buildPointsPlayer.Length; i++)
		{
			if (MapSystem._pInstance.buildPoints.Length-1 < i)
			{
				buildPointsPlayer[i].gameObject.SetActive(false);
				buildPointsEnemy[i].gameObject.SetActive(false);
			}
			else
			{
				bool enemy = MapSystem._pInstance.buildPoints[i]._pEnemyOwned;
				
				uvPosition = MapSystem._pInstance.GetUVPosition(MapSystem._pInstance.buildPoints[i].transform.position);
				
				buildPointsEnemy[i].gameObject.SetActive(enemy);
				buildPointsPlayer[i].gameObject.SetActive(!enemy);

				if (enemy)
				{
					buildPointsEnemy[i].yoffset = uvPosition.y;
					buildPointsEnemy[i].xoffset = uvPosition.x;
				}
				else
				{
					buildPointsPlayer[i].yoffset = uvPosition.y;
					buildPointsPlayer[i].xoffset = uvPosition.x;
				}
			}
		}
	}

	/// <summary>
	/// The xoffset and yoffset fields hold the marker's position in map UV space.
	/// </summary>
	private void SetGUIObjectUV(ref GUIEd_Object obj, Vector2 pos)
	{
		obj.yoffset = pos.y;
		obj.xoffset = pos.x;
	}

	protected override void OnFindGuiObjects()
	{
		
	}
}
