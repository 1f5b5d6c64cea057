/*
 * Holds the shared volume-trigger logic. Unity enter and exit events are filtered by use count, a
 * subclass gatekeeper and faction, then counted per actor. Once the configured unit count is met,
 * StartTrigger begins a countdown, and Update runs it down to TriggerImmediately. That method
 * calls the subclass OnTrigger and, after the allowed number of firings, OnTriggerSpent.
 * Subclasses read _actorsInTrigger and may hook exits, deaths and spending.
 */
using UnityEngine;
using System.Collections.Generic;
using GlobalDefines;

public abstract class TriggerBase : MonoBehaviour 
{
	public enum FACTION
	{
		JEDI = 0,
		NEUTRAL = 1,
		SITH = 2,
		PLAYER = 3,
		ENEMY = 4,
		ALL = 5,
	}

	/// <summary>
	/// Sentinel stored in _triggerCountDown to mean that no countdown is running.
	/// </summary>
	private const float NO_MORE_TRIGGERS = GameDefines._cInvalidFloat;
	/// <summary>
	/// A _numTimesToTrigger of -1 allows unlimited firings.
	/// </summary>
	private const int INFINITY = -1;

	public bool _triggerOnPlayer = true;
	public bool _triggerOnJedi;
	public bool _triggerOnNeutral;
	public bool _triggerOnSith;
	public bool _triggerOnEnemy;
	public bool _triggerOnAnyEntity;
	public bool _triggerOnExit;
	/// <summary>
	/// When set, the unit count must equal _numUnitsToTrigger exactly instead of reaching or
	/// passing it.
	/// </summary>
	public bool _specificUnitCountToTrigger;
	public int _numUnitsToTrigger = 1;
	public int _numTimesToTrigger = 1;
	public float _triggerDelay;
	private bool _forceImmediateTriggering;
	/// <summary>
	/// Counts accepted enter events, not distinct actors.
	/// </summary>
	int _numUnitsInTrigger; 
	/// <summary>
	/// Cumulative and never reset, so in exact-count mode an exit trigger can match only once.
	/// </summary>
	int _numUnitsThatHaveExited;
	int _numTimesTriggered;
	
	protected List<int>				_actorsInTrigger 	= new List<int>();
	protected Dictionary<int,int> 	_actorsEntered		= new Dictionary<int, int> ();
	protected Dictionary<int,int> 	_actorsExited		= new Dictionary<int, int> ();
	
	private bool _enterableTrigger 	= true;
	private float _triggerCountDown	= NO_MORE_TRIGGERS;

	Actor _dummyActor;

	/// <summary>
	/// Set by each enter or exit event before the gatekeepers run, which lets TriggerGatekeeper
	/// inspect the unit being handled.
	/// </summary>
	Character _dummyCharacter;

	protected Character GetLastCharacter ()
	{
		return _dummyCharacter;
	}
	
	public bool _pEnterableTrigger
	{
		get
		{
			return _enterableTrigger; 
		}
		set
		{
			_enterableTrigger 				= value;
		}
	}
	
	public bool _pForceImmediateTriggering
	{
		get
		{
			return _forceImmediateTriggering; 
		}
		set
		{
			_forceImmediateTriggering 		= value;
		}	
	}
	
	/// <summary>
	/// The flags are ORed, so a unit passes if it matches any enabled faction; _triggerOnAnyEntity
	/// skips every check.
	/// </summary>
	protected bool CheckFaction ( Character other )
	{
		if ( _triggerOnAnyEntity == true )
		{
			return true;
		}
		bool validTrigger = false;
	
		if ( _triggerOnJedi == true )
		{
			validTrigger |= other._pAllegiance == GlobalDefines.ALLEGIANCE.JEDI;
		}
		if ( _triggerOnNeutral == true )
		{
			validTrigger |= other._pAllegiance == GlobalDefines.ALLEGIANCE.NEUTRAL;
		}
		if ( _triggerOnSith == true )
		{
			validTrigger |= other._pAllegiance == GlobalDefines.ALLEGIANCE.SITH;
		}
		if ( _triggerOnPlayer == true )
		{
			validTrigger |= ActorAllegiance.IsUsingPlayerSquad(other._pAllegiance);
		}
		if ( _triggerOnEnemy == true )
		{
			validTrigger |= ActorAllegiance.IsUsingAiSquad(other._pAllegiance);
		}
	
		return validTrigger;
	}
	
	protected abstract void OnTrigger ();

