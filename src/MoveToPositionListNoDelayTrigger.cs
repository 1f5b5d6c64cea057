/*
 * On each trigger, sends one actor inside to the next position in a list. A pooled
 * move-to-position behaviour gets the finish flags and target, then is pushed as MOVE after
 * optionally popping older move-to-position behaviours. The index persists and wraps.
 */
using UnityEngine;

public class MoveToPositionListNoDelayTrigger : TriggerBase 
{
    public Transform[] _positionTransforms;
    public bool _popOtherMoveToPosBehaviours = true;
    public bool _finishOnDamage = true;
    public bool _popOtherMoveBehaviours = false;
    public bool _finishOnThreat = false;
    
    private Actor _dummyActor = null;
    private BehaveBase _dummyBehaviour = null;
    private int _currentPosition = 0;

    /// <summary>
    /// The delay is forced to 0, and a null or empty position list deactivates the object, since
    /// the indexing below needs at least one entry.
    /// </summary>
    void Awake()
    {
        if (_triggerDelay != 0.0f)
        {
            Debug.LogWarning("MoveToPositionListNoDelayTrigger::Awake - no delay trigger has a delay set, setting to 0");
            _triggerDelay = 0.0f;
        }
        
        if (_positionTransforms == null || _positionTransforms.Length == 0)
        {
            Debug.LogWarning("MoveToPositionListNoDelayTrigger::Awake - no positions set, deactivating now.");
            gameObject.SetActive(false);
            return;
        }
    }

    protected override void OnTrigger()
    {
        if (_actorsInTrigger == null)
            return;

        if (_actorsInTrigger.Count == 0)
        {
            Debug.LogWarning("MoveToPositionListNoDelayTrigger::OnTrigger - we have been triggered but apparently have no entities in the trigger!! this will need investigation.");
            return;
        }

        // Only the first tracked actor gets an order; other actors in the volume are ignored.
        Actor.FindActor(_actorsInTrigger[0], ref _dummyActor);

		if (_dummyActor != null && _dummyActor._pBrain != null)
		{
	        BehavePool._pInstance.GetBehaviour(BrainsAndBehaviours.BEHAVIOUR.MOVE_TO_POSIITON, ref _dummyBehaviour);
	
            if (_dummyBehaviour != null)
            {
                ((BehaveMoveToPosition)_dummyBehaviour)._pFiniahOnDamage = _finishOnDamage;
                ((BehaveMoveToPosition)_dummyBehaviour)._pFiniahOnThreat = _finishOnThreat;
				if (_positionTransforms[_currentPosition] != null)
					((BehaveMoveToPosition)_dummyBehaviour)._pMoveToPos = _positionTransforms[_currentPosition].position;
						
						// Example: with two positions, successive triggers target 0, 1, 0, 1; a
						// null entry leaves _pMoveToPos unchanged but still takes its turn.
						_currentPosition++;
						if (_currentPosition >= _positionTransforms.Length)
							_currentPosition = 0;
						
				if (_popOtherMoveToPosBehaviours)
					_dummyActor._pBrain.PopBehaviour(BrainsAndBehaviours.BEHAVIOUR.MOVE_TO_POSIITON, BrainsAndBehaviours.BTYPE.NUM_BTYPE);
						
				_dummyActor._pBrain.PushBehaviour(_dummyBehaviour, BrainsAndBehaviours.BTYPE.MOVE, _popOtherMoveBehaviours);
				_dummyBehaviour = null;
			}
		}
    }
}	
