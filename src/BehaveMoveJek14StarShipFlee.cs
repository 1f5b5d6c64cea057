/*
 * Drives an AI-only ship (updates require AI allegiance) through repeating rounds of sideways
 * dodges around its home position followed by a fast forward escape run. Each frame OnUpdate
 * refreshes _targetPos, advances both timers and dispatches on the current state, while
 * SwitchToState resets the state timer and issues any movement for the new state. NavMeshSetup
 * boosts the agent's speed and acceleration on first update or unpause and restores them on pause
 * or shutdown. A fixed-step proximity check damages every player squad member when the ship comes
 * close to the squad's average position.
 */
using UnityEngine;
using DeepThought;

public class BehaveMoveJek14StarShipFlee : BehaveBase
{
    private const float _cTimeBeforePathRePlan = 3.0f;
    private const float _cTimeBeforeNextDodgeRound = 10.0f;
    private const float _cArrivalRangeSqrd = 100.0f;
    private const float _cReplanOnTargetPosChangeDistSqrd = 100.0f;//10.0 squared
    private const float _cBaseNavigationMultiplier = 1.5f;
    private const float _cDodgeOffset = 10.0f;
    private const float _cEscapeDistance = 20.0f;
    private const int _cNumDodges = 3;
    private const float _cCrashDistance = 30.0f;

    //--------------------------
    private enum STATE
    {
        MJSF_UNSET = 0,
        MJSF_DODGE,
        MJSF_ESCAPE,

