/*
 *      Used for the boss movement at the end of Jek14 It has three stages.
 * 
 */
 using UnityEngine;

public class BehaveMoveJek14StarShipConfrontation : BehaveBase
{
    /// <summary>
    /// Length of each dodge or confront move: every 3 seconds of state time spends one from
    /// _dodgesLeft.
    /// </summary>
    private const float _cTimeBeforePathRePlan			= 3.0f;						// How long we wait before re-evaluating our position
    private const float _cTimeBeforeNextDodgeRound		= 10.0f;					// After we've escaped, how long before the next round

    private const float _cArrivalRangeSqrd				= 10.0f * 10.0f;			// How close before we decide we've arrived at our destination?
    
    private const float _cReplanOnTargetPosChangeDistSqrd = 10.0f * 10.0f;			// If the target moves this distance then re-eval path to it

    private const float _cBaseNavigationMultiplier		= 1.5f;						// Controls our set speed
    
    private const float _cDodgeOffset                   = 10.0f;                    // The distance either side we dodge
    
    private const float _cEscapeDistance                = 20.0f;                    // The distance that we escape 
    private const int   _cNumDodges                     = 3;                        // Number of dodges before we escape
    private const int   _cNumMovesConfront              = 5;                        // Number of confrontation moves
    
    /// <summary>
    /// Compared in OnFixedUpdate against a squared distance, so contact triggers within about 5.48
    /// units, the square root of 30.
    /// </summary>
    private const float _cCrashDistance                 = 30.0f;                    // if we're this close to the player, crash into player for a kill!
    
    public enum STATE
    {
        MJSC_UNSET,         // =0
        MJSC_DODGE,         // =1
        MJSC_ESCAPE,        // =2
        MJSC_CONFRONT,      // =3
        NUM_MJSF_STATES,    // =4
    }
    
    private STATE					_stateCurrent;				// What's we're currently doing
    private STATE                   _statePrev;                 // What we were previously doing
    private float					_timerBehaviour;			// How long have we been alive?
    private float					_timerState;				// how long have we been in our current state?
    private bool                    _navMeshSetUp;              // true between when we boot and shut down
    private bool                    _hasHadTargetPos;
    private float                   _initialSpeed;
    private float                   _initialAccel;
    private Vector3					_targetPos;
    /// <summary>
    /// Moves left in the current round. Confront rounds reuse it, starting it at
    /// _cNumMovesConfront.
    /// </summary>
    private float                   _dodgesLeft             = _cNumDodges;
    /// <summary>
    /// Flipped before each side-step target is made, so targets alternate sides, with the first
    /// going left.
    /// </summary>
    private bool                    lastDodgeDirWasLeft     = false;
    /// <summary>
    /// Saved on pause and restored on unpause. It keeps its last value if a pause happens while
    /// unset.
    /// </summary>
    private STATE                   _pauseState;
    /// <summary>
    /// Flipped at the end of each escape. Starting false means the first escape leads into a
    /// confront round, the next into dodges, and so on alternately.
    /// </summary>
    private bool                    _lastWasDodge           = false;
    
    /// <summary>
    /// Read by the boss ranged-attack behaviour to decide when to lay mines.
    /// </summary>
    public STATE					_pStateCurrent { get { return _stateCurrent; } }
    
    protected override bool         _pShouldUpdate { get { return base._pShouldUpdate && _ownerAllegiance == ActorAllegiance._pAiAllegiance; } }                  

    public BehaveMoveJek14StarShipConfrontation()       
    {
        _behave					= BrainsAndBehaviours.BEHAVIOUR.MOVE_JEK14_STARSHIP_CONFRONTATION;
        _stateCurrent			= STATE.MJSC_UNSET;
        _statePrev				= STATE.MJSC_UNSET;
        _timerBehaviour			= 0.0f;
        _timerState				= 0.0f;
    }
    
