/*
 * Pushes the player squad back. On firing, it optionally shows a tutorial state, locks movement
 * and moves the squad to playerMovebackLocation. Movement unlocks once every tracked unit has left
 * or died.
 */
using UnityEngine;

public class TurnbackTrigger : TriggerBase 
{
	public TutorialSystem.STATE triggerState;
	public Transform playerMovebackLocation;
	public bool showMessage = true;
	
	
	protected override void OnTrigger ()
	{
		// An empty squad is left alone.
		if ( !SquadPlayer._pInstance._pHasMembers )
			return;
		
		if ( TutorialSystem.Instance != null && showMessage )
		{
			TutorialSystem.Instance.ChangeState( triggerState );
		}
		
		GlobalInGameData._pCanMove = false;

		SquadPlayer._pInstance._pPosition = playerMovebackLocation.position;
	}
	
	protected override void OnAllUnitExit()
	{
		GlobalInGameData._pCanMove = true;
	}
	
	
	void OnDrawGizmos ()
	{
		if ( playerMovebackLocation != null )
		{
			Gizmos.DrawLine( transform.position, playerMovebackLocation.position );
			Gizmos.DrawSphere( playerMovebackLocation.position, 0.1f );	
		}
	}
}