        NUM_MJSF_STATES
    }
    //--------------------------
    private STATE _stateCurrent;
    private STATE _statePrev;
    private float _timerBehaviour;
    private float _timerState;
    private bool _navMeshSetUp;
    private bool _hasHadTargetPos;
    private float _initialSpeed;
    private float _initialAccel;
    private Vector3 _targetPos;
    private bool lastDodgeDirWasLeft;
    /// <summary>
    /// Counts down through a round; it starts at 3 and is reset to 3 by UpdateUnset and
    /// UpdateEscape.
    /// </summary>
    private float _dodgesLeft = _cNumDodges;
    /// <summary>
    /// State saved by OnPause for OnUnPause; stays UNSET if the pause happened while already UNSET.
    /// </summary>
    private STATE _pauseState;
    //-------------------------------------------------------
    public BehaveMoveJek14StarShipFlee()
    {
        _behave = BrainsAndBehaviours.BEHAVIOUR.MOVE_JEK14_STARSHIP_FLEE;
        _stateCurrent = STATE.MJSF_UNSET;
        _statePrev = STATE.MJSF_UNSET;
        _timerBehaviour = 0.0f;
        _timerState = 0.0f;
    }
    //-------------------------------------------------------------------
    protected override bool _pShouldUpdate { get { return base._pShouldUpdate && _ownerAllegiance == ActorAllegiance._pAiAllegiance; } }
    //--------------------------------------------------------------------
    public override void InitialiseDataFromXml(ref Neuron _initData)
    {
        if (_initData == null) return;
        _targetPos = _pOwnerBrain._pOurPos;
        _hasHadTargetPos = false;
    }
    // =======================================================================
    protected override void OnUpdate()
    {
        if (!_navMeshSetUp)
        {
            NavMeshSetup(true);
        }
        // Target choice in priority order: squad average while rank monitoring is on, else the
        // brain's current target floor position, else the squad average once a target has been
        // seen.
        if (GlobalInGameData._pIsMonitoringRank)
        {
            if (SquadPlayer._pInstance._pNumMembers > 0)
                _targetPos = SquadPlayer._pInstance._pPositionAverage;
        }
        else if (_pOwnerBrain._pHasTarget)
        {
            _targetPos = _pOwnerBrain._pTargetInfo._positionFloor;
            _hasHadTargetPos = true;
        }
        else if (_hasHadTargetPos && SquadPlayer._pInstance._pNumMembers > 0)
        {
            _targetPos = SquadPlayer._pInstance._pPositionAverage;
        }
        if (_pOwnerBrain == null && _stateCurrent != STATE.MJSF_UNSET)
        {
            SwitchToState(STATE.MJSF_UNSET);
            return;
        }

        _timerBehaviour += Time.deltaTime;
        _timerState += Time.deltaTime;

        switch (_stateCurrent)
        {
            case STATE.MJSF_DODGE: UpdateDodge(); break;
            case STATE.MJSF_ESCAPE: UpdateEscape(); break;
            case STATE.MJSF_UNSET: UpdateUnset(); break;

            default: UpdateUnset(); break;
        }
    }
    //-------------------------------------------------------------------
    protected override void OnFixedUpdate()
    {
        // The squared distance is compared with 30 directly, so this fires when the real distance
        // is under about 5.48 units, and again on every fixed step while that holds.
        if ((SquadPlayer._pInstance._pPositionAverage - _pOwnerBrain._pOwnerActor.transform.position).sqrMagnitude < _cCrashDistance)
        {
            SquadPlayer._pInstance.DamageAllMembers(2000.0f, GlobalDefines.DAMAGE_TYPE.LAZER);
        }
    }
    //-------------------------------------------------------------------
    protected override void OnShutdown()
    {
        if (_stateCurrent != STATE.MJSF_UNSET)
        {
            SwitchToState(STATE.MJSF_UNSET);
        }
        NavMeshSetup(false);
    }
    //-------------------------------------------------------------------
    protected override void OnPause()
    {
        if (_stateCurrent != STATE.MJSF_UNSET)
        {
            // Remembers the active state so unpausing can resume it instead of restarting from
            // UNSET.
            _pauseState = _stateCurrent;
            SwitchToState(STATE.MJSF_UNSET);
        }
        NavMeshSetup(false);
    }
    //-------------------------------------------------------------------
    protected override void OnUnPause()
    {
        // Re-entering DODGE here issues a fresh dodge if more than one dodge is left, with the
        // state timer reset to zero.
        SwitchToState(_pauseState);
        NavMeshSetup(true);
    }
    //------------------------------------------------------------------------------------------
    private void NavMeshSetup(bool setup)
    {
        if (_navMeshSetUp == setup) return;
        // The flag flips before the null checks, so a call counts as done even when no agent
        // exists and nothing is captured or changed.
        _navMeshSetUp = !_navMeshSetUp;
        if (_ownerAllegiance == ActorAllegiance._pPlayerAllegiance) return;
        if (_pOwnerBrain == null) return;
        if (_pOwnerBrain._pOwnerActor == null) return;
        if (_pOwnerBrain._pOwnerActor._pNavMeshAgent == null) return;
        if (setup)
        {
            // Base speed is half the actor's max speed, not the agent's current speed; with max
            // speed 10 and group 2, base is 5 and the agent runs at 5 × 1.5 × 2 = 15.
            _initialSpeed = _pOwnerBrain._pOwnerActor._pSpeedMax * 0.5f;
            _initialAccel = _pOwnerBrain._pOwnerActor._pNavMeshAgent.acceleration;

            _pOwnerBrain._pOwnerActor._pNavMeshAgent.speed = _initialSpeed * (_cBaseNavigationMultiplier * (int)_pOwnerBrain._pGroup);
            // Acceleration is scaled by the same factor, for example 3 for group 2; a group value
            // of 0 would zero both speed and acceleration.
            _pOwnerBrain._pOwnerActor._pNavMeshAgent.acceleration *= _cBaseNavigationMultiplier * (int)_pOwnerBrain._pGroup;
        }
        else
        {
            // Restores speed to the half-max base value and acceleration to the value captured at
            // setup.
            _pOwnerBrain._pOwnerActor._pNavMeshAgent.speed = _initialSpeed;
            _pOwnerBrain._pOwnerActor._pNavMeshAgent.acceleration = _initialAccel;
        }
    }
    //------------------------------------------------------------------
    private void SwitchToState(STATE stateNew)
    {
        switch (_stateCurrent)
        {
            case STATE.MJSF_UNSET: { break; }
            case STATE.MJSF_DODGE: { break; }
            case STATE.MJSF_ESCAPE: { break; }
        }
        //---------
        _timerState = 0.0f;
        _statePrev = _stateCurrent;
        _stateCurrent = stateNew;
        switch (_stateCurrent)
        {
            // Trace of a round: entry with 3 left dodges, after 3 s with 2 left dodges again,
            // after 3 more s with 1 left no new order is issued, and after 3 more s the escape
            // starts.
            case STATE.MJSF_DODGE: if (_dodgesLeft > 1.0f) { CreateMovementDodgePos(); } break;

            case STATE.MJSF_UNSET:
            case STATE.MJSF_ESCAPE:
            default: { if (_pOwnerBrain != null) { _pOwnerBrain.StopAllMovement(false); } break; }
        }
        // ---------
    }
    //-------------------------------------------------------
    private void UpdateUnset()
    {
        if (_pOwnerBrain == null) { return; }
        if (_pOwnerBrain._pOwnerActor == null) { return; }
        if (ActorAllegiance.IsUsingPlayerSquad(_pOwnerBrain._pAllegiance)) { return; }
        // Direct cast, so the owner actor must be an ActorShip or this throws.
        ActorShip actor = (ActorShip)_pOwnerBrain._pOwnerActor;
        actor._pOrientForUpScroll = true;
        _dodgesLeft = _cNumDodges;
        SwitchToState(STATE.MJSF_DODGE);
    }
    //-------------------------------------------------------
    private void UpdateDodge()
    {
        if (_pOwnerBrain == null) { return; }
        if (_pOwnerBrain._pOwnerActor == null) { return; }
        if (ActorAllegiance.IsUsingPlayerSquad(_pOwnerBrain._pAllegiance)) { return; }
        // Each 3-second stretch in DODGE uses up one dodge.
        if (_timerState >= _cTimeBeforePathRePlan)
        {
            _dodgesLeft -= 1.0f;
            if (_dodgesLeft <= 0.0f)
            {
                // Speed and move order for the escape are set before the switch to ESCAPE.
                CreateMovementEscape();
                SwitchToState(STATE.MJSF_ESCAPE);
            }
            else
            {
                // Re-entering DODGE resets the state timer and may issue the next dodge move.
                SwitchToState(STATE.MJSF_DODGE);
            }
        }
    }
    //-------------------------------------------------------
    private void UpdateEscape()
    {
        if (_timerState >= _cTimeBeforeNextDodgeRound)
        {
            _dodgesLeft = _cNumDodges;
            // CreateMovementEscape set speed to four times base, so the boosted dodge speed is
            // reapplied before dodging resumes.
            _pOwnerBrain._pOwnerActor._pNavMeshAgent.speed = _initialSpeed * (_cBaseNavigationMultiplier * (int)_pOwnerBrain._pGroup);
            SwitchToState(STATE.MJSF_DODGE);
        }
    }

