/*
 * Melee attack behaviour for the RANCOR character. Each frame, while the owner stands still with a
 * valid target, is not in a one-shot animation and has no ranged attacks, it points the look
 * position at the target. Each physics step it requests a melee attack when the target is within
 * melee range and no more than 90 degrees off the look direction.
 */
using UnityEngine;

public class BehaveAttackMeleeRancor : BehaveAttackMelee
{
	// Public class functions
	
	// Constructor
	public BehaveAttackMeleeRancor() : base() { _behave = BrainsAndBehaviours.BEHAVIOUR.ATTACK_MELEE_RANCOR; }
	
	// Public custom
	protected override void OnUpdate()
	{		
		// If we're standing still with a valid target, look at it.
		if ( !_pOwnerBrain._pOwnerActor._pIsMoving &&
			 !_pOwnerBrain._pOwnerActor._pCharacter._pAnimIsPlayingOneShot &&
            !_pOwnerBrain._pOwnerActor._pCharacter._pHasAttacksRanged &&
			 _pOwnerBrain._pHasTargetValid )
        {
			_pOwnerBrain._pOwnerActor._pLookAtPos = _pOwnerBrain._pTargetInfo._positionTarget;
        }
	}
	
	protected override void OnFixedUpdate() 
	{
		if ( !_pHasMeleeAttacks ) return;
       
        if ( GlobalInGameData._pBuildScreenActive ) return;
       
        if ( _pOwnerBrain._pOwnerActor == null ) return;
       
        if ( _pOwnerBrain._pOwnerActor._pCharacter == null ) return;
        
        // Attack if valid target is in range.
   	    if ( _pOwnerBrain._pHasTargetValid )
		{
			if ( _pOwnerBrain._pTargetInfo._distToTarget <= _rangeMelee )
			{
				// A simple test to assure we're facing our target vaguely speaking using degrees
				float ang = Vector3.Angle( _pOwnerBrain._pTargetInfo._dirToTarget, _pOwnerBrain._pOurLookDir );
				
				// An angle of 90 degrees or less means the target lies in the front half around
				// the look direction.
				if ( ang <= 90.00f ) 
				{
					// Record time of this request
					_timeOfLastRequest = Time.time;
                    
                    // Always do attack number 1 in the bonus 5 mission
                    if ( GlobalInGameData._pCurrentMission == GlobalDefines.MISSION.BONUS_5 )
                    {
                        _pOwnerBrain.RequestAttackMelee( 1 );
                    }
                    else
                    {
                        // 15% of the time we get attack 2!!
                        float rand = Random.Range( 0.0f, 100.0f );
                        // Example: a roll of 85.0 still gives attack 1 and a roll of 85.3 gives
                        // attack 2, so attack 2 has about a 15% chance.
                        int attackToUse = rand <= 85.0f ? 1 : 2;
                        _pOwnerBrain.RequestAttackMelee( attackToUse );
                    }
				}
			}
		}
	}
}
