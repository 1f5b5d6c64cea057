/*
 * Turns back non-player units of selected group types that walk into this box volume by pushing a
 * return-home move behaviour onto their brain. It also offers a helper that projects a point onto
 * the navigation mesh along the active camera's view direction. The per-group flags are read only
 * by BlocksThisGroupType, which OnTriggerEnter consults after a chain of early-out checks. The
 * raycast helper keeps no state beyond reused ray and hit structs.
 */
using UnityEngine;
using GlobalDefines;

[RequireComponent(typeof(BoxCollider))]
public class PathBlockerVolume : MonoBehaviour 
{
	public bool _pShowMarkerOnBox {get{return _showPosMarkerOnBoundingBox; } }
	public bool _sendInvalidsHome = true;
	public bool _blockTroops;
	public bool _blockGroundVehicles;
	public bool _blockSpaceShips;
	public bool _showPosMarkerOnBoundingBox;

	public bool BlocksThisGroupType( GlobalDefines.GROUP groupType )
	{
		switch ( groupType )
		{
			case GlobalDefines.GROUP.TROOP:
				return _blockTroops;
			case GlobalDefines.GROUP.GROUND_VEHICLE:
				return _blockGroundVehicles;
			case GlobalDefines.GROUP.AIR_SHIP:
				return _blockSpaceShips;
		}
	
		// Any group other than the three listed is never blocked.
		return false;
	}

	private Character _dummyCharacter;
	void OnTriggerEnter( Collider other )
	{
		if ( _sendInvalidsHome == false )
			return;
		
		if ( other == null )
			return;
		
		if ( GlobalDefines.GameDefines.IsActorLayer( other.gameObject.layer ) == false )
		{
			return;
		}

		_dummyCharacter = other.gameObject.GetComponent<Character>();
		if ( _dummyCharacter == null )
		{
			return;
		}
		
		if ( _dummyCharacter._pOwnerActor == null )
		{
			return;
		}

		// Player-squad units pass through untouched, so only AI units can be sent home.
		if ( ActorAllegiance.IsUsingPlayerSquad(_dummyCharacter._pAllegiance) )
		{
			return;
		}

		if ( BlocksThisGroupType(_dummyCharacter._pGroup) == false )
		{
			return;
		}
		

		if ( _dummyCharacter._pOwnerActor._pBrain == null )
		{
			return ;
		}
		
		_dummyCharacter._pOwnerActor._pBrain.PushBehaviour(BrainsAndBehaviours.BEHAVIOUR.RETURN_HOME, BrainsAndBehaviours.BTYPE.MOVE, false);	
	}

	Ray _dummyRay			= new Ray();
	RaycastHit _dummyHitInfo= new RaycastHit();
	public bool GetFloorPosFromBbIntersecton( Vector3 intersectPos, out Vector3 meshPos )
	{
		// meshPos starts as the input point, so callers get it back unchanged when there is no
		// camera or the ray misses.
		meshPos = intersectPos;
		if ( GlobalInGameData._pActiveCamera == null )
		{
			return false;
		}
		
		// Create a ray from intersectvector with direction of camera down 

		_dummyRay.origin 	 = intersectPos;
		_dummyRay.direction = GlobalInGameData._pActiveCamera.transform.forward;

		// The mask has only the nav-mesh layer bit set, so the ray ignores every other collider.
		int TROOP_ATTACK_MOVE_LAYER_MASK =(1<<GlobalDefines.GameDefines._cLayerNavMesh);
		if( Physics.Raycast(_dummyRay, out _dummyHitInfo, float.PositiveInfinity, TROOP_ATTACK_MOVE_LAYER_MASK ) )
		{
			meshPos = _dummyHitInfo.point;
			
			return true;
		}
		
		return false;
	}
}
