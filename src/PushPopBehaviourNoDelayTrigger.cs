/*
 * Applies up to three configured brain behaviours, one per slot type (move, attack and misc), to
 * the most recently entered actor when the trigger fires, pushing or popping them according to
 * _pushBehaviour. Awake zeroes any delay, so TriggerBase starts a zero-length countdown that fires
 * on the next Update after entry.
 */
using UnityEngine;

public class PushPopBehaviourNoDelayTrigger : TriggerBase
{
	public bool _pushBehaviour = true;
	public BrainsAndBehaviours.BEHAVIOUR _behaviourMove 	= BrainsAndBehaviours.BEHAVIOUR.NO_CHANGE;
	public BrainsAndBehaviours.BEHAVIOUR _behaviourAttack 	= BrainsAndBehaviours.BEHAVIOUR.NO_CHANGE;
	public BrainsAndBehaviours.BEHAVIOUR _behaviourMisc 	= BrainsAndBehaviours.BEHAVIOUR.NO_CHANGE;
	
	Actor _dummyActor;

	void Awake()
	{
		if ( _triggerDelay != 0 )
		{
			Debug.LogWarning("PushPopBehaviourNoDelayTrigger::Awake - no delay trigger has a delay set, setting to 0");
			_triggerDelay = 0 ;
		}
	}

	protected override void OnTrigger()
	{
		if ( _actorsInTrigger == null )
		{
			return;
		}

		// The list can be empty here because the actor that started the countdown may have exited
		// or been reported dead before that Update ran.
		if ( _actorsInTrigger.Count == 0 )
		{
			Debug.LogWarning("PushPopBehaviourNoDelayTrigger::OnTrigger - we have been triggered but apparently have no entities in the trigger!! this will need investigation.");
			return ;
		}

		// Index 0 holds the newest actor still inside, since TriggerBase inserts entrants at the
		// front.
		Actor.FindActor( _actorsInTrigger[0], ref _dummyActor );
		if ( _dummyActor != null && _dummyActor._pBrain != null )
		{
			// NO_CHANGE leaves a slot alone, so each of the three slots is applied independently
			// of the others.
			if ( _behaviourMove != BrainsAndBehaviours.BEHAVIOUR.NO_CHANGE )
			{
				if ( _pushBehaviour == true )
				{
					_dummyActor._pBrain.PushBehaviour( _behaviourMove, BrainsAndBehaviours.BTYPE.MOVE );
				}
				else
				{
					_dummyActor._pBrain.PopBehaviour( _behaviourMove, BrainsAndBehaviours.BTYPE.MOVE );				
				}
			}
			if ( _behaviourAttack != BrainsAndBehaviours.BEHAVIOUR.NO_CHANGE )
			{
				if ( _pushBehaviour == true )
				{
					_dummyActor._pBrain.PushBehaviour( _behaviourAttack, BrainsAndBehaviours.BTYPE.ATTACK );
				}
				else
				{
					_dummyActor._pBrain.PopBehaviour( _behaviourAttack, BrainsAndBehaviours.BTYPE.ATTACK );
				}
			}
			if ( _behaviourMisc != BrainsAndBehaviours.BEHAVIOUR.NO_CHANGE )
			{
				if ( _pushBehaviour == true )
				{
					_dummyActor._pBrain.PushBehaviour( _behaviourMisc, BrainsAndBehaviours.BTYPE.MISC );
				}
				else
				{
					_dummyActor._pBrain.PopBehaviour( _behaviourMisc, BrainsAndBehaviours.BTYPE.MISC );
				}
			}
		}
	}
}
