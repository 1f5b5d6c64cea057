/*
 * Makes a neutral unit wait until the player's squad comes within a wake-up distance, then keep it
 * within a band around the squad. All range checks use squared distances: OnUpdate measures the
 * squared distance to the squad each frame, and a state machine chooses waiting, standing, moving
 * towards or moving away. Move orders head for a randomised point on an arc of radius _rangeMid
 * behind the squad. _isFollowingSquad records that the unit has woken and survives a pause, so
 * OnUnPause can resume following. The flag clears when the squad has no members or the behaviour
 * shuts down.
 */
using DeepThought;
using UnityEngine;

//------------------------------------------------------------------------------------------
public class BehaveNeutralFollowSquadWithinRange : BehaveBase
{
	private enum STATE
	{
		NFSWR_UNSET = 0,
		NFSWR_STANDING,
		NFSWR_MOVING_TOWARDS,
		NFSWR_MOVING_AWAY,
		NFSWR_WAITING,

		NUM_NFSWR_STATES,
	}

	//----------------------------------------------------------------------------------------
	const float _cTimeBeforePathRePlan = 1.5f;

	//----------------------------------------------------------------------------------------
	STATE _stateCurrent;
	STATE _statePrev;
	float _timerBehaviour;
	float _timerState;

	/// <summary>
	/// Kept squared so it can be compared with the *Sqr ranges without a square root.
	/// </summary>
	float _sqrDistToSquad;
	bool _isFollowingSquad = false;

	/// <summary>
	/// The *Sqr fields hold squared distances as read from data: defaults of 10 and 30 mean about
	/// 3.16 and 5.48 units, and the wake-up value of 50 about 7.07 units.
	/// </summary>
	float _rangeMinSqr = 10.0f;
	float _rangeWakeupSqr = 50.0f;
	float _rangeMaxSqr = 30.0f;
	float _rangeMidSqr = 20.0f;
	/// <summary>
	/// _rangeMid is a plain distance, used as the radius of the follow arc; it is recomputed from
	/// _rangeMidSqr after loading.
	/// </summary>
	float _rangeMid = 4.5f;
	float _rangeMax = 5.5f;

	//----------------------------------------------------------------------------------------
	public BehaveNeutralFollowSquadWithinRange() : base()
	{
		_behave = BrainsAndBehaviours.BEHAVIOUR.NEUTRAL_FOLLOW_SQUAD_IN_RANGE;

		_isFollowingSquad = false;

		_stateCurrent = STATE.NFSWR_UNSET;
		_statePrev = STATE.NFSWR_UNSET;
		_timerBehaviour = 0.0f;
		_timerState = 0.0f;
	}

	private static readonly string _cDataNodeName_DistMin = "sqrDistFollowMin";
	private static readonly string _cDataNodeName_DistMax = "sqrDistFollowMax";
	private static readonly string _cDataNodeName_FollowStartDist = "sqrDistFollowStart";


	//------------------------------------------------------------------
	protected override bool _pShouldUpdate
	{
		//CUSTOM CONSTRAINTS CAN BE ADDED IN INHERITED CLASSES OVER-riding this prop
		get{ return ( (base._pShouldUpdate) && ( _ownerAllegiance == GlobalDefines.ALLEGIANCE.NEUTRAL ) ); }
	}

	//------------------------------------------------------------------
	public override void InitialiseDataFromXml( ref Neuron _initData )
	{
		if( _initData == null ) { return; }

		_dummyNeuron = _initData.tryGetChild( _cDataNodeName_DistMin );
		if( _dummyNeuron != null )
		{
			_rangeMinSqr = _dummyNeuron.Number;
		}
		else
		{
			Debug.LogWarning( "BehaveNeutralFollowSquadWithinRange::InitialiseDataFromXml - no Min Range Neuron Found " );
		}

		_dummyNeuron = _initData.tryGetChild( _cDataNodeName_DistMax );
		if( _dummyNeuron != null )
		{
			_rangeMaxSqr = _dummyNeuron.Number;
		}
		else
		{
			Debug.LogWarning( "BehaveNeutralFollowSquadWithinRange::InitialiseDataFromXml - no Max Range Neuron Found " );
		}

		_dummyNeuron = _initData.tryGetChild( _cDataNodeName_FollowStartDist );
		if( _dummyNeuron != null )
		{
			_rangeWakeupSqr = _dummyNeuron.Number;
		}
		else
		{
			Debug.LogWarning( "BehaveNeutralFollowSquadWithinRange::InitialiseDataFromXml - no Follow Start Range Neuron Found " );
		}

		// With min 10 and max 30 the squared middle is 20, so _rangeMid becomes sqrt(20), about
		// 4.47.
		_rangeMidSqr = _rangeMinSqr + ((_rangeMaxSqr-_rangeMinSqr) * 0.5f);
		_rangeMid = Mathf.Sqrt( _rangeMidSqr );
		_rangeMax = Mathf.Sqrt( _rangeMax );

		_dummyNeuron = null;
	}

