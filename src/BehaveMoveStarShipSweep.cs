/*
 * Drives an AI ship through a three-state machine (unset, standing, moving) that each frame picks
 * a target point and issues nav-mesh move orders that aim past it. OnUpdate refreshes the target
 * position before dispatching to the state handler, and re-entering the moving state through
 * SwitchToState is how every replan happens. NavMeshSetup scales the agent's speed and
 * acceleration on setup and restores the saved values on shutdown or pause. The overshoot distance
 * carries over between plans: it grows after a valid path and shrinks after a failed one.
 */
using UnityEngine;

public class BehaveMoveStarShipSweep : BehaveBase
{
	/// <summary>
	/// Only owners with the AI allegiance run this behaviour's updates.
	/// </summary>
	protected override 		bool _pShouldUpdate { get { return base._pShouldUpdate && _ownerAllegiance == ActorAllegiance._pAiAllegiance; } }

	private const float 	_cTimeBeforePathRePlan 				= 1.0f;
	private const float 	_cOverShootDistBase 				= 30.0f;
	/// <summary>
	/// Arrival counts within 10 units of the path end; distances are compared squared so no square
	/// root is needed.
	/// </summary>
	private const float 	_cArrivalRangeSqrd 					= (10.0f * 10.0f);	
	private const float 	_cReplanOnTargetPosChangeDistSqrd 	= (10.0f * 10.0f);
	private const float		_cBaseNavigationMultiplier			= 1.5f;

	public BehaveMoveStarShipSweep()
	{
		_behave 			= BrainsAndBehaviours.BEHAVIOUR.MOVE_STARSHIP_SWEEP;
		_stateCurrent 		= STATE.MSSS_UNSET;
		_statePrev 			= STATE.MSSS_UNSET;

		_timerBehaviour 	= 0.0f;
		_timerState 		= 0.0f;
	}

	public override void InitialiseDataFromXml( ref DeepThought.Neuron _initData )
	{
		if( _initData == null )
		{
			return;
		}

		// Until a real target appears, the target is the ship's own position.
		_targetPos 		= _pOwnerBrain._pOurPos;		
		_hasHadTargetPos = false;
	}

	protected override void OnUpdate()
	{
		if( _navMeshSetUp == false )
		{
			NavMeshSetup( true );
		}

		// The flag is cleared every frame, so a target must be found again each frame. The sources
		// in priority order are: squad average while rank monitoring, then the brain's target,
		// then the squad average, but only if a brain target was ever seen.
		_hasTargetPos = false;
		if( GlobalInGameData._pIsMonitoringRank == true )
		{
			// Aa cheat for balancing...
			if( SquadPlayer._pInstance._pNumMembers > 0 )
			{
				_targetPos 		= SquadPlayer._pInstance._pPositionAverage;
				_hasTargetPos 	= true;
			}
		}
		else
		if( _pOwnerBrain._pHasTarget == true )
		{
			_targetPos 		= _pOwnerBrain._pTargetInfo._positionFloor;
			_hasTargetPos 	= true;
			_hasHadTargetPos = true;
		}
		else
		if( _hasHadTargetPos == true && SquadPlayer._pInstance._pNumMembers > 0 ) // if we never had one then just leave at zero and we assume _pOurPos is _targetPos too
		{
			_targetPos 		= SquadPlayer._pInstance._pPositionAverage;	
			_hasTargetPos 	= true;
		}

		if( _pOwnerBrain == null && _stateCurrent != STATE.MSSS_UNSET )
		{
			// Fail safe to remove the navmesh settings without running into null exceptions.
			SwitchToState( STATE.MSSS_UNSET );
			return;
		}

		_timerBehaviour += Time.deltaTime;
		_timerState 	+= Time.deltaTime;
		switch( _stateCurrent )
		{
			case STATE.MSSS_STANDING:
			{
				UpdateStanding();

					break;
			}
			case STATE.MSSS_MOVING:
			{
				UpdateMoving();

					break;
			}
			case STATE.MSSS_UNSET:
			default:
			{
				UpdateUnset();

					break;
			}
		}
	}
	protected override void OnFixedUpdate()
	{
	}

