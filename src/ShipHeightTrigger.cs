/*
 * Sets an air ship's flying height while it is inside the volume and clears the adjustment when it
 * leaves.
 */
using UnityEngine;

public class ShipHeightTrigger : TriggerBase 
{
	public float _height = 0.0f;
	ActorShip _dummyActorShip = null;

	protected override void OnTrigger()
	{
		if ( _actorsInTrigger.Count <= 0 )
			return;

		ActorShip.FindActorShip( _actorsInTrigger[0], ref _dummyActorShip );
		if ( _dummyActorShip == null )
			return;
		if ( _dummyActorShip._pGroup != GlobalDefines.GROUP.AIR_SHIP )
			return;

		// The offset is stored relative to the ship's base offset so the two add up to _height;
		// _height 10 with base 4 gives 6.
		_dummyActorShip._pHeightOffsetFromBaseOffset = _height - _dummyActorShip._pHeightOffsetBase;
		_dummyActorShip = null;
	}

	protected override void OnUnitExit( ref Actor actor )
	{
		if ( actor == null )
			return;
		if ( actor._pClass != GlobalDefines.CLASS.SHIP )
			return;
		if ( actor._pGroup != GlobalDefines.GROUP.AIR_SHIP )
			return;

		_dummyActorShip = actor as ActorShip;

		// Zero removes the adjustment made in OnTrigger.
		_dummyActorShip._pHeightOffsetFromBaseOffset = 0.0f;
	}

}