    public override void InitialiseDataFromXml(ref DeepThought.Neuron _initData)
    {
        if (_initData == null)
        {
            return;
        }
        
        // With init data present, the target starts at the owner's own position, and no real
        // target counts as seen yet.
        _targetPos              = _pOwnerBrain._pOurPos;
        _hasHadTargetPos        = false;
    }
    
    protected override void OnUpdate() 
    {
        // The first update applies the nav agent speed boost, and the flag stops it from
        // compounding on later frames.
        if (!_navMeshSetUp)
        {
            NavMeshSetup(true);
        }
        
        // While rank is monitored, the target is the player squad's average position. Otherwise it
        // is the brain's target floor position, falling back to the squad average once a target
        // has been seen and then lost.
        if (GlobalInGameData._pIsMonitoringRank)
        {
            if (SquadPlayer._pInstance._pNumMembers > 0)
            {
                _targetPos = SquadPlayer._pInstance._pPositionAverage;
            }
        }
        else
        {
            if (_pOwnerBrain._pHasTarget)
            {
                _targetPos      = _pOwnerBrain._pTargetInfo._positionFloor;
                _hasHadTargetPos= true;
            }
			else if (_hasHadTargetPos && SquadPlayer._pInstance._pNumMembers > 0)
			{
				_targetPos      = SquadPlayer._pInstance._pPositionAverage;
			}
        }
        
        if (_pOwnerBrain == null && _stateCurrent != STATE.MJSC_UNSET)
        {
            SwitchToState(STATE.MJSC_UNSET);
            return;
        }
        
        _timerBehaviour += Time.deltaTime;
        _timerState += Time.deltaTime;

        switch (_stateCurrent)
        {
            case STATE.MJSC_CONFRONT		: UpdateConfront();	break;
            case STATE.MJSC_DODGE	        : UpdateDodge();	break;		
            case STATE.MJSC_ESCAPE	        : UpdateEscape();	break;		
            case STATE.MJSC_UNSET		    :					// falling deliberately
            default							: UpdateUnset();	break;
        }
    }
    

    
    protected override void OnFixedUpdate()
    {
        // Worked example: a squad average 5 units away gives 25, which is under 30, so every
        // member takes 2000 LAZER damage on each physics step while that close.
        if ((SquadPlayer._pInstance._pPositionAverage - _pOwnerBrain._pOwnerActor.transform.position).sqrMagnitude < _cCrashDistance)
        {
            SquadPlayer._pInstance.DamageAllMembers(2000, GlobalDefines.DAMAGE_TYPE.LAZER);
        }
    }
   
    protected override void OnShutdown()
    {
        // Dropping to unset stops all movement before the agent values are restored.
        if (_stateCurrent != STATE.MJSC_UNSET)
        {
            SwitchToState(STATE.MJSC_UNSET);
        }
        
        NavMeshSetup(false);
    }
    
    protected override void OnPause()
    {
        // If paused while unset, _pauseState keeps its older value, so unpause switches back to
        // that earlier state.
        if (_stateCurrent != STATE.MJSC_UNSET)
        {
            // degrade to unset state
            _pauseState = _stateCurrent;
            SwitchToState(STATE.MJSC_UNSET);
        }

        NavMeshSetup(false);
    }
    
    protected override void OnUnPause()
    {
        // Re-entering dodge or confront resets the state timer and issues a fresh move if more
        // than one move is left.
        SwitchToState(_pauseState);
        
        NavMeshSetup(true);
    }

