/*
 * Keeps a unit that is not neutral between a minimum and maximum distance of its brain's target,
 * or of the player's squad when it has no target. OnFixedUpdate refreshes the destination, its
 * direction and its distance on each physics step. OnUpdate then runs a small state machine that
 * reads those cached values to choose standing, moving towards or moving away. Every state change
 * goes through SwitchToState, which resets the state timer and then either issues a move order or
 * stops all movement. The moving states stop at the middle of the range rather than at its edges,
 * so the unit settles well inside the band.
 */
using DeepThought;
using UnityEngine;


//------------------------------------------------------------------------------------------
//------------------------------------------------------------------------------------------
public class BehaveMoveWithinRangeOfSquad : BehaveBase
{
	private enum STATE
	{
		MWROS_UNSET = 0,
		MWROS_STANDING,
		MWROS_MOVING_TOWARDS,
		MWROS_MOVING_AWAY,

		NUM_MWROS_STATES,
	}

	//----------------------------------------------------------------------------------------
	const float _cTimeBeforePathRePlan = 1.5f;
	/// <summary>
	/// Compared against the squared shift of the destination, so 16 means it has moved at least 4
	/// units since the previous physics step.
	/// </summary>
	const float _cDistToPathRePlanSqrd = 16.0f;  //If Target Moved x units, then REPLAN PATH (REPATH);

	//----------------------------------------------------------------------------------------
	STATE _stateCurrent;
	STATE _statePrev;
	/// <summary>
	/// _timerState resets on every state switch and decides when a path is issued again;
	/// _timerBehaviour only accumulates.
	/// </summary>
	float _timerBehaviour;
	float _timerState;

	float _destDistCurrent;
	/// <summary>
	/// Vector3.zero also means "no destination" (see _pHasDestinationPos), so a destination exactly
	/// at the world origin reads as none.
	/// </summary>
	Vector3 _destPosCurrrent;
	Vector3 _destPosPrev;
	Vector3 _destDirCurrent;

	/// <summary>
	/// These defaults are used when the data lacks a node; _rangeMid is recomputed from the other
	/// two after loading.
	/// </summary>
	float _rangeMin = 10.0f;
	float _rangeMax = 30.0f;
	float _rangeMid = 20.0f;

	//----------------------------------------------------------------------------------------
	public BehaveMoveWithinRangeOfSquad() : base()
	{
		_behave = BrainsAndBehaviours.BEHAVIOUR.MOVE_WITHIN_RANGE_OF_SQUAD;

		_stateCurrent = STATE.MWROS_UNSET;
		_statePrev = STATE.MWROS_UNSET;
		_timerBehaviour = 0.0f;
		_timerState = 0.0f;

		_destPosCurrrent = Vector3.zero;
	}

	private static readonly string _cDataNodeName_DistMin = "distFromTargetMin";
	private static readonly string _cDataNodeName_DistMax = "distFromTargetMax";

	//------------------------------------------------------------------
	protected override bool _pShouldUpdate
	{
		//CUSTOM CONSTRAINTS CAN BE ADDED IN INHERITED CLASSES OVER-riding this prop
		get{ return ( (base._pShouldUpdate) && ( _ownerAllegiance != GlobalDefines.ALLEGIANCE.NEUTRAL ) ); }
	}

	//------------------------------------------------------------------
	bool _pHasDestinationPos
	{
		get{ return ( _destPosCurrrent != Vector3.zero ); }
	}

	//------------------------------------------------------------------
	public override void InitialiseDataFromXml( ref Neuron _initData )
	{
		if( _initData == null ) { return; }

		_dummyNeuron = _initData.tryGetChild( _cDataNodeName_DistMin );
		if( _dummyNeuron != null )
		{
			_rangeMin = _dummyNeuron.Number;
		}
		else
		{ 
			Debug.LogWarning( "BehaveMoveWithinRangeOfSquad::InitialiseDataFromXml - no Min Range Neuron Found " );
		}

		_dummyNeuron = _initData.tryGetChild( _cDataNodeName_DistMax );
		if( _dummyNeuron != null )
		{
			_rangeMax = _dummyNeuron.Number;
		}
		else
		{ 
			Debug.LogWarning( "BehaveMoveWithinRangeOfSquad::InitialiseDataFromXml - no Max Range Neuron Found " );
		}

		// This is the middle of the band: with min 10 and max 30 it gives 10 + 20 * 0.5 = 20, the
		// distance at which the moving states switch to standing.
		_rangeMid = _rangeMin + ((_rangeMax-_rangeMin) * 0.5f);

		_dummyNeuron = null;
	}