    //-------------------------------------------------------
    private void CreateMovementDodgePos()
    {
        // Alternates sides; the first call flips false to true, so the first dodge goes left.
        lastDodgeDirWasLeft = !lastDodgeDirWasLeft;
        Vector3 dodgePos = _pOwnerBrain._pHomePosition;
        if (lastDodgeDirWasLeft)
        {
            // Dodges land 10 units left or right of the home position, not of the current
            // position.
            dodgePos += Vector3.right * _cDodgeOffset * -1;
        }
        else 
        {
            dodgePos += Vector3.right * _cDodgeOffset;
        }
        // Integer Random.Range excludes its upper bound, so this adds a forward offset of -3 to 2
        // whole units.
        dodgePos += Vector3.forward * (float)Random.Range(-3, 3);
        _pOwnerBrain.IssueMoveOrder(dodgePos);
    }
    //-------------------------------------------------------
    private void CreateMovementEscape()
    {
        // Four times the base speed; with a base of 5 the escape runs at 20.
        _pOwnerBrain._pOwnerActor._pNavMeshAgent.speed = (_initialSpeed * 4.0f);
        // Escape target is 20 units along +z from home.
        Vector3 dangerPos = _pOwnerBrain._pHomePosition + (Vector3.forward * _cEscapeDistance);
        _pOwnerBrain.IssueMoveOrder(dangerPos);
    }
}
