/*
 * Flies an AI-only ship (updates require AI allegiance) onto the screen toward the player squad,
 * past it and off the far side, then returns it to the actor pool. Flow: UNSET enters
 * MOVING_ON_SCREEN, which heads halfway toward a random point near the squad; on arrival EXIT
 * sends it beyond the squad; once it is no longer fully in camera view WAIT holds it for 2 seconds
 * before despawning. A fixed-step check against the nearest squad member destroys the ship and
 * damages the whole squad on contact. NavMeshSetup raises agent speed and acceleration by 1.5 and
 * restores them on pause or shutdown.
 */
using UnityEngine;
using DeepThought;

public class BehaveMoveStarShipScroller : BehaveBase
{
    private const float _cTimeBeforePathRePlan = 1.0f;
    private const float _cOverShootDistBase = 30.0f;
    private const float _cArrivalRangeSqrd = 100.0f;
    private const float _cReplanOnTargetPosChangeDistSqrd = 100.0f;//10.0 squared
    private const float _cBaseNavigationMultiplier = 1.5f;
    private const float _cCrashDistance = 25.0f;

    //--------------------------
    private enum STATE
    {
        MSSS_UNSET = 0,
        MSSS_STANDING,
        MSSS_MOVING,
        MSSS_MOVING_ON_SCREEN,
        MSSS_EXIT,
        MSSS_WAIT,