	protected override void OnShutdown()
	{
		if( _stateCurrent != STATE.MSSS_UNSET )
		{
			SwitchToState( STATE.MSSS_UNSET );
		}

		NavMeshSetup( false );
	}
	protected override void OnPause()
	{
		if( _stateCurrent != STATE.MSSS_UNSET )
		{
			SwitchToState( STATE.MSSS_UNSET );
		}

		NavMeshSetup( false );
	}
	protected override void OnUnPause()
	{
		NavMeshSetup( true );
	}

	private void NavMeshSetup( bool setup )
	{
		if( _navMeshSetUp == setup )
		{
			return;
		}

		// The flag flips before the guards below, so it follows the requested state even when
		// there is no agent to change. This lets the early return above block a restore that has
		// no matching setup.
		_navMeshSetUp = (_navMeshSetUp == false);

		if( _ownerAllegiance == ActorAllegiance._pPlayerAllegiance )
		{
			return;
		}

		if( _pOwnerBrain == null )
		{
			return;
		}
		if( _pOwnerBrain._pOwnerActor == null )
		{	
			return;
		}
		if( _pOwnerBrain._pOwnerActor._pNavMeshAgent == null )
		{	
			return;
		}

		if( setup == true )
		{
			_initialSpeed 		= _pOwnerBrain._pOwnerActor._pSpeedMax;
			_initialAccel		= _pOwnerBrain._pOwnerActor._pNavMeshAgent.acceleration;

			// For example, a max speed of 10 in group 2 gives 10 * (1.5 * 2) = 30, and the
			// acceleration is tripled the same way.
			_pOwnerBrain._pOwnerActor._pNavMeshAgent.speed 		= _initialSpeed * (_cBaseNavigationMultiplier * ((int)_pOwnerBrain._pGroup));
			_pOwnerBrain._pOwnerActor._pNavMeshAgent.acceleration 	*= _cBaseNavigationMultiplier * ((int)_pOwnerBrain._pGroup);
		}
		else
		{
			_pOwnerBrain._pOwnerActor._pNavMeshAgent.speed 		= _initialSpeed;
			_pOwnerBrain._pOwnerActor._pNavMeshAgent.acceleration 	= _initialAccel;
		}		
	}

	private 	bool 				_navMeshSetUp						= false;
	private 	bool				_hasBeenOnScreenThisMovement		= false;
	private 	bool				_hasCheckedDestThisMovement			= false;

	private 	bool				_hasTargetPos;
	private 	bool				_hasHadTargetPos;
	private 	float 				_initialSpeed 						= 0.0f;
	private 	float 				_initialAccel 						= 0.0f;

	private 	float 				_overShootDistToUse					= 0.0f;

	private 	Vector3				_currentDesitnation;

	private 	Vector3				_targetPos;
	private 	Vector3				_targetPosAtPathPlan;


	// STATES
	private 	STATE 				_stateCurrent;
	private 	STATE 				_statePrev;

	private 	float 				_timerBehaviour;
	private 	float 				_timerState;

	private enum STATE
	{
		MSSS_UNSET = 0,
		MSSS_STANDING,
		MSSS_MOVING,

		NUM_MSSS_STATES,
	}

	private void SwitchToState( STATE stateNew )
	{
		// Exit previous state.
		switch( _stateCurrent )
		{
			case STATE.MSSS_UNSET:
			{
					break;
			}
			case STATE.MSSS_STANDING:
			{
					break;
			}
			case STATE.MSSS_MOVING:
			{
					break;
			}
		}

		// Resetting the state timer restarts the one-second wait before arrival and squad-move
		// checks for each new plan.
		_timerState 	= 0.0f;

		_statePrev 		= _stateCurrent;
		_stateCurrent 	= stateNew;

		// Enter next state.
		switch( _stateCurrent )
		{
			case STATE.MSSS_MOVING:
			{
				// Switching from MOVING to MOVING runs this again, which is how every replan
				// issues a fresh order.
				CreateMovementTowards();

					break;
			}
			case STATE.MSSS_UNSET:
			case STATE.MSSS_STANDING:
			default:
			{
				if( _pOwnerBrain != null )
				{
					_pOwnerBrain.StopAllMovement( false );
				}

					break;
			}
		}
	}

