/*
 * Spawns actors over time from a weighted character list and rotates through spawn points, each of
 * which may cap how many live units it holds. BeginSpawning checks the setup and arms the spawner.
 * Update then waits a random interval between the min and max times, limits the batch size and
 * calls SpawnUnit. SpawnUnit picks a character and asks GetNextSpawnPoint for a point.
 * NotifyOfDeath, given a spawn point ID, frees a slot on that point. Every enabled spawner sits in
 * a static list, which CollatePreLevelLaunchCharacterList reads.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpawnController : MonoBehaviour
{
	static private List<SpawnController> _spawnControllers = new List<SpawnController>();
	/// <summary>
	/// Fills a count table indexed by character type and allocates 60 entries when none is given.
	/// Spawners on the AI allegiance side are destroyed instead of read. For every other spawner,
	/// each listed type whose entry is still zero gets that type's preInitPoolSize. Entries already
	/// set are left alone, so a type listed twice is counted once. Type values must be below the
	/// table length.
	/// </summary>
	public static void CollatePreLevelLaunchCharacterList (ref int[] _characterNumbers)
	{
		if ( _characterNumbers == null ) _characterNumbers = new int[ 60 ];
		if ( _spawnControllers == null ) return;

		int spawnControllerCount = _spawnControllers.Count;
		for ( int i = spawnControllerCount-1; i >= 0; --i )
		{
			if ( _spawnControllers[i] == null ) continue;

			if ( _spawnControllers[i].playerSideForThisSpawner == ActorAllegiance._pAiAllegiance )
			{
				Destroy( _spawnControllers[i].gameObject );
			}
			else
			{
				if ( _spawnControllers[i].characterList == null ) continue;
				if ( _spawnControllers[i].characterList.Length <= 0 ) continue;

				foreach ( SpawnControllerCharacterData self in _spawnControllers[i].characterList )
				{
					if ( self == null ) continue;

					if ( _characterNumbers[ (int)self.type ] == 0 )
					{
						_characterNumbers[ (int)self.type ] = GlobalDefines.GameDefines._cCharacterData[ (int)self.type ].preInitPoolSize;
					}
				}
			}
		}
	}

	[System.Serializable]
	public class SpawnControllerCharacterData
	{
		public GlobalDefines.CHARACTER type;
		public float weight = 1.0f;
		public bool neutralAllegiance;
		public bool forceOppositeAllegiance;

		public BrainsAndBehaviours.BEHAVIOUR behaviourMove = BrainsAndBehaviours.BEHAVIOUR.USE_DEFAULT;
		public BrainsAndBehaviours.BEHAVIOUR behaviourAttack = BrainsAndBehaviours.BEHAVIOUR.USE_DEFAULT;
		public BrainsAndBehaviours.BEHAVIOUR behaviourMisc = BrainsAndBehaviours.BEHAVIOUR.USE_DEFAULT;

		public bool BehavioursSet() { return (behaviourMove != BrainsAndBehaviours.BEHAVIOUR.USE_DEFAULT) ||
		                                     (behaviourAttack != BrainsAndBehaviours.BEHAVIOUR.USE_DEFAULT) ||
		                                     (behaviourMisc != BrainsAndBehaviours.BEHAVIOUR.USE_DEFAULT); }
	}
	public SpawnControllerCharacterData[] characterList;

	[System.Serializable]
	public class SpawnControllerSpawnPointData
	{
		public Vector3 spawnPosition;
		public Quaternion spawnRotation;
		public PathNodeGroup initialVcsGroup;
		/// <summary>
		/// A value of -1 means no cap. Example: with maxSpawn 2 and two live units from this point,
		/// isMaxed stays true until one of them dies.
		/// </summary>
		public int maxSpawn = -1;
		int currentUsage;

		public int _pCurrentUsage { get { return currentUsage; } set { currentUsage = value; } }
		public bool isMaxed() { return (currentUsage >= maxSpawn && maxSpawn != -1); }
	}

	public GlobalDefines.ALLEGIANCE playerSideForThisSpawner = GlobalDefines.ALLEGIANCE.NEUTRAL;
	public SpawnControllerSpawnPointData[] spawnpointData;
	/// <summary>
	/// For both limits, -1 means unlimited.
	/// </summary>
	public int maxUnitsToSpawn = -1;
	public int maxUnitsInPlay = -1;
	public int numUnitsPerSpawn = 1;
	public float minSpawnTime = 0.0f;
	public float maxSpawnTime = 0.0f;
	public bool automaticSpawning = true;
	public bool followTransform = false;
	public bool onScreenSpawning = true;
	public bool useNearestAvailablePointToPlayer = false;

	public SpawnController[] otherSpawners;
	public bool canOnlySpawnIfOthersDone;

	int _currentSpawnPoint;
	float _nextSpawnTime;
	bool _doUpdates;
	int _numUnitsLeftToSpawn = 0;
	int _numUnitsCurrentlySpawned = 0;

	float _weightSum;
	bool _hasInitialised;
	bool _allPointsAreMaxed;
	bool _buildPointSpawnController;
	Actor _dummyActor;
	[SerializeField]
	Vector3 _controllerPosition = Vector3.zero;
	bool _lastFrameWasTrackingTransform;
	/// <summary>
	/// Time left on the spawn timer while paused; zero means not paused.
	/// </summary>
	float _pauseTime;

	BuffSpawn _buffSpawn;

	/// <summary>
	/// With followTransform on, this first call records the current position as the baseline, so
	/// later movement shifts the points but the starting placement does not.
	/// </summary>
	void Awake()
	{
		_buffSpawn = GetComponent<BuffSpawn>();
		EvaluatePositionsAgainstTransform();
	}
	
	void Start()
	{
		if ( automaticSpawning == true ) BeginSpawning();
		if ( _spawnControllers.Contains(this) == false ) _spawnControllers.Add(this);
	}

	void OnEnable()
	{
		if ( _spawnControllers.Contains(this) == false ) _spawnControllers.Add(this);
	}

	void OnDisable()
	{
		if ( _spawnControllers.Contains(this) ) _spawnControllers.Remove(this);
	}
	
	/// <summary>
	/// Arms the spawner once. It returns without arming when the spawner is already running, when
	/// its side is neither neutral nor the player's, when both limits are infinite and both spawn
	/// times are zero, when the character list is empty, or when numUnitsPerSpawn is below 1. A min
	/// time above the max is lowered to the max.
	/// </summary>
	public void BeginSpawning()
	{
		if ( _doUpdates == true )
		{
			return;
		}

		if ( playerSideForThisSpawner != GlobalDefines.ALLEGIANCE.NEUTRAL &&
		     playerSideForThisSpawner != ActorAllegiance._pPlayerAllegiance )
		{
			return;
		}

		if ( maxUnitsToSpawn == -1 && maxUnitsInPlay == -1 && minSpawnTime == 0.0f && maxSpawnTime == 0.0f )
		{
			Debug.LogWarning("Max units to spawn is infinite and the time between each spawn is immediate, not spawning anything.");
			return;
		}
		
		
		if ( characterList == null )
		{
			Debug.LogWarning ("No Characters specified for spawning.");
			return;
		}
		else if ( characterList.Length == 0 )
		{
			Debug.LogWarning ("No Characters specified for spawning.");
			return;
		}
		else if ( numUnitsPerSpawn <= 0 )
		{
			Debug.LogWarning ("You must spawn at least 1 unit per round.");
			return;
		}
		else if ( minSpawnTime > maxSpawnTime )
		{
			Debug.LogWarning ("Min spawn time is greater than Max spawn time. Min time will be considered the same as Max time");
			minSpawnTime = maxSpawnTime;
		}
		
		_weightSum = 0.0f;
		for ( int i = 0; i < characterList.Length; ++i )
		{
			_weightSum += characterList[i].weight;
		}
		
		if ( spawnpointData == null || spawnpointData.Length == 0 )
		{
			// Use controller's transform as spawn position.
			spawnpointData = new SpawnControllerSpawnPointData[1];
			spawnpointData[0] = new SpawnControllerSpawnPointData();
			spawnpointData[0].spawnPosition = transform.position;
			spawnpointData[0].spawnRotation = transform.rotation;
		}
		
		_doUpdates = true;
		_hasInitialised = true;
		// A value of -1 stays -1 because the spawn methods only decrement counts that are zero or
		// above, so an unlimited spawner never reaches zero.
		_numUnitsLeftToSpawn = maxUnitsToSpawn;
	}

	public void StopSpawning()
	{
		_doUpdates = false;
	}

	public bool IsActive()
	{
		return _doUpdates;
	}
	
	public bool HasInitialised()
	{
		return _hasInitialised;
	}

	/// <summary>
	/// Takes back one live unit and one use of its point, and clears _allPointsAreMaxed so that
	/// Update searches for a point again. TriggerOnEmpty is sent only when a finite total has been
	/// fully spawned and the last unit has died.
	/// </summary>
	public void NotifyOfDeath( int sourceSpawnPoint )
	{
		_numUnitsCurrentlySpawned--;
		spawnpointData[sourceSpawnPoint]._pCurrentUsage--;
		_allPointsAreMaxed = false;

		if ( _numUnitsCurrentlySpawned == 0 && _numUnitsLeftToSpawn == 0 )
		{
			Debug.Log("Num units left to spawn: "+_numUnitsLeftToSpawn+" On Spawner: "+gameObject.name);
			gameObject.SendMessage("TriggerOnEmpty", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public Vector3 GetSpawnPointPosition( int spawnPoint )
	{
		if ( spawnPoint >= spawnpointData.Length ) return Vector3.zero;
		return spawnpointData[spawnPoint].spawnPosition;
	}
	
	public int GetNumUnitsLeftToSpawn()
	{
		return _numUnitsLeftToSpawn;
	}
	
	public int GetNumUnitsSpawned()
	{
		return _numUnitsCurrentlySpawned;
	}

	/// <summary>
	/// While followTransform is on, moves every spawn point by how far the transform has moved
	/// since the last call. Turning following on records the position first, so movement made while
	/// following was off is not applied. Example: a move from (0,0,0) to (2,0,0) adds 2 to each
	/// point's x.
	/// </summary>
	void EvaluatePositionsAgainstTransform()
	{
		if (spawnpointData == null) return;
		if ( _lastFrameWasTrackingTransform == false && followTransform )
		{
			_controllerPosition = transform.position;
		}
		_lastFrameWasTrackingTransform = followTransform;

		if ( followTransform && _controllerPosition != transform.position )
		{
			Vector3 transformDelta = transform.position - _controllerPosition;
			for (int i=0; i<spawnpointData.Length; i++)
			{
				spawnpointData[i].spawnPosition += transformDelta;
			}
			_controllerPosition = transform.position;
		}		
	}

	/// <summary>
	/// Stores the time left until the next spawn, and Resume adds it back to the current time, so
	/// the timer stands still while paused. A second Pause while already paused is ignored.
	/// </summary>
	public void Pause()
	{
		if (_pauseTime != 0.0f) return;
		_pauseTime = (_nextSpawnTime - Time.time);
	}

	public void Resume(bool restart)
	{
		if (_pauseTime == 0.0f) return;
		_nextSpawnTime = Time.time + _pauseTime;
		_pauseTime = 0.0f;

		if (restart) RestartTimer();
	}

	public void RestartTimer()
	{
		_nextSpawnTime = (Time.time + Random.Range(minSpawnTime, maxSpawnTime));
	}

	void Update()
	{		
		if (!GlobalInGameData._pIsInLevel) return;
		if (!GlobalInGameData._pPreInitialisedCharacters) return; // Initialisation hasn't been completed yet.

		if ( _doUpdates == false ) return;
		if ( _pauseTime != 0.0f ) return;

		EvaluatePositionsAgainstTransform();

		if ( _allPointsAreMaxed ) return;
		
		if ( Time.time >= _nextSpawnTime )
		{
			// The timer is rolled again before the checks below, so a blocked batch waits a full
			// new interval before it tries again.
			_nextSpawnTime = Time.time + Random.Range(minSpawnTime, maxSpawnTime);

			// Waits while any linked spawner still has units to spawn, still has live units, or
			// has not yet begun spawning.
			if ( canOnlySpawnIfOthersDone && otherSpawners != null )
			{
				for ( int i = 0; i < otherSpawners.Length; ++i )
				{
					if ( otherSpawners[i] != null )
					{
						if (otherSpawners[i].GetNumUnitsLeftToSpawn() > 0 || otherSpawners[i].GetNumUnitsSpawned() != 0 || !otherSpawners[i].HasInitialised())
						{
							return;
						}
					}
				}
			}
		
			// Limits the batch to the units left and to the room left in play. Example:
			// numUnitsPerSpawn 3 with 2 left gives 2. Then maxUnitsInPlay 5 with 4 alive makes 4 +
			// 2 > 5, so the batch becomes 5 - 4 = 1.
			int numUnitsToSpawn = numUnitsPerSpawn;
			if (_numUnitsLeftToSpawn != -1 && numUnitsToSpawn > _numUnitsLeftToSpawn)
			{
				numUnitsToSpawn = _numUnitsLeftToSpawn;
			}
			if (maxUnitsInPlay != -1 && (_numUnitsCurrentlySpawned + numUnitsToSpawn) > maxUnitsInPlay)
			{
				numUnitsToSpawn = maxUnitsInPlay - _numUnitsCurrentlySpawned;
			}
			for (int i = 0; i < numUnitsToSpawn; ++i)
			{
				SpawnUnit();
			}

			if (_numUnitsLeftToSpawn == 0)
			{
				_doUpdates = false;
			}
		}
	}

	/// <summary>
	/// Picks an index with probability in proportion to its weight, by adding up weights until the
	/// sum reaches a random roll. Example: weights 1 and 3 give a sum of 4. A roll of 2.5 passes 1,
	/// then 4 ≥ 2.5 returns index 1, while rolls up to 1 return index 0.
	/// </summary>
	int GetRandomWeightedIndex()
	{
		float index = Random.Range(0.0f, _weightSum);
		int num = characterList.Length;
		float endPoint = 0.0f;

		for ( int i = 0; i < num; ++i )
		{
			endPoint += characterList[i].weight;
			if ( endPoint >= index ) return i;
		}
		
		return 0;
	}
	
	/// <summary>
	/// Returns the next usable point and counts a use on it, or returns null with ID -1. In
	/// round-robin mode it takes the first point from the cursor that is not maxed and, when
	/// onScreenSpawning is off, lies outside the camera view, then moves the cursor past it. In
	/// nearest mode it scans a full lap and takes the allowed point closest to the player. A lap
	/// with nothing usable sets _allPointsAreMaxed only if every point was maxed, so on-screen
	/// points get tried again next interval.
	/// </summary>
	SpawnControllerSpawnPointData GetNextSpawnPoint( out int spawnpointID )
	{
		// A build-point spawner always uses its one point, with no use counting and no cap check.
		if ( _buildPointSpawnController )
		{
			// Just the one generated position.
			spawnpointID = 0;
			return spawnpointData[0];
		}

		int initialIndex = _currentSpawnPoint;
		bool pointFound = false;
		int closestPointFound = -1;
		float closestDistSquared = 1e+18f;
		
		float safetyCounter = 1024.0f;
		while ( safetyCounter > 0.0f )
		{
			safetyCounter--;
			
			SpawnControllerSpawnPointData data = spawnpointData[_currentSpawnPoint];
			if ( data.isMaxed() == true )
			{
				_currentSpawnPoint++;
				if ( _currentSpawnPoint >= spawnpointData.Length ) _currentSpawnPoint = 0;

				if ( _currentSpawnPoint == initialIndex )
				{
					if ( useNearestAvailablePointToPlayer && closestPointFound != -1 )
					{
						spawnpointData[ closestPointFound ]._pCurrentUsage++;
						spawnpointID = closestPointFound;
						return spawnpointData[ closestPointFound ];
					}
					if ( pointFound == false )
					{
						_allPointsAreMaxed = true;
					}
					
					spawnpointID = -1;
					return null;
				}
				continue;
			}
			
			pointFound = true;
			bool isAllowed = true;
			if ( onScreenSpawning == false )
			{
				if ( GlobalInGameData._pActiveCamera != null )
				{
					isAllowed = (GlobalInGameData._pActiveCamera.IsInViewport( ref data.spawnPosition ) == false);
				}
			}
			
			if ( isAllowed == true )
			{
				if ( useNearestAvailablePointToPlayer == false )
				{
					spawnpointData[ _currentSpawnPoint ]._pCurrentUsage++;
					spawnpointID = _currentSpawnPoint;
					
					_currentSpawnPoint++;
					if ( _currentSpawnPoint >= spawnpointData.Length ) _currentSpawnPoint = 0;
					
					return spawnpointData[ spawnpointID ];
				}
				else
				{
					float distSquared = (data.spawnPosition - (SquadPlayer._pInstance._pPosition)).sqrMagnitude;
	
					if( distSquared < closestDistSquared )
					{
						closestDistSquared = distSquared;
						closestPointFound = _currentSpawnPoint;
					}
				}
			}
			
			_currentSpawnPoint++;
			if ( _currentSpawnPoint >= spawnpointData.Length ) _currentSpawnPoint = 0;
			
			if ( _currentSpawnPoint == initialIndex )
			{
				if ( useNearestAvailablePointToPlayer && closestPointFound != -1 )
				{
					spawnpointData[ closestPointFound ]._pCurrentUsage++;
					spawnpointID = closestPointFound;
					return spawnpointData[ closestPointFound ];
				}
				if ( pointFound == false )
				{
					_allPointsAreMaxed = true;
				}

				spawnpointID = -1;
				return null;
			}
		}
		Debug.LogError ("SpawnController -- Infinite Loop detected -- Investigate this!");
		Debug.Break();
		spawnpointID = -1;
		return null;
	}
	
	/// <summary>
	/// With no point available this does nothing and counts nothing. Once a point is found, the
	/// counts go up whatever CreateActor returns.
	/// </summary>
	void SpawnUnit()
	{
		int index = 0;
		
		if ( characterList.Length > 1 )
		{
			index = GetRandomWeightedIndex();
		}
		
		int spawnpointID;
		
		SpawnControllerSpawnPointData spawnPointData = GetNextSpawnPoint ( out spawnpointID );
		if ( spawnPointData == null )
		{
			// No spawn point could be created at this time.
			return;
		}
		
		Vector3 spawnPosition = spawnPointData.spawnPosition;
		Quaternion spawnRotation = spawnPointData.spawnRotation;
		
		_dummyActor = Actor.CreateActor(characterList[index].type, spawnPosition, spawnRotation, this, spawnpointID, characterList[index].neutralAllegiance, characterList[index].forceOppositeAllegiance, false);

		if (_dummyActor != null && _dummyActor._pBrain != null)
		{
			if (characterList[index].BehavioursSet())
			{
				_dummyActor._pBrain.PushBehaviour(characterList[index].behaviourMove, BrainsAndBehaviours.BTYPE.MOVE, false);
				_dummyActor._pBrain.PushBehaviour(characterList[index].behaviourAttack, BrainsAndBehaviours.BTYPE.ATTACK, false);
				_dummyActor._pBrain.PushBehaviour(characterList[index].behaviourMisc, BrainsAndBehaviours.BTYPE.MISC, false);
			}
			
			if (spawnPointData.initialVcsGroup != null)
			{
				_dummyActor._pBrain.VogonConstructorScriptEnter( ref spawnPointData.initialVcsGroup);
			}

			// Damage reduction is the buff's base value times the Jedi or Sith factor, chosen by
			// the actor's allegiance; any allegiance other than JEDI takes the Sith factor.
			// Example: a base of 0.8 and a factor of 0.5 give 0.4.
			if (_buffSpawn != null)
			{
				_dummyActor._pDamageReduction = _buffSpawn.damageReduction;
				if (_dummyActor._pAllegiance == GlobalDefines.ALLEGIANCE.JEDI)
				{
					_dummyActor._pDamageReduction *= _buffSpawn.jediDamageReduction;
				}
				else
				{
					_dummyActor._pDamageReduction *= _buffSpawn.sithDamageReduction;
				}
			}
		}
		
		if (_numUnitsLeftToSpawn >= 0)
		{
			_numUnitsLeftToSpawn--;
		}
		
		_numUnitsCurrentlySpawned++;
	}

	/// <summary>
	/// Makes this a spawner with one point for a build point, pushed right and forward along the
	/// camera by the configured offset. Clearing automaticSpawning only prevents the automatic
	/// start if this runs before Start.
	/// </summary>
	public void SetUpForUseWithBuildPoint( Vector3 buildPointPos )
	{
		automaticSpawning = false;
		_buildPointSpawnController = true;
		if (spawnpointData == null || spawnpointData.Length == 0)
		{
			spawnpointData = new SpawnControllerSpawnPointData[1];
		}
		// Any points after index 0 stay in the array, but GetNextSpawnPoint uses only index 0 in
		// this mode.
		spawnpointData[0] = new SpawnControllerSpawnPointData();
		if ( GlobalInGameData._pActiveCamera != null )
		{
			// Right.
			buildPointPos += GlobalInGameData._pActiveCamera._pFlatDirRight * GlobalDefines.GameDefines._cBuildPointOffset_SpawnPoint.x;
			// Forward.
			buildPointPos += GlobalInGameData._pActiveCamera._pFlatDirForward * GlobalDefines.GameDefines._cBuildPointOffset_SpawnPoint.z;
			// And look at the camera while doing so.
			spawnpointData[0].spawnRotation.SetLookRotation( GlobalInGameData._pActiveCamera._pFlatDirForward * -1.0f ); 
		}
		spawnpointData[0].spawnPosition = buildPointPos;
	}

	/// <summary>
	/// Spawns a given type at the next point and skips the weights, behaviours, timer and batch
	/// limits, but still respects point caps and the totals. With usePFX, the effect is picked by
	/// the player's allegiance, not the actor's, and does not appear if that pool has no free copy.
	/// </summary>
	public void SpawnSpecificUnit( GlobalDefines.CHARACTER type, bool usePFX = false )
	{
		int spawnpointID;
		SpawnControllerSpawnPointData spawnPointData = GetNextSpawnPoint ( out spawnpointID );
		if ( spawnPointData == null )
		{
			// No spawn point could be created at this time.
			return;
		}
		
		Vector3 spawnPosition = spawnPointData.spawnPosition;
		Quaternion spawnRotation = spawnPointData.spawnRotation;
		Actor spawnedActor = Actor.CreateActor(type, spawnPosition, spawnRotation, this, spawnpointID, false, false, false );
		if (_buffSpawn != null)
		{
			spawnedActor._pDamageReduction = _buffSpawn.damageReduction;
			if (spawnedActor._pAllegiance == GlobalDefines.ALLEGIANCE.JEDI)
			{
				spawnedActor._pDamageReduction *= _buffSpawn.jediDamageReduction;
			}
			else
			{
				spawnedActor._pDamageReduction *= _buffSpawn.sithDamageReduction;
			}
			Debug.Log("Buffed Spawn: "+_buffSpawn.damageReduction+" on: "+spawnedActor._pCharacterType);
		}


		if (usePFX)
		{
			if (ActorAllegiance._pPlayerAllegiance == GlobalDefines.ALLEGIANCE.JEDI)
			{
				PrefabPool.Instance.GetObject("jediSpawnFX", spawnPosition, Quaternion.Euler(new Vector3(-90, 0, 0)));
			}
			else
			{
				PrefabPool.Instance.GetObject("sithSpawnFX", spawnPosition, Quaternion.Euler(new Vector3(-90, 0, 0)));
			}
		}
		
		if (_numUnitsLeftToSpawn > 0)
		{
			_numUnitsLeftToSpawn--;
		}
		_numUnitsCurrentlySpawned++;

	}
}