        NUM_MSSS_STATES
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
    /// <summary>
    /// Current move goal; both the arrival check and the exit orders use it.
    /// </summary>
    private Vector3 _currentDesitnation;
    private Vector3 _targetPos;
    /// <summary>
    /// Time.time when WAIT began, read by UpdateWait.
    /// </summary>
    private float _waitStartTime;
    private Actor _dummyActor;
    private int _dummyInt;
    private Vector3 _dummyVector;
    //-------------------------------------------------------
    public BehaveMoveStarShipScroller()
    {
        _behave = BrainsAndBehaviours.BEHAVIOUR.MOVE_STARSHIP_SCROLLER;
        _stateCurrent = STATE.MSSS_UNSET;
        _statePrev = STATE.MSSS_UNSET;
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
        // brain's target floor position, else the squad average once a target has been seen.
        if (GlobalInGameData._pIsMonitoringRank)
        {
            if (SquadPlayer._pInstance._pNumMembers > 0)
            {
                _targetPos = SquadPlayer._pInstance._pPositionAverage;
            }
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
        if (_pOwnerBrain == null && _stateCurrent != STATE.MSSS_UNSET)
        {
            SwitchToState(STATE.MSSS_UNSET);
            return;
        }

        _timerBehaviour += Time.deltaTime;
        _timerState += Time.deltaTime;

        switch (_stateCurrent)
        {
            case STATE.MSSS_MOVING_ON_SCREEN: UpdateMoveOnScreen(); break;
            case STATE.MSSS_EXIT: UpdateExitScreen(); break;
            case STATE.MSSS_WAIT: UpdateWait(); break;

            case STATE.MSSS_UNSET: UpdateUnset(); break;
            default: UpdateUnset(); break;
        }
    }
    //-------------------------------------------------------------------
    protected override void OnFixedUpdate()
    {
        _dummyVector = SquadPlayer._pInstance._pPosition;
        // Finds the squad member nearest the squad position and loads that actor into the reused
        // _dummyActor.
        _dummyInt = SquadPlayer._pInstance.GetNearestSquadMember(ref _dummyVector, -1);
        Actor.FindActor(_dummyInt, ref _dummyActor);
        // Squared distance under 25 means the two target positions are within 5 units; the ship
        // then takes 99999 damage and every squad member takes 50.
        if ((_dummyActor._pTargetPos - _pOwnerBrain._pOwnerActor._pTargetPos).sqrMagnitude < _cCrashDistance)   
        {
            _pOwnerBrain._pOwnerActor.TakeDamage(99999.0f, GlobalDefines.DAMAGE_TYPE.LAZER, _pOwnerBrain._pOwnerActor._pTargetPos, Vector3.forward);
            SquadPlayer._pInstance.DamageAllMembers(50.0f, GlobalDefines.DAMAGE_TYPE.LAZER);
        }
    }
    //-------------------------------------------------------------------
    protected override void OnShutdown()
    {
        if (_stateCurrent != STATE.MSSS_UNSET)
        {
            SwitchToState(STATE.MSSS_UNSET);
        }
        NavMeshSetup(false);
    }
    //-------------------------------------------------------------------
    protected override void OnPause()
    {
        if (_stateCurrent != STATE.MSSS_UNSET)
        {
            SwitchToState(STATE.MSSS_UNSET);
        }
        NavMeshSetup(false);
    }
    //-------------------------------------------------------------------
    protected override void OnUnPause()
    {
        // Unpausing restores only the speed boost; the state stays UNSET until the next update
        // restarts the approach.
        NavMeshSetup(true);
    }
    //------------------------------------------------------------------------------------------
    private void NavMeshSetup(bool setup)
    {
        if (_navMeshSetUp == setup) return;
        _navMeshSetUp = !_navMeshSetUp;
        if (_ownerAllegiance == ActorAllegiance._pPlayerAllegiance) return;
        if (_pOwnerBrain == null) return;
        if (_pOwnerBrain._pOwnerActor == null) return;
        if (_pOwnerBrain._pOwnerActor._pNavMeshAgent == null) return;
        if (setup)
        {
            // Uses the agent's current speed as the base, so a speed of 8 runs at 12 and is
            // restored to 8.
            _initialSpeed = _pOwnerBrain._pOwnerActor._pNavMeshAgent.speed;
            _initialAccel = _pOwnerBrain._pOwnerActor._pNavMeshAgent.acceleration;

            _pOwnerBrain._pOwnerActor._pNavMeshAgent.speed = _initialSpeed * _cBaseNavigationMultiplier;
            _pOwnerBrain._pOwnerActor._pNavMeshAgent.acceleration *= _cBaseNavigationMultiplier;
        }
        else
        {
            _pOwnerBrain._pOwnerActor._pNavMeshAgent.speed = _initialSpeed;
            _pOwnerBrain._pOwnerActor._pNavMeshAgent.acceleration = _initialAccel;
        }
    }
    //------------------------------------------------------------------
    private void SwitchToState(STATE stateNew)
    {
        switch (_stateCurrent)
        {
            case STATE.MSSS_UNSET: { break; }
            case STATE.MSSS_STANDING: { break; }
            case STATE.MSSS_MOVING: { break; }
            case STATE.MSSS_MOVING_ON_SCREEN: { break; }
            case STATE.MSSS_EXIT: { break; }
            case STATE.MSSS_WAIT: { break; }
        }
        //---------
        _timerState = 0.0f;
        _statePrev = _stateCurrent;
        _stateCurrent = stateNew;
        switch (_stateCurrent)
        {
            case STATE.MSSS_MOVING_ON_SCREEN:  CreateMovementForwards(); break;
            case STATE.MSSS_EXIT: CreateMovementExit(); break;
            case STATE.MSSS_WAIT: 
                // Records the start time and halts the ship while it waits to be despawned.
                _waitStartTime = Time.time;
                if (_pOwnerBrain != null) { _pOwnerBrain.StopAllMovement(false); } break;

            case STATE.MSSS_UNSET:
            case STATE.MSSS_STANDING:
            case STATE.MSSS_MOVING:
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
        SwitchToState(STATE.MSSS_MOVING_ON_SCREEN);
    }
    //-------------------------------------------------------
    private void UpdateMoveOnScreen()
    {
        if (_timerState >= _cTimeBeforePathRePlan)
        {
            // Arrival is checked only after at least 1 s in the state, within 10 units of the
            // goal.
            if ((_pOwnerBrain._pOurPos - _currentDesitnation).sqrMagnitude <= _cArrivalRangeSqrd)
            {
                SwitchToState(STATE.MSSS_EXIT);
                return;
            }
        }
    }
    //-------------------------------------------------------
    private void UpdateExitScreen()
    {
        // Reconsiders every 1 s, or as soon as the ship stops moving.
        if (_timerState >= _cTimeBeforePathRePlan || !_pOwnerBrain._pIsMoving)
        {
            if(_pOwnerBrain._pOwnerActor._pIsInCameraViewFull)
            {
                CreateMovementExit();
                // Re-entering EXIT resets the state timer so the next check is another second
                // away.
                SwitchToState(STATE.MSSS_EXIT);
            }else {
                // Once the ship is not fully in camera view it stops and waits instead of moving
                // on.
                SwitchToState(STATE.MSSS_WAIT);
            }
        }
    }
    //-------------------------------------------------------
    private void UpdateWait()
    {
        // Two seconds after WAIT began the spawn controller is notified and the actor is freed
        // back to its pool.
        if(Time.time > _waitStartTime + 2f)
        {
            _pOwnerBrain._pOwnerActor.NotifySpawnControllerOfDeathOrDespawn();
            ActorPool._pInstance.FreeActorOfType(_pOwnerBrain._pOwnerActor._pClass, _pOwnerBrain._pOwnerActor._pIdActor);
        }
    }
    //-------------------------------------------------------
    private void CreateMovementForwards()
    {
        // Integer Random.Range excludes its upper bound: 1 to 3 units forward and -4 to 3 units
        // sideways of the squad position.
        Vector3 destination = SquadPlayer._pInstance._pPosition + Vector3.forward * Random.Range(1,4) + Vector3.right * Random.Range(-4,4);
        Vector3 forward = destination - _ourPos;
        // Goes only halfway; a ship at z = 40 aiming at z = 2 heads for z = 21.
        _currentDesitnation = _ourPos + forward * 0.5f;
        _pOwnerBrain.IssueMoveOrder(_currentDesitnation);
        
    }
    //-------------------------------------------------------
    private void CreateMovementExit()
    {
        Vector3 forward = SquadPlayer._pInstance._pPosition - _pOwnerBrain._pHomePosition;
        // Extends the home-to-squad direction 1.5 times beyond the squad; with home at z = 40 and
        // squad at z = 0 the goal is z = -60.
        Vector3 goToPos = SquadPlayer._pInstance._pPosition + (forward * _cBaseNavigationMultiplier);
        _currentDesitnation = goToPos;
        _pOwnerBrain.IssueMoveOrder(_currentDesitnation);
    }
}
