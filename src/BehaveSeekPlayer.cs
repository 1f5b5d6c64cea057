/*
 * Sends the owner brain toward the player squad's position through a small state machine. OnUpdate
 * advances the timers and runs the handler for the current state. SwitchToState resets the state
 * timer and runs the entry action for the new state: issue a move order, finish, or stop all
 * movement. Losing the brain, pausing or shutting down returns it to unset.
 */
using UnityEngine;
using DeepThought;




public class BehaveSeekPlayer : BehaveBase
{
	//
	// --------- Members --------- 
	// 
	
	enum STATE
	{
		SP_UNSET = 0,
		SP_MOVING_TOWARDS,
		SP_FINISH,
		
		NUM_SP_STATES
	};
	
	//
	// --------- Member data --------- 
	// 
	
	const	float		_cTimeBeforePathRePlan	= 1.5f;
	
	
	STATE			_stateCurrent;
	STATE			_statePrev;
	
	float			_timerBehaviour;
	/// <summary>
	/// Reset on every switch, including re-entry into the same state, so each new move order
	/// restarts the re-plan wait.
	/// </summary>
	float			_timerState;
	
	
	//
	// --------- Methods --------- 
	// 
	
	public BehaveSeekPlayer()
	{
		_behave			= BrainsAndBehaviours.BEHAVIOUR.SEEK_PLAYER;
		
		_stateCurrent	= STATE.SP_UNSET;
		_statePrev	= STATE.SP_UNSET;
		
		_timerBehaviour	= 0.0f;
		_timerState = 0.0f;
	}
	
	
	protected override bool
	_pShouldUpdate
	{
		get
		{
			return base._pShouldUpdate;		// no changes
		}
	}

	//
	// --------- Methods --------- 
	// 
	
	public override void
	InitialiseDataFromXml( ref Neuron	_initData )
	{
		if (_initData == null)
		{	// no xml data - default values
			return;
		}	
		
		_dummyNeuron = null;
	}
	
	
	
	//
	// Real-time functions
	//
	
	protected override void
	OnUpdate()
	{
		// While already unset, this falls through to UpdateUnset, which returns early when there
		// is no brain.
		if( _pOwnerBrain == null && _stateCurrent != STATE.SP_UNSET )
		{
			SwitchToState( STATE.SP_UNSET );
			return;
		}
		
		_timerBehaviour += Time.deltaTime;
		_timerState += Time.deltaTime;
		
		switch( _stateCurrent )
		{
		case STATE.SP_MOVING_TOWARDS:
			UpdateMovingTowards();
			break;
			
		case STATE.SP_UNSET:
		// SP_FINISH has no case of its own, so it runs UpdateUnset and goes back to moving while
		// the squad has members.
		default:
			UpdateUnset();
			break;
		}
	}
	
	
	protected override void
	OnFixedUpdate()
	{
	}
	
	
	
	//
	// --------- Events --------- 
	// 
	
	protected override void
	OnShutdown()
	{
		if( _stateCurrent != STATE.SP_UNSET )
		{
			SwitchToState( STATE.SP_UNSET );
		}
	}
	
	
	protected override void
	OnPause()
	{
		if( _stateCurrent != STATE.SP_UNSET )
		{
			SwitchToState( STATE.SP_UNSET );
		}
	}
	
	
	protected override void
	OnUnPause()
	{
	}
	
	
	
	//
	// --------- Private interface --------- 
	// 
	
	
	private void
	SwitchToState( STATE stateNew )
	{
		switch( _stateCurrent )
		{
		case STATE.SP_UNSET:
			break;

		case STATE.SP_MOVING_TOWARDS:
			break;
			
		case STATE.SP_FINISH:
			break;
		}
		
		
		
		// Reset before the entry action so a fresh order always gets its full wait.
		_timerState = 0.0f;
		_statePrev = _stateCurrent;
		_stateCurrent = stateNew;
		
		switch( _stateCurrent )
		{
		case STATE.SP_MOVING_TOWARDS:
			CreateMovementTowards();
			break;
			
		case STATE.SP_FINISH:
			Finish();
			break;
			
		case STATE.SP_UNSET:
		default:
			
			// The unset branch is also reached after the brain is lost, hence the null check.
			if( _pOwnerBrain != null )
			{	// switching state 'manually' (from behaviour) - need to stop brain from current movement/state
				_pOwnerBrain.StopAllMovement( false );
			}
			
			break;
		}
	}
	
	
	private void
	UpdateUnset()
	{
		if( _pOwnerBrain == null )
		{
			return;
		}
		
		if( _pOwnerBrain._pOwnerActor == null )
		{
			return;
		}
		
		
		if (SquadPlayer._pInstance._pNumMembers > 0)
		{
			SwitchToState( STATE.SP_MOVING_TOWARDS );
			return;
		}
	}
	
	
	private void
	UpdateMovingTowards()
	{
		if (SquadPlayer._pInstance._pNumMembers <= 0)
		{
			SwitchToState( STATE.SP_UNSET );
			return;
		}
		
		if (_pOwnerBrain._pHasTargetValid)
		{
			SwitchToState( STATE.SP_FINISH );
			return;
		}
		
		// For example, if the brain stops after 1.0 s it waits until 1.5 s, then re-enters this
		// state to re-issue the order.
		if( _pOwnerBrain._pIsMoving == false && _timerState >= _cTimeBeforePathRePlan )
		{	/// brain has finished its move order - but we have yet to switch states - issue some new orders
			SwitchToState( STATE.SP_MOVING_TOWARDS );
			return;
		}
	}	

	
	
	private void
	CreateMovementTowards()
	{
		if( _pOwnerBrain == null )
		{
			return;
		}
		
		// Uses the squad position at the time of the order, so the destination only updates on the
		// next re-plan.
		Vector3 posOrder = SquadPlayer._pInstance._pPosition;
		
		_pOwnerBrain.IssueMoveOrder( posOrder );
	}	
}