	//------------------------------------------------------------------
	protected override void OnUpdate() 
	{	
		if( ( _pOwnerBrain == null ) && ( _stateCurrent != STATE.NFSWR_UNSET ) )
		{ 
			SwitchToState( STATE.NFSWR_UNSET ); 
			return;
		}

		_timerBehaviour += Time.deltaTime;
		_timerState += Time.deltaTime;	

		// The distance is refreshed only while a brain exists; with none, the state is UNSET and
		// UpdateUnset returns before anything reads it.
		if( _pOwnerBrain != null )
		{
			_sqrDistToSquad = (SquadPlayer._pInstance._pPosition - _pOwnerBrain._pOurPos).sqrMagnitude;
		}

		switch( _stateCurrent )
		{
		case STATE.NFSWR_STANDING:	      UpdateStanding(); break;
		case STATE.NFSWR_WAITING:	      UpdateWaiting(); break;

		case STATE.NFSWR_MOVING_TOWARDS:  UpdateMovingTowards(); break;    	
		case STATE.NFSWR_MOVING_AWAY:	  UpdateMovingAway(); break;	


		case STATE.NFSWR_UNSET:		   
		default:                          UpdateUnset(); break;        
		}
	}

	//------------------------------------------------------------------
	protected override void OnFixedUpdate() 
	{		
	}

	//------------------------------------------------------------------
	protected override void OnShutdown() 
	{
		if( _stateCurrent != STATE.NFSWR_UNSET )
		{ 
			// Shutdown clears the follow flag while OnPause keeps it, so only a paused unit
			// resumes following in OnUnPause.
			_isFollowingSquad = false;
		 	SwitchToState( STATE.NFSWR_UNSET ); 
		}
	}

	//------------------------------------------------------------------
	protected override void OnPause() 
	{
		if( _stateCurrent != STATE.NFSWR_UNSET )
		{
			SwitchToState( STATE.NFSWR_UNSET ); 
		}
	}

	//------------------------------------------------------------------
	protected override void OnUnPause() 
	{
		if( _isFollowingSquad == true )
		{
			// Resuming goes straight to moving towards and skips the wake-up check in WAITING.
			SwitchToState( STATE.NFSWR_MOVING_TOWARDS ); 
		}
	}

	//------------------------------------------------------------------
	void SwitchToState( STATE stateNew )
	{	
		switch( _stateCurrent )
		{
		case STATE.NFSWR_UNSET:           break;

		case STATE.NFSWR_STANDING:        break;

		case STATE.NFSWR_MOVING_TOWARDS:  break;
		case STATE.NFSWR_MOVING_AWAY:	  break;
		case STATE.NFSWR_WAITING:	      break;
		}	

		_timerState = 0.0f;
		_statePrev = _stateCurrent;
		_stateCurrent = stateNew;

		switch( _stateCurrent )
		{
		case STATE.NFSWR_MOVING_TOWARDS: CreateMovementTowards(); break;
		case STATE.NFSWR_MOVING_AWAY:	 CreateMovementAway();    break;


		case STATE.NFSWR_UNSET:			
		case STATE.NFSWR_STANDING:
		case STATE.NFSWR_WAITING:
		default:                          if(_pOwnerBrain != null) { _pOwnerBrain.StopAllMovement(); } break;
		}
	}


	//------------------------------------------------------------------
	void UpdateUnset()
	{
		if( _pOwnerBrain == null )                                   { return; }
		if( _pOwnerBrain._pOwnerActor == null )                      { return; }

		// No allegiance check is made here, because _pShouldUpdate already limits updates to
		// neutral owners.
		SwitchToState( STATE.NFSWR_WAITING );
		return;
	}

	//------------------------------------------------------------------
	void UpdateStanding()
	{				
		// An empty squad sends the unit back to waiting; it wakes again only once the squad comes
		// within the wake-up distance.
		if( SquadPlayer._pInstance._pNumMembers == 0 )                { _isFollowingSquad = false; SwitchToState( STATE.NFSWR_WAITING ); return; }

		if( _sqrDistToSquad > _rangeMaxSqr )
		{
			SwitchToState( STATE.NFSWR_MOVING_TOWARDS );
			return;	
		}
		else if( _sqrDistToSquad < _rangeMinSqr )
		{
			SwitchToState( STATE.NFSWR_MOVING_AWAY );
			return;	
		}

		return;
	}

