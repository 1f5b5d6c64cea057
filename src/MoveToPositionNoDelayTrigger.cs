/*
 * On trigger, orders the first actor in the volume to move to one point, taken from
 * _positionTransform when set and otherwise from _position. A pooled move-to-position behaviour
 * carries the finish flags and target and is pushed as MOVE.
 */
using UnityEngine;

public class MoveToPositionNoDelayTrigger : TriggerBase 
{
    public Transform _positionTransform;
    public Vector3 _position = Vector3.zero;
    public bool _popOtherMoveToPosBehaviours = true;
    public bool _finishOnDamage = true;
    public bool _popOtherMoveBehaviours = false;
    public bool _finishOnThreat = false;

    private Actor _dummyActor = null;
    private BehaveBase _dummyBehaviour = null;

    /// <summary>
    /// A zero _position counts as unset, so a target at the world origin needs a transform; with
    /// neither set, the object deactivates.
    /// </summary>
    void Awake()
    {
        if (_triggerDelay != 0.0f)
        {
            Debug.LogWarning("MoveToPositionNoDelayTrigger::Awake - no delay trigger has a delay set, setting to 0");
            _triggerDelay = 0.0f;
        }
        
        if (_position == Vector3.zero && _positionTransform == null)
        {
            Debug.LogWarning("MoveToPositionNoDelayTrigger::Awake - no position set, deactivating now.");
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
            Debug.LogWarning("MoveToPositionNoDelayTrigger::OnTrigger - we have been triggered but apparently have no entities in the trigger!! this will need investigation.");
            return;
        }

        Actor.FindActor(_actorsInTrigger[0], ref _dummyActor);

        if (_dummyActor != null && _dummyActor._pBrain != null)
        {
            BehavePool._pInstance.GetBehaviour(BrainsAndBehaviours.BEHAVIOUR.MOVE_TO_POSIITON, ref _dummyBehaviour);

            if (_dummyBehaviour != null)
            {
                ((BehaveMoveToPosition)_dummyBehaviour)._pFiniahOnDamage = _finishOnDamage;
                ((BehaveMoveToPosition)_dummyBehaviour)._pFiniahOnThreat = _finishOnThreat;
                // The transform takes precedence over the vector; if neither is usable,
                // _pMoveToPos is left as it was.
                if (_positionTransform != null)
                    ((BehaveMoveToPosition)_dummyBehaviour)._pMoveToPos = _positionTransform.position;
                else if (_position != Vector3.zero)
                    ((BehaveMoveToPosition)_dummyBehaviour)._pMoveToPos = _position;

                // When set, older move-to-position behaviours are popped first;
                // _popOtherMoveBehaviours is passed through to PushBehaviour.
                if (_popOtherMoveToPosBehaviours)
                    _dummyActor._pBrain.PopBehaviour(BrainsAndBehaviours.BEHAVIOUR.MOVE_TO_POSIITON, BrainsAndBehaviours.BTYPE.NUM_BTYPE);

                _dummyActor._pBrain.PushBehaviour(_dummyBehaviour, BrainsAndBehaviours.BTYPE.MOVE, _popOtherMoveBehaviours);
                _dummyBehaviour = null;
            }
        }

    }
}	
