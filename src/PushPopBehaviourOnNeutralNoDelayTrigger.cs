/*
 * Works in two steps. When the newest entrant is neutral, it only remembers that actor. When a
 * later non-neutral entrant fires the trigger, the configured behaviours are pushed or popped on
 * the remembered neutral actor and an optional path node group is handed to its brain. Because the
 * neutral entry itself counts as a firing, _numTimesToTrigger must be above 1 or -1 for the second
 * step ever to run.
 */
using UnityEngine;

public class PushPopBehaviourOnNeutralNoDelayTrigger : TriggerBase
{
	public PathNodeGroup _pathNodeGroup;
	public bool _pushBehaviour = true;
	public BrainsAndBehaviours.BEHAVIOUR _behaviourMove 	= BrainsAndBehaviours.BEHAVIOUR.NO_CHANGE;
	public BrainsAndBehaviours.BEHAVIOUR _behaviourAttack 	= BrainsAndBehaviours.BEHAVIOUR.NO_CHANGE;
	public BrainsAndBehaviours.BEHAVIOUR _behaviourMisc 	= BrainsAndBehaviours.BEHAVIOUR.NO_CHANGE;
	
	Actor _dummyActor;
	/// <summary>
	/// Never cleared, so every later non-neutral firing acts on the same remembered actor, even
	/// after it has left the volume.
	/// </summary>
	Actor _neutralActor;

	void Awake()
	{
		if ( _triggerDelay != 0 )
		{
			Debug.LogWarning("PushPopBehaviourOnNeutralNoDelayTrigger::Awake - no delay trigger has a delay set, setting to 0");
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
			Debug.LogWarning("PushPopBehaviourOnNeutralNoDelayTrigger::OnTrigger - we have been triggered but apparently have no entities in the trigger!! this will need investigation.");
			return ;
		}
		
		Actor.FindActor( _actorsInTrigger[0], ref _dummyActor );

		if ( _dummyActor._pAllegiance == GlobalDefines.ALLEGIANCE.NEUTRAL )
		{
			// A neutral entry changes no brain; it only records which actor later firings will act
			// on.
			_neutralActor = _dummyActor;
			return;
		}

		if ( _neutralActor != null && _neutralActor._pBrain != null )
		{
			if ( _behaviourMove != BrainsAndBehaviours.BEHAVIOUR.NO_CHANGE )
			{
				if ( _pushBehaviour == true )
				{
					_neutralActor._pBrain.PushBehaviour( _behaviourMove, BrainsAndBehaviours.BTYPE.MOVE );
				}
				else
				{
					_neutralActor._pBrain.PopBehaviour( _behaviourMove, BrainsAndBehaviours.BTYPE.MOVE );				
				}
			}
			if ( _behaviourAttack != BrainsAndBehaviours.BEHAVIOUR.NO_CHANGE )
			{
				if ( _pushBehaviour == true )
				{
					_neutralActor._pBrain.PushBehaviour( _behaviourAttack, BrainsAndBehaviours.BTYPE.ATTACK );
				}
				else
				{
					_neutralActor._pBrain.PopBehaviour( _behaviourAttack, BrainsAndBehaviours.BTYPE.ATTACK );
				}
			}
			if ( _behaviourMisc != BrainsAndBehaviours.BEHAVIOUR.NO_CHANGE )
			{
				if ( _pushBehaviour == true )
				{
					_neutralActor._pBrain.PushBehaviour( _behaviourMisc, BrainsAndBehaviours.BTYPE.MISC );
				}
				else
				{
					_neutralActor._pBrain.PopBehaviour( _behaviourMisc, BrainsAndBehaviours.BTYPE.MISC );
				}
			}
			if ( _pathNodeGroup != null )
			{
				_neutralActor._pBrain.VogonConstructorScriptEnter(ref _pathNodeGroup);
			}
		}
	}
}