    private void NavMeshSetup(bool setup)
    {
        // Calls that match the current flag do nothing. The flag flips before the early returns,
        // so setup and teardown stay paired even when there is no agent.
        if (_navMeshSetUp == setup)
        {
            return;
        }
        _navMeshSetUp = !_navMeshSetUp;
        
        if (_ownerAllegiance == ActorAllegiance._pPlayerAllegiance)
        {
            return;
        }
        
        if (_pOwnerBrain == null)
        {
            return;
        }
        
        if (_pOwnerBrain._pOwnerActor == null)
        {
            return;
        }
        
        if (_pOwnerBrain._pOwnerActor._pNavMeshAgent == null)
        {
            return;
        }
        
        if (setup) 
        {								
            // _initialSpeed is half the actor's max speed, not the agent's current speed, and
            // teardown restores the agent to that half value.
            _initialSpeed							= _pOwnerBrain._pOwnerActor._pSpeedMax * 0.5f;
            _initialAccel							= _pOwnerBrain._pOwnerActor._pNavMeshAgent.acceleration;
            // Worked example: max speed 8 and group 2 give an initial speed of 4 and an agent
            // speed of 4 × 1.5 × 2 = 12, with acceleration scaled by 3.
            _pOwnerBrain._pOwnerActor._pNavMeshAgent.speed			= _initialSpeed * (_cBaseNavigationMultiplier * (int)_pOwnerBrain._pGroup);
            _pOwnerBrain._pOwnerActor._pNavMeshAgent.acceleration	*= _cBaseNavigationMultiplier * (int)_pOwnerBrain._pGroup;
        }
        else
        {
            _pOwnerBrain._pOwnerActor._pNavMeshAgent.speed			= _initialSpeed;
            _pOwnerBrain._pOwnerActor._pNavMeshAgent.acceleration	= _initialAccel;
        }
    }

    private void SwitchToState(STATE stateNew)
    {
        // Leaving a state does no per-state work.
        switch (_stateCurrent)
        {
            case STATE.MJSC_UNSET		    :	break;
            case STATE.MJSC_DODGE		    :	break;
            case STATE.MJSC_ESCAPE		    :	break;
        }
        
        // Every switch, even to the same state, restarts the 3-second move timer.
        _timerState				= 0.0f;
        _statePrev				= _stateCurrent;              
        _stateCurrent			= stateNew;

        switch (_stateCurrent)
        {
            case STATE.MJSC_CONFRONT:
                
                {
                    // Confront sets reverse up-scroll on the ship and dodge clears it; both casts
                    // take the owner actor to be an ActorShip.
                    ActorShip dingo             = (ActorShip)_pOwnerBrain._pOwnerActor;
                    dingo._pReverseUpscroll     = true;
                    
                    // No new order is issued when only one move is left, so the last move of a
                    // round holds the previous position. For confront, orders go out at 5, 4, 3
                    // and 2, none at 1, and escape comes at 0.
                    if (_dodgesLeft > 1)
                    {
                        CreateMovementDodgePos();
                    }

                }
                break;
                
            case STATE.MJSC_DODGE:
                {
                    ActorShip dingo             = (ActorShip)_pOwnerBrain._pOwnerActor;
                    dingo._pReverseUpscroll     = false;

                    // A dodge round starting from 3 issues side-steps at 3 and 2, holds for 3
                    // seconds at 1, then escapes when the count reaches 0.
                    if (_dodgesLeft > 1)
                    {
                        CreateMovementDodgePos();
                    }
                }
                break;
                
            case STATE.MJSC_UNSET:					// falling deliberately

            default:
                
                {
                    if (_pOwnerBrain != null)
                    {
                        _pOwnerBrain.StopAllMovement(false); 
                    }
                }
                
                break;
        }
    }

    private void UpdateUnset()
    {
        if (_pOwnerBrain == null)
        {
            return;
        }
        
        if (_pOwnerBrain._pOwnerActor == null)
        {
            return;
        }
        
        // Player-squad owners stay unset and never start the sequence.
        if (ActorAllegiance.IsUsingPlayerSquad(_pOwnerBrain._pAllegiance))
        {
            return;
        }
        
        //Set the ship to orient for an up scrolling shooter
        ActorShip aShip        = (ActorShip) _pOwnerBrain._pOwnerActor;
        // Orients the ship for the up-scrolling view, then opens a full dodge round.
        aShip._pOrientForUpScroll = true;
        
        _dodgesLeft         = _cNumDodges;
        SwitchToState(STATE.MJSC_DODGE);
    }

        
        