	//------------------------------------------------------------------
	protected override void OnUpdate() 
	{	
		// Losing the brain drops the machine back to UNSET once; later frames with no brain fall
		// through to UpdateUnset, which returns at once.
		if( ( _pOwnerBrain == null ) && ( _stateCurrent != STATE.MWROS_UNSET ) )
		{ 
			SwitchToState( STATE.MWROS_UNSET ); 
			return;
		}

		_timerBehaviour += Time.deltaTime;
		_timerState += Time.deltaTime;	

		switch( _stateCurrent )
		{
		case STATE.MWROS_STANDING:	      UpdateStanding(); break;

		case STATE.MWROS_MOVING_TOWARDS:  UpdateMovingTowards(); break;    	
		case STATE.MWROS_MOVING_AWAY:	  UpdateMovingAway(); break;	


		case STATE.MWROS_UNSET:		   
		default:                          UpdateUnset(); break;        
		}
	}

	//------------------------------------------------------------------
	protected override void OnFixedUpdate() 
	{		
		// Destination data is refreshed here, so the state handlers in OnUpdate read values from
		// the last physics step.
		UpdateDestinationData();
	}
	//------------------------------------------------------------------
	protected override void OnShutdown() 
	{
		if( _stateCurrent != STATE.MWROS_UNSET )
		{ 
			SwitchToState( STATE.MWROS_UNSET ); 
		}
	}

	//------------------------------------------------------------------
	protected override void OnPause() 
	{
		if( _stateCurrent != STATE.MWROS_UNSET )
		{
			SwitchToState( STATE.MWROS_UNSET ); 
		}
	}

	//------------------------------------------------------------------
	protected override void OnUnPause() 
	{
	}

	//------------------------------------------------------------------
	void SwitchToState( STATE stateNew )
	{	
		switch( _stateCurrent )
		{
		case STATE.MWROS_UNSET:           break;

		case STATE.MWROS_STANDING:        break;

		case STATE.MWROS_MOVING_TOWARDS:  break;
		case STATE.MWROS_MOVING_AWAY:	  break;
		}	

		_timerState = 0.0f;
		_statePrev = _stateCurrent;
		_stateCurrent = stateNew;

		switch( _stateCurrent )
		{
		case STATE.MWROS_MOVING_TOWARDS: CreateMovementTowards(); break;
		case STATE.MWROS_MOVING_AWAY:	 CreateMovementAway();    break;


		case STATE.MWROS_UNSET:			
		case STATE.MWROS_STANDING:
		// Standing and unset both halt the unit; the null check covers the switch to UNSET made
		// after the brain is lost.
		default:                          if(_pOwnerBrain != null) { _pOwnerBrain.StopAllMovement(); } break;
		}
	}

