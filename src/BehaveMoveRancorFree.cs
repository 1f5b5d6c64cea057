/*
 * Moves a rancor-type actor (updates only when the owner's character type is RANCOR) toward its
 * best target's floor position, or back to the position recorded at initialisation when it has no
 * target or the build screen is open. Each frame UpdateDestination recomputes the destination and
 * raises _destChanged before the state update runs. STANDING and MOVING_TOWARDS form a hysteresis
 * loop on the squared melee range so the actor does not flicker between them at the boundary.
 * While moving, a fresh move order is issued when the target changes, the destination jumps far,
 * or the actor has stopped for long enough.
 */
using UnityEngine;
using DeepThought;

public class BehaveMoveRancorFree : BehaveBase
{
    private const float _cTimeBeforePathRePlan = 1.5f;
    /// <summary>
    /// Squared replan distance: 64, meaning a destination jump of more than 8 units.
    /// </summary>
    private const float _cDistBeforePathRePlanSqrd = 8.0f * 8.0f;

    //--------------------------
    private enum STATE
    {
        MTT_UNSET = 0,
        MTT_STANDING,
        MTT_MOVING_TOWARDS,

        NUM_MTT_STATES
    }
    //--------------------------
    private STATE _stateCurrent;
    private STATE _statePrev;
    private float _timerBehaviour;
    private float _timerState;
    private bool _destChanged;
    private int _threatId;
    private Vector3 _destinationPos;
    /// <summary>
    /// Squared default melee range of 25; replaced by the squared config value when the node
    /// exists.
    /// </summary>
    private float _rangeMeleeSqrd = 5.0f * 5.0f;
    private static readonly string _cDataNodeName_DistMelee = "distMeleeRange";
    //-------------------------------------------------------
    public BehaveMoveRancorFree()
    {
        _behave = BrainsAndBehaviours.BEHAVIOUR.MOVE_RANCOR_FREE;
        _stateCurrent = STATE.MTT_UNSET;
        _statePrev = STATE.MTT_UNSET;
        _timerBehaviour = 0.0f;
        _timerState = 0.0f;
    }
    //-------------------------------------------------------------------
    protected override bool _pShouldUpdate { get { return base._pShouldUpdate && _pOwnerBrain._pOwnerActor._pCharacterType == GlobalDefines.CHARACTER.RANCOR; } }
    //-------------------------------------------------------------------
    public override bool _pShouldPauseOnBuildPointActive { get { return false; } }