    private void UpdateDodge()
    {
        if (_pOwnerBrain == null)
        {
            return;
        }
        
        if (_pOwnerBrain._pOwnerActor == null)
        {
            return;
        }

        if (ActorAllegiance.IsUsingPlayerSquad(_pOwnerBrain._pAllegiance))
        {
            return;
        }      
        
        if (_timerState >= _cTimeBeforePathRePlan)
        {
            _dodgesLeft--;
            
            if (_dodgesLeft <= 0)
            {
                CreateMovementEscape();
                SwitchToState(STATE.MJSC_ESCAPE);
            }
            else
            {
                SwitchToState(STATE.MJSC_DODGE);
            }
        }
    }
    
    private void UpdateConfront()
    {
        if (_pOwnerBrain == null)
        {
            return;
        }
        
        if (_pOwnerBrain._pOwnerActor == null)
        {
            return;
        }

        if (ActorAllegiance.IsUsingPlayerSquad(_pOwnerBrain._pAllegiance))
        {
            return;
        }   
        
        //
        // Fire head on (confrontational fire
        //
            
        if (_dodgesLeft != _cNumMovesConfront && _pOwnerBrain._pIsMoving)
        {
            // No shots during the first confront move, while the count still equals 5, and only
            // while the brain reports movement.
            _pOwnerBrain.RequestAttackRanged();
        }
        
        //
        // state stuff
        //
        
        if (_timerState >= _cTimeBeforePathRePlan)
        {
            _dodgesLeft--;
            
            if (_dodgesLeft <= 0)
            {
                CreateMovementEscape();
                SwitchToState(STATE.MJSC_ESCAPE);
            }
            else
            {                
                SwitchToState(STATE.MJSC_CONFRONT);
            }
        }
    }
    

    
    private void UpdateEscape()
    {
        // Escape lasts 10 seconds, then the next round starts with a fresh count.
        if (_timerState >= _cTimeBeforeNextDodgeRound)
        {
            _pOwnerBrain._pOwnerActor._pNavMeshAgent.speed = _initialSpeed * (_cBaseNavigationMultiplier * (int)_pOwnerBrain._pGroup);
            _lastWasDodge = !_lastWasDodge;
            
            if (_lastWasDodge)
            {
                _dodgesLeft = _cNumMovesConfront;
                SwitchToState(STATE.MJSC_CONFRONT);
            }
            else
            {
                _dodgesLeft = _cNumDodges;
                SwitchToState(STATE.MJSC_DODGE);
            }
        }
    }
    
    
    private void CreateMovementDodgePos()
    {
        lastDodgeDirWasLeft = !lastDodgeDirWasLeft;
        
        // Targets sit 10 units either side of the home position on x, not of the current position,
        // so the ship swings back and forth across home.
        Vector3 pos = _pOwnerBrain._pHomePosition;
        
        if (lastDodgeDirWasLeft)
        {
            pos += Vector3.right * -_cDodgeOffset;
        }
        else
        {
            pos += Vector3.right * _cDodgeOffset;
        }
        
        // Unity's integer Random.Range excludes its max, so the forward offset is a whole number
        // from -3 to 2.
        pos += Vector3.forward * (float)Random.Range(-3, 3); // so they don't go linearly in a line

        _pOwnerBrain.IssueMoveOrder(pos);
    }
    
    /// <summary>
    /// Sets agent speed to 4 × half max speed, which is twice max speed, then heads for a point 20
    /// units along +z from home. UpdateEscape sets the round speed again when the next round starts.
    /// </summary>
    private void CreateMovementEscape()
    {
        // speed up x4
        _pOwnerBrain._pOwnerActor._pNavMeshAgent.speed = _initialSpeed * 4.0f;
        
        // Move back a bit
        Vector3 pos = _pOwnerBrain._pHomePosition + Vector3.forward * _cEscapeDistance;
        
        _pOwnerBrain.IssueMoveOrder(pos);
    }
}