	//------------------------------------------------------------------
	void UpdateDestinationData()
	{
		if( _pOwnerBrain == null )
		{
			_destPosCurrrent = Vector3.zero;
			if( _stateCurrent != STATE.MWROS_UNSET )
			{
				SwitchToState( STATE.MWROS_UNSET ); 
			}

			return; 
		}
		
		// The brain's target takes priority; with no target, the squad's position is used.
		_destPosCurrrent = (_pOwnerBrain._pHasTarget) ? (_pOwnerBrain._pTargetInfo._positionFloor) : (SquadPlayer._pInstance._pPosition);	

		_destDirCurrent = _destPosCurrrent - _pOwnerBrain._pOurPos;
		_destDistCurrent = _destDirCurrent.magnitude;
		// The distance is taken before normalising, so _destDistCurrent keeps the real distance
		// while _destDirCurrent becomes a unit vector from the unit towards the destination.
		_destDirCurrent.Normalize();

		//if dest was changed, re-plan to it,
		bool hasTargetChanged = ( _cDistToPathRePlanSqrd <= (_destPosCurrrent - _destPosPrev).sqrMagnitude ) ? (true) : (false);
		_destPosPrev = _destPosCurrrent;
		if( hasTargetChanged && ( _stateCurrent != STATE.MWROS_UNSET ) )
		{
			SwitchToState( STATE.MWROS_STANDING );

			return;
		}
	}
	//------------------------------------------------------------------
	void UpdateUnset()
	{
		if( _pOwnerBrain == null )                                   { return; }
		if( _pOwnerBrain._pOwnerActor == null )                      { return; }
		// Units on the player squad's side never leave UNSET.
		if( ActorAllegiance.IsUsingPlayerSquad( _pOwnerBrain._pAllegiance ) == true ) { return; }

		SwitchToState( STATE.MWROS_STANDING );
		
		return;
	}

	//------------------------------------------------------------------
	void UpdateStanding()
	{				
		if( _pHasDestinationPos == false )                            { return; }


		// With a band of 10 to 30, a unit at 35 moves towards, one at 6 moves away, and anywhere
		// from 10 to 30 it stays put.
		if( _destDistCurrent > _rangeMax )
		{
			SwitchToState( STATE.MWROS_MOVING_TOWARDS );
			return;	
		}
		else if( _destDistCurrent < _rangeMin )
		{
			SwitchToState( STATE.MWROS_MOVING_AWAY );
			return;	
		}

		return;
	}


	//------------------------------------------------------------------
	void UpdateMovingTowards()
	{	
		//Are we there Yet?  
		if( _pHasDestinationPos == false )                            { SwitchToState( STATE.MWROS_STANDING ); return; }
		if( _destDistCurrent < _rangeMin )
		{
			SwitchToState( STATE.MWROS_MOVING_AWAY );
			return;	
		}
		// Moving towards stops at the middle rather than at max: with defaults it keeps going at
		// 25 and stands at 19.
		if( _destDistCurrent < _rangeMid )
		{
			SwitchToState( STATE.MWROS_STANDING );
			return;	
		}
	

		// Switching to the same state runs CreateMovementTowards again with the latest
		// destination, but only once the brain has stopped and 1.5 seconds have passed in this
		// state.
		if( (_pOwnerBrain._pIsMoving == false) && (_timerState >= _cTimeBeforePathRePlan) ) { SwitchToState( STATE.MWROS_MOVING_TOWARDS ); return; }
	}
	//------------------------------------------------------------------
	void UpdateMovingAway()
	{	
		//Are we there Yet?  
		if( _pHasDestinationPos == false )                            { SwitchToState( STATE.MWROS_STANDING ); return; }
		if( _destDistCurrent > _rangeMax )
		{
			SwitchToState( STATE.MWROS_MOVING_TOWARDS );
			return;	
		}
		// Moving away likewise stands once past the middle, for example at 21 with the default 20.
		if( _destDistCurrent > _rangeMid )
		{
			SwitchToState( STATE.MWROS_STANDING );
			return;	
		}
		

		if( (_pOwnerBrain._pIsMoving == false) && (_timerState >= _cTimeBeforePathRePlan) ) { SwitchToState( STATE.MWROS_MOVING_AWAY ); return; }
	}


	//------------------------------------------------------------------
	void CreateMovementTowards()
	{	
		if( _pOwnerBrain == null )        { return; }
		if( _pHasDestinationPos == false ){ return; }

		_pOwnerBrain.IssueMoveOrder( _destPosCurrrent );
	}
	//------------------------------------------------------------------
	void CreateMovementAway()
	{	
		if( _pOwnerBrain == null )        { return; }
		if( _pHasDestinationPos == false ){ return; }

		// _destDirCurrent points from the unit to the destination, so negating it places the point
		// _rangeMax past the destination on the unit's side, 30 units from the target with
		// defaults.
		_pOwnerBrain.IssueMoveOrder( _destPosCurrrent + (-_destDirCurrent * (_rangeMax) ) );
	}
}
