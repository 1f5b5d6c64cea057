/*
 * Sends the most recently entered actor home. It takes a return-home behaviour from the shared
 * pool, sets whether that behaviour removes the actor on arrival, and pushes it as the actor's
 * move behaviour. Awake forces a zero delay, so this happens on the next Update after entry.
 */
using UnityEngine;

public class ReturnHomeTrigger : TriggerBase
{
	public bool _despawnOnArrival = false;
	Actor 			_dummyActor;
	BehaveBase 		_dummyBehaviour;

	void Awake()
	{
		if ( _triggerDelay != 0 )
		{
			Debug.LogWarning("ReturnHomeTrigger::Awake - no delay trigger has a delay set, setting to 0");
			_triggerDelay = 0 ;
		}
	}

	protected override void OnTrigger()
	{
		if ( _actorsInTrigger == null )
		{
			return;
		}
		
		if ( _actorsInTrigger.Count == 0 )
		{
			Debug.LogWarning("MoveToPositionNoDelayTrigger::OnTrigger - we have been triggered but apparently have no entities in the trigger!! this will need investigation.");
			return ;
		}

		Actor.FindActor( _actorsInTrigger[0], ref _dummyActor );
		if ( _dummyActor != null &&  _dummyActor._pBrain != null )
		{
			BehavePool._pInstance.GetBehaviour(BrainsAndBehaviours.BEHAVIOUR.RETURN_HOME, ref _dummyBehaviour );
			if ( _dummyBehaviour != null )
			{
				(_dummyBehaviour as BehaveReturnHome)._pDestroyOnArrival = _despawnOnArrival;

				_dummyActor._pBrain.PushBehaviour( _dummyBehaviour, BrainsAndBehaviours.BTYPE.MOVE );
				// The field is cleared so this component keeps no reference to the behaviour it
				// pushed.
				_dummyBehaviour = null;
			}
		}
	
	}
}