	private void UpdateUnset()
	{
		if( _pOwnerBrain == null )
		{
			return;
		}
		if( _pOwnerBrain._pOwnerActor == null )
		{	
			return;
		}

		// Owners whose allegiance uses the player squad stay unset and never move.
		if( ActorAllegiance.IsUsingPlayerSquad( _pOwnerBrain._pAllegiance ) == true ) // just stay still
		{
			return;
		}

		SwitchToState( STATE.MSSS_STANDING );
	}

	private void UpdateStanding()
	{
		if( _hasTargetPos == false )
		{
			return;
		}

		SwitchToState( STATE.MSSS_MOVING );
	}

	private void UpdateMoving()
	{
		if( _hasTargetPos == false )
		{
			SwitchToState( STATE.MSSS_STANDING );
			return;
		}

		if( _hasBeenOnScreenThisMovement == false )
		{
			// Partial visibility marks the ship as having entered the screen. After that, leaving
			// the screen entirely below triggers a replan.
			_hasBeenOnScreenThisMovement = _pOwnerBrain._pOwnerActor._pIsInCameraViewPart;
		}
		if( _hasBeenOnScreenThisMovement == true && _pOwnerBrain._pOwnerActor._pIsInCameraViewPart == false )
		{
			SwitchToState( STATE.MSSS_MOVING ); // we just had one so replan off screen
			return;
		}

		if( _hasCheckedDestThisMovement == false )
		{
			// The path is checked only once per movement, and only after the agent has finished
			// computing it.
			if( _pOwnerBrain._pOwnerActor._pNavMeshAgent != null && _pOwnerBrain._pOwnerActor._pNavMeshAgent.pathPending == false )
			{
				_hasCheckedDestThisMovement = true;
				if( _pOwnerBrain._pOwnerActor._pNavMeshAgent.hasPath == false || _pOwnerBrain._pOwnerActor._pNavMeshAgent.pathStatus == NavMeshPathStatus.PathInvalid )
				{
					// A failed plan retries with a shorter overshoot: for example, 60 becomes 45,
					// then 33.75.
					_overShootDistToUse *= 0.75f;
					SwitchToState( STATE.MSSS_MOVING );
					return;
				}
				else
				{
					// After a valid path the overshoot is 30 per group, so group 2 overshoots by
					// 60 on the next plan.
					_overShootDistToUse = _cOverShootDistBase * ((int)_pOwnerBrain._pGroup);

					// We can use the destination instead of the _pOwnerBrain._pNavMeshAgent.destination becase we planned the path based the movment
					_currentDesitnation = _pOwnerBrain._pOwnerActor.GetCurrentPathEndPos();
				}
			}
		}

		if( _timerState >= _cTimeBeforePathRePlan )
		{
			if( (_pOwnerBrain._pOurPos - _currentDesitnation).sqrMagnitude <= _cArrivalRangeSqrd )
			{
				SwitchToState( STATE.MSSS_MOVING );
				return;
			}

			// A replan is also made once the squad's average position has moved 10 or more units
			// from the target used for this plan.
			if( (_targetPosAtPathPlan - SquadPlayer._pInstance._pPositionAverage).sqrMagnitude >= _cReplanOnTargetPosChangeDistSqrd )
			{
				SwitchToState( STATE.MSSS_MOVING );
				return;
			}
		}
	}
	private void CreateMovementTowards()
	{
		if( _hasTargetPos == false )
		{
			return;
		}

		// Clearing these flags gives the new movement its own on-screen and path checks.
		_hasBeenOnScreenThisMovement 	= false;
		_hasCheckedDestThisMovement 	= false;

		_targetPosAtPathPlan 		= _targetPos;
		_currentDesitnation 		= (_targetPos - _pOwnerBrain._pOurPos).normalized;
		// For example, with the ship at the origin, the target at (10,0,0) and an overshoot of 60,
		// the order goes to (70,0,0). The first plan uses an overshoot of 0 and aims at the target
		// itself.
		_currentDesitnation 		= _targetPos + _currentDesitnation * _overShootDistToUse;

		_pOwnerBrain.IssueMoveOrder( _currentDesitnation );
	}
}