    /// <summary>
    /// Fallback destination; stays at zero unless InitialiseDataFromXml runs with an owner brain.
    /// </summary>
    private Vector3 _startingPos = Vector3.zero;
    //--------------------------------------------------------------------
    public override void InitialiseDataFromXml(ref Neuron _initData)
    {
        if (_initData == null) { return; }
        // _dummyNeuron comes from the base class and is cleared after use.
        _dummyNeuron = _initData.tryGetChild(_cDataNodeName_DistMelee);
        if (_dummyNeuron != null)
        {
            _rangeMeleeSqrd = _dummyNeuron.Number;
            // The config holds a plain distance, squared here so comparisons can use sqrMagnitude;
            // 6 becomes 36.
            _rangeMeleeSqrd *= _rangeMeleeSqrd;
        }
        else
        {
            Debug.LogWarning("BehaveMoveToTarget::InitialiseDataFromXml - no Melee Range Found ");
        }
        _dummyNeuron = null;

        if (_pOwnerBrain != null)
        {
            _startingPos = _pOwnerBrain._pOurPos;
        }
    }
    //-------------------------------------------------------
    protected override void OnUpdate()
    {
        if (_pOwnerBrain == null && _stateCurrent != STATE.MTT_UNSET)
        {
            SwitchToState(STATE.MTT_UNSET);
            return;
        }

        _timerBehaviour += Time.deltaTime;
        _timerState += Time.deltaTime;

        // Runs before the state dispatch so this frame's state update sees the fresh _destChanged
        // flag.
        UpdateDestination();

        switch (_stateCurrent)
        {
            case STATE.MTT_STANDING: UpdateStanding(); break;
            case STATE.MTT_MOVING_TOWARDS: UpdateMovingTowards(); break;
            case STATE.MTT_UNSET: UpdateUnset(); break;

            default: UpdateUnset(); break;
        }
    }
    //-------------------------------------------------------
    protected override void OnFixedUpdate()
    {

    }
    //-------------------------------------------------------
    protected override void OnShutdown()
    {
        if (_stateCurrent != STATE.MTT_UNSET)
        {
            SwitchToState(STATE.MTT_UNSET);
        }
    }
    //-------------------------------------------------------
    protected override void OnPause()
    {
        if (_stateCurrent != STATE.MTT_UNSET)
        {
            // Pausing stops movement by dropping to UNSET; unpausing does nothing, so the next
            // update from UNSET moves the actor to STANDING.
            SwitchToState(STATE.MTT_UNSET);
        }
    }
    //-------------------------------------------------------
    protected override void OnUnPause()
    {
    }
    //------------------------------------------------------------------
    private void SwitchToState(STATE stateNew)
    {
        switch (_stateCurrent)
        {
            case STATE.MTT_UNSET: { break; }
            case STATE.MTT_STANDING: { break; }
            case STATE.MTT_MOVING_TOWARDS: { break; }
        }
        //---------
        _timerState = 0.0f;
        _statePrev = _stateCurrent;
        _stateCurrent = stateNew;
        switch (_stateCurrent)
        {
            case STATE.MTT_MOVING_TOWARDS: CreateMovementTowards(); break;

            case STATE.MTT_UNSET:
            case STATE.MTT_STANDING:
            default: { if (_pOwnerBrain != null) { _pOwnerBrain.StopAllMovement(false); } break; }
        }
        // ---------
    }
    Vector3 _dummyVec = Vector3.zero;
    //------------------------------------------------------
    private void UpdateDestination()
    {
        _destChanged = false;
        // Keeps the previous destination so the size of the jump can be measured afterwards.
        _dummyVec = _destinationPos;

        // A new best-target id forces a replan even if the position barely moved.
        if (_threatId != _pOwnerBrain._pIdActorBestTarget)
        {
            _threatId = _pOwnerBrain._pIdActorBestTarget;
            _destChanged = true;
        }

        if (_pOwnerBrain._pHasTarget && !GlobalInGameData._pBuildScreenActive)
        {
            _destinationPos = _pOwnerBrain._pTargetInfo._positionFloor;
        }
        else
        {
            _destinationPos = _startingPos;
        }


        if (!_destChanged)
        {
            // With the 64 threshold, a 5-unit shift (25) keeps the current path while a 9-unit
            // shift (81) replans.
            if ((_dummyVec - _destinationPos).sqrMagnitude > _cDistBeforePathRePlanSqrd)
            {
                _destChanged = true;
            }
        }
    }
    //-------------------------------------------------------
    private void UpdateUnset()
    {
        if (_pOwnerBrain == null) { return; }
        if (_pOwnerBrain._pOwnerActor == null) { return; }
        if (ActorAllegiance.IsUsingPlayerSquad(_pOwnerBrain._pAllegiance)) { return; }
        SwitchToState(STATE.MTT_STANDING);
    }
    //-------------------------------------------------------
    private void UpdateStanding()
    {
        // Starts moving once farther than the melee range; with range 5 that is beyond 5 units.
        if ((_pOwnerBrain._pOurPos - _destinationPos).sqrMagnitude > _rangeMeleeSqrd)
        {
            SwitchToState(STATE.MTT_MOVING_TOWARDS);
            return;
        }
    }
    //-------------------------------------------------------
    private void UpdateMovingTowards()
    {
        // Stops only inside 0.666 of the squared range; with range 5 that is under about 4.08
        // units, leaving a dead band so the two states do not alternate every frame.
        if ((_pOwnerBrain._pOurPos - _destinationPos).sqrMagnitude < _rangeMeleeSqrd * 0.666f)
        {
            SwitchToState(STATE.MTT_STANDING);
            return;
        }

        if (_destChanged)
        {
            // Re-entering the same state resets the timer and issues a new move order to the
            // updated destination.
            SwitchToState(STATE.MTT_MOVING_TOWARDS);
            return;
        }

        // If the actor has come to rest for at least 1.5 s without arriving, the move order is
        // reissued.
        if (!_pOwnerBrain._pIsMoving && _timerState >= _cTimeBeforePathRePlan)
        {
            SwitchToState(STATE.MTT_MOVING_TOWARDS);
            return;
        }
    }
    //-------------------------------------------------------
    private void CreateMovementTowards()
    {
        if (_pOwnerBrain == null) { return; }
        _pOwnerBrain.IssueMoveOrder(_destinationPos);
    }
}