	//------------------------------------------------------------------
	void UpdateWaiting()
	{				
		// The unit wakes when the squared distance drops under _rangeWakeupSqr, for example 49 <
		// 50 with the default, about 7 units.
		if( _sqrDistToSquad < _rangeWakeupSqr )
		{
			_isFollowingSquad = true;
			SwitchToState( STATE.NFSWR_MOVING_TOWARDS );
			return;	
		}

		return;
	}

	//------------------------------------------------------------------
	void UpdateMovingTowards()
	{	
		//Are we there Yet?  
		if( SquadPlayer._pInstance._pNumMembers == 0 )  { _isFollowingSquad = false; SwitchToState( STATE.NFSWR_WAITING ); return; }
		if( _sqrDistToSquad < _rangeMinSqr )
		{
			SwitchToState( STATE.NFSWR_MOVING_AWAY );
			return;	
		}
		// Moving towards stands as soon as it enters the band below max, not at a middle point:
		// with defaults a squared distance of 25 stands and 35 keeps moving.
		if( _sqrDistToSquad < _rangeMaxSqr )
		{
			SwitchToState( STATE.NFSWR_STANDING );
			return;	
		}
	

		// Switching to the same state calls CreateMovementTowards again, so a new random point is
		// issued whenever the brain has stopped, and every 1.5 seconds even while it is moving.
		if( (_pOwnerBrain._pIsMoving == false) || (_timerState >= _cTimeBeforePathRePlan) ) { SwitchToState( STATE.NFSWR_MOVING_TOWARDS ); return; }
	}
	//------------------------------------------------------------------
	void UpdateMovingAway()
	{	
		//Are we there Yet?  
		if( SquadPlayer._pInstance._pNumMembers == 0 )  { _isFollowingSquad = false; SwitchToState( STATE.NFSWR_WAITING ); return; }
		if( _sqrDistToSquad > _rangeMaxSqr )
		{
			SwitchToState( STATE.NFSWR_MOVING_TOWARDS );
			return;	
		}
		// Moving away stands as soon as the squared distance exceeds the min.
		if( _sqrDistToSquad > _rangeMinSqr )
		{
			SwitchToState( STATE.NFSWR_STANDING );
			return;	
		}
		

		if( (_pOwnerBrain._pIsMoving == false) || (_timerState >= _cTimeBeforePathRePlan) ) { SwitchToState( STATE.NFSWR_MOVING_AWAY ); return; }
	}


	//------------------------------------------------------------------
	void CreateMovementTowards()
	{	
		if( _pOwnerBrain == null )        { return; }
		

		Vector3 squadFwd = SquadPlayer._pInstance._pSquadForward;
		// This is a horizontal axis perpendicular to the squad's forward direction, used for the
		// sideways spread.
		Vector3 squadRight = Vector3.Cross( squadFwd, Vector3.up );

		// The point steps _rangeMid back from the squad, then sideways by mid * 0.5 minus a random
		// amount in [0, mid], a net offset in [-mid/2, +mid/2]; with mid 4.47 that is between
		// -2.24 and +2.24 units.
		Vector3 destNode = SquadPlayer._pInstance._pPosition - (squadFwd*_rangeMid) + (squadRight*_rangeMid*0.5f) - (squadRight*Random.Range(0.0f,_rangeMid));
		Vector3 destNodeDir = destNode - SquadPlayer._pInstance._pPosition;
		destNodeDir.Normalize();
		// Normalising and scaling puts the final point exactly _rangeMid from the squad, on an arc
		// behind it, about 4.47 units with defaults.
		Vector3 destNodeFinal = SquadPlayer._pInstance._pPosition + (destNodeDir * _rangeMid);


		_pOwnerBrain.IssueMoveOrder( destNodeFinal );
	}
	//------------------------------------------------------------------
	void CreateMovementAway()
	{	
		if( _pOwnerBrain == null )        { return; }
		
		Vector3 squadFwd = SquadPlayer._pInstance._pSquadForward;
		Vector3 squadRight = Vector3.Cross( squadFwd, Vector3.up );

		// This is the same target as CreateMovementTowards. With defaults the arc radius (squared
		// 20) lies between min and max, so heading for it moves a unit that is too close outward.
		Vector3 destNode = SquadPlayer._pInstance._pPosition - (squadFwd*_rangeMid) + (squadRight*_rangeMid*0.5f) - (squadRight*Random.Range(0.0f,_rangeMid));
		Vector3 destNodeDir = destNode - SquadPlayer._pInstance._pPosition;
		destNodeDir.Normalize();
		Vector3 destNodeFinal = SquadPlayer._pInstance._pPosition + (destNodeDir * _rangeMid);

		_pOwnerBrain.IssueMoveOrder( destNodeFinal );
	}
}
