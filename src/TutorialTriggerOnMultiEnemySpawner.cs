/*
 * Counts firings across one or more spawner triggers. A trigger with targetTrigger set forwards
 * each firing to that target. The target, or any trigger with none set, switches to triggerState
 * once its count reaches triggerThreshold, and can show thresholdNotMetState before that.
 */
using UnityEngine;

public class TutorialTriggerOnMultiEnemySpawner : SpawnEmptyTriggerBase 
{
	public TutorialSystem.STATE triggerState;
	public int triggerThreshold = 1;
	public bool throwMessagesIfThresholdNotMet = false;
	public TutorialSystem.STATE thresholdNotMetState;
	public bool OnlyTriggerIfGateKeeperState;
	public TutorialSystem.STATE gateKeeperState;
	public TutorialTriggerOnMultiEnemySpawner targetTrigger;
	
	private int _triggerCount;
	
	protected override void OnTrigger ()
	{
		if ( targetTrigger == null )
		{
			_triggerCount++;
			// With threshold 3, firings one and two give the not-met state when enabled, and the
			// third and later give triggerState.
			if ( _triggerCount >= triggerThreshold )
			{
				if ( TutorialSystem.Instance != null )
				{
					TutorialSystem.Instance.ChangeState( triggerState );
				}
			}
			else if ( throwMessagesIfThresholdNotMet && TutorialSystem.Instance != null )
			{
				TutorialSystem.Instance.ChangeState( thresholdNotMetState );
			}
		}
		else
		{
			targetTrigger.OnExternalTrigger();
		}
	}
	
	public void OnExternalTrigger()
	{
		// Calls OnTrigger directly, bypassing the target's gatekeeper and firing count, so
		// forwarded firings never spend the target.
		OnTrigger();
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
