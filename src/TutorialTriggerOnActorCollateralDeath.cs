/*
 * Switches the tutorial to triggerState when fired and removes itself once spent. With
 * OnlyTriggerIfGateKeeperState set, it is blocked unless the tutorial is in gateKeeperState.
 */
using UnityEngine;

public class TutorialTriggerOnActorCollateralDeath : DeathTriggerBase 
{
	public TutorialSystem.STATE triggerState;
	public bool OnlyTriggerIfGateKeeperState;
	public TutorialSystem.STATE gateKeeperState;

	protected override void OnTrigger ()
	{
		if ( TutorialSystem.Instance != null )
		{
			TutorialSystem.Instance.ChangeState( triggerState );
		}
	}
	
	protected override void OnTriggerSpent ()
	{
		Destroy(this);
	}
	
	protected override bool TriggerGatekeeper ()
	{
		if ( TutorialSystem.Instance == null )
		{
			// Without a tutorial system nothing is blocked, and OnTrigger then skips the state
			// change.
			return false;
		}
		return OnlyTriggerIfGateKeeperState == true && TutorialSystem.Instance._pState != gateKeeperState;
	}
}
