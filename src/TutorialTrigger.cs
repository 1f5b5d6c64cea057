/*
 * Volume trigger that switches the tutorial to triggerState. It can be limited to times when a
 * given state is active, to before a level time limit, and to at most once per repost interval.
 */
using UnityEngine;

public abstract partial class BuildTriggerBase : TriggerBase
{
	
}

public class TutorialTrigger : BuildTriggerBase 
{
	public TutorialSystem.STATE triggerState;
	public bool OnlyTriggerIfGateKeeperState;
	public TutorialSystem.STATE gateKeeperState;
	public bool enterableTrigger = true;
	public float timeToBeat = -1.0f;
	
	public float timeUntilNextRepost = -1.0f; // only show the message if it hasn't been shown in the last x seconds
	private float _lastTriggerTime = float.NegativeInfinity;

	void Awake()
	{
		// Copies the inspector flag into TriggerBase; false makes the volume ignore enter and exit
		// events.
		_pEnterableTrigger = enterableTrigger;
	}

	protected override void OnTrigger ()
	{
		if ( timeToBeat != -1 && Time.time - GlobalInGameData._pLevelStartTime > timeToBeat )
		{
			return;
		}
		
		if ( timeUntilNextRepost != -1 )
		{
			// With interval 5 and a last post at 10 s, firings before 15 s are dropped; the
			// initial negative infinity lets the first one through.
			if ( Time.time < _lastTriggerTime + timeUntilNextRepost ) 
			{
				return;
			}

			_lastTriggerTime = Time.time;
		}

		if ( TutorialSystem.Instance != null )
		{
			TutorialSystem.Instance.ChangeState( triggerState );
		}
	}
	
	protected override void OnTriggerSpent ()
	{
		if ( enterableTrigger == false )
		{
			// Removes only this component and leaves the GameObject active.
			Destroy(this);
			return;
		}
	
		base.OnTriggerSpent();
	}
	
	protected override bool TriggerGatekeeper ()
	{
		if ( TutorialSystem.Instance == null )
		{
			return false;
		}

		if ( timeToBeat != -1 && Time.time - GlobalInGameData._pLevelStartTime > timeToBeat )
		{
			// After the time limit, events get through here, so firings still count toward
			// _numTimesToTrigger even though OnTrigger then does nothing.
			return false;
		}
	
		return OnlyTriggerIfGateKeeperState == true && TutorialSystem.Instance._pState != gateKeeperState;
	}
}