	void OnTriggerEnter( Collider other )
	{
		if ( _pEnterableTrigger == false )
			return;

		_dummyCharacter = other.GetComponent<Character>();
		if ( _dummyCharacter == null )
		{
			return;
		}

		// we manage gatekeeping ourselves
		if ( DefaultGatekeeper () == true )
		{
			return;
		}

		if ( TriggerGatekeeper () == true )
		{
			return;
		}

		if ( CheckFaction( _dummyCharacter ) == false )
		{
			return;
		}
		
		_dummyActor = _dummyCharacter._pOwnerActor;
		if ( _dummyActor == null )
		{
			return;
		}
		
		
		int actorId = _dummyActor._pIdActor;

		_numUnitsInTrigger++;
		if ( _actorsEntered.ContainsKey(actorId) )
		{
			_actorsEntered[actorId]++;
		}
		else
		{
			_actorsEntered.Add (actorId, 1);
		}

		if ( _actorsInTrigger.Contains(actorId) == false )
		{
			// Newest entrants go to the front, so subclasses reading index 0 get the latest actor
			// still inside.
			_actorsInTrigger.Insert(0, actorId );
		}

		_dummyActor.OnEnterTrigger( this );

		// on an enter trigger we can fire the character on entry		
		if ( _triggerOnExit == false )
		{
			// Example with _numUnitsToTrigger 2: at-least mode calls StartTrigger on the second
			// and every later entry, while exact mode calls it only when the count is exactly 2.
			if ( ((_specificUnitCountToTrigger == false ) && ( _numUnitsInTrigger >= _numUnitsToTrigger ) ) || 
			     ( ( _specificUnitCountToTrigger == true ) && ( _numUnitsInTrigger == _numUnitsToTrigger ) ) )
			{
				StartTrigger();
			}
		}
	}

	
	void OnTriggerExit( Collider other )
	{
		if ( _pEnterableTrigger == false )
			return;

		_dummyCharacter = other.GetComponent<Character>();
		if ( _dummyCharacter == null )
		{
			return;
		}
		
		// we manage gatekeeping ourselves
		if ( DefaultGatekeeper () == true )
		{
			return;
		}
		
		if ( TriggerGatekeeper () == true )
		{
			return;
		}

		if ( CheckFaction( _dummyCharacter ) == false )
		{
			return;
		}
		
		_dummyActor = _dummyCharacter._pOwnerActor;
		if ( _dummyActor == null )
		{
			return;
		}
		
		int actorId = _dummyActor._pIdActor;
		
		_numUnitsInTrigger--;
		_numUnitsThatHaveExited++;
		if ( _actorsExited.ContainsKey(actorId) )
		{
			_actorsExited[actorId]++;
		}
		else
		{
			_actorsExited.Add (actorId, 1);
		}

		if ( _actorsInTrigger.Contains(actorId) == true )
		{
			_actorsInTrigger.Remove(actorId);
		}

		OnUnitExit( ref _dummyActor );

		if ( _numUnitsInTrigger == 0 )
		{
			OnAllUnitExit();
		}

		_dummyActor.OnExitTrigger( this );

		
		// on an exit trigger we can fire the character on exit		
		if ( _triggerOnExit == true )
		{
			if ( ((_specificUnitCountToTrigger == false ) && ( _numUnitsThatHaveExited >= _numUnitsToTrigger ) ) || 
			     ( ( _specificUnitCountToTrigger == true ) && ( _numUnitsThatHaveExited == _numUnitsToTrigger ) ) )
			{
				StartTrigger();
			}
		}
		
	}
	
	protected void StartTrigger()
	{
		// A running countdown is not restarted, so further entries during the delay do not
		// postpone firing.
		if ( _triggerCountDown == NO_MORE_TRIGGERS )
		{
			if ( _forceImmediateTriggering == true )
			{
				TriggerImmediately();
			}
			else
			{
		  		_triggerCountDown = _triggerDelay;
			}
		}
	}
	
	protected virtual void Update()
	{
		if ( _triggerCountDown == NO_MORE_TRIGGERS )
		{
			return;
		}
		
		// A zero delay fires on the first Update after StartTrigger. Subclasses that override
		// Update must call this method, or countdowns never finish.
		_triggerCountDown-=Time.deltaTime;
		if ( _triggerCountDown <= 0 )
		{
			TriggerImmediately();
		}
	}
	
	protected void TriggerImmediately()
	{
		// Reset before OnTrigger so that a StartTrigger call made inside OnTrigger can begin a new
		// countdown.
		_triggerCountDown = NO_MORE_TRIGGERS;
		
		_numTimesTriggered++;
		OnTrigger();
		// With _numTimesToTrigger 3, the third firing spends the trigger.
		if ( _numTimesToTrigger != INFINITY && _numTimesTriggered >= _numTimesToTrigger )
		{
			OnTriggerSpent();
		}
	}
	
	public bool DefaultGatekeeper()
	{
		// True once the allowed firings are used up. A value of -1 fails the first test, so
		// unlimited triggers are never blocked, while 0 blocks from the start.
		return _numTimesToTrigger >= 0 && _numTimesTriggered >= _numTimesToTrigger;
	}

	/// <summary>
	/// Records a death as an exit for counting purposes, but skips the faction check, OnUnitExit,
	/// the actor's exit notice and exit-based firing.
	/// </summary>
	public void NotifyOfDeath ( int actorID )
	{
	
		_numUnitsInTrigger--;
		_numUnitsThatHaveExited++;
		if ( _actorsExited.ContainsKey(actorID) )
		{
			_actorsExited[actorID]++;
		}
		else
		{
			_actorsExited.Add (actorID, 1);
		}

		if ( _actorsInTrigger.Contains(actorID) == true )
		{
			_actorsInTrigger.Remove(actorID);
		}

		OnUnitDeath();

		if ( _numUnitsInTrigger == 0 )
		{
			OnAllUnitExit();
		}
	}
	
	public virtual void IssueExternalCommands ()
	{
	}
	
	protected virtual bool TriggerGatekeeper ()
	{
		return false;
	}
	
	protected virtual void OnUnitDeath()
	{
	}
	protected virtual void OnUnitExit( ref Actor actor )
	{
		// overload this if you wish to use a different action for units exiting the triggers
	}

	protected virtual void OnAllUnitExit ()
	{
		// overload this if you wish to use a different action for all units exited
	}

	protected virtual void OnTriggerSpent()
	{
		// Deactivates the whole GameObject, which stops all further events and Update calls.
		gameObject.SetActive(false);
	}
}
