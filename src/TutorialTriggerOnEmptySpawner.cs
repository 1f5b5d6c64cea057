/*
 * Switches the tutorial to triggerState when fired through SpawnEmptyTriggerBase's TriggerOnEmpty,
 * logs this object's name, and removes the component once spent. The gatekeeper can require
 * gateKeeperState.
 */
using UnityEngine;

public class TutorialTriggerOnEmptySpawner : SpawnEmptyTriggerBase 
{
	public TutorialSystem.STATE triggerState;
	public bool OnlyTriggerIfGateKeeperState;
	public TutorialSystem.STATE gateKeeperState;
	
	protected override void OnTrigger ()
	{
		if ( TutorialSystem.Instance != null )
		{
			Debug.Log ("Empty Spawner Trigger: " + gameObject.name );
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
			return false;
		}
		return OnlyTriggerIfGateKeeperState == true && TutorialSystem.Instance._pState != gateKeeperState;
	}
}
