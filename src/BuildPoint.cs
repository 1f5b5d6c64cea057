/*
 * Runs a build point where the player buys units. On Awake it sorts the buildable characters for
 * the player's allegiance into troop, ground vehicle and air ship lists. A static registry of
 * enabled points is used to seed pre-level character counts. Clicking an owned, enabled point
 * while no camera fade is running stores it as the current build point and opens the unit build
 * screen, which then uses BuildUnit, CanBuild and GetLowestCost. Ownership drives the particles
 * and faction graphics, and the first time the point appears on screen it registers with
 * CheckpointMonitor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(SpawnController))]
public class BuildPoint : MonoBehaviour {
	
	public bool pointEnabled = true;
	bool _hasBeenShownOnScreen = false;
	private Vector3 _boundsCenter;
	
	public GlobalDefines.CHARACTER[] JEDI_Characters;
	public GlobalDefines.CHARACTER[] SITH_Characters;
	
	/// <summary>
	/// Registry of enabled points. Start and OnEnable both add to it, so the Contains checks
	/// prevent duplicates; OnDisable removes.
	/// </summary>
	private static List<BuildPoint> _buildPoints = new List<BuildPoint>();
	
	private GlobalDefines.CHARACTER[] _possibleTroops;
	private GlobalDefines.CHARACTER[] _possibleVehicles;
	private GlobalDefines.CHARACTER[] _possibleShips;
	
	private SpawnController _spawnController;
	public SpawnController _pSpawnController { get { return _spawnController; } }
	
	private GlobalDefines.GROUP[] _possibleGroups;

    public bool enemyOwned = false;

    public ParticleSystem playerParticles;
    public ParticleSystem enemyParticles;

    public GameObject jediGraphics;
    public GameObject sithGraphics;

    public float costOverTime = 0.0f;

    private BuildpointCostOverride _override = null;

    public bool _pEnemyOwned
    {
        get { return enemyOwned; }
        set 
        {
            enemyOwned = value;

            if (playerParticles != null)
            {
                playerParticles.enableEmission = !enemyOwned;
            }

            if (enemyParticles != null)
            {
                enemyParticles.enableEmission = enemyOwned;
            }

            // Graphics show the owner's side: an enemy point shows Sith to a Jedi player, a
            // friendly point shows Sith to a Sith player, and every other case shows Jedi.
            bool sithState = false;

            if (enemyOwned && ActorAllegiance._pPlayerAllegiance == GlobalDefines.ALLEGIANCE.JEDI)
            {
                sithState = true;
            }
            else if (!enemyOwned && ActorAllegiance._pPlayerAllegiance == GlobalDefines.ALLEGIANCE.SITH)
            {
                sithState = true;
            }

            jediGraphics.SetActive(!sithState);
            sithGraphics.SetActive(sithState);
        }
    }

    public bool _pHasBeenSeen
    {
        get { return _hasBeenShownOnScreen; }
    }
    
    public bool _pEnabled
    {
        get { return pointEnabled; }
        set { pointEnabled = value; }
    }
	
	private void Awake()
	{
		if (_spawnController == null)
		{
			FindSpawnController();
		}

        if (enemyOwned && playerParticles != null)
        {
            playerParticles.enableEmission = false;
        }
        else if (enemyParticles != null)
        {
            enemyParticles.enableEmission = false;
        }

        // Assigning the property to itself runs the setter, which applies the inspector value to
        // the particles and graphics.
        _pEnemyOwned = _pEnemyOwned;
		
		// For any other allegiance no lookup is built, and the character arrays stay null.
		if (ActorAllegiance._pPlayerAllegiance == GlobalDefines.ALLEGIANCE.JEDI)
		{
			InitialiseCharacterLookupData(JEDI_Characters);
		}
		else if (ActorAllegiance._pPlayerAllegiance == GlobalDefines.ALLEGIANCE.SITH)
		{
			InitialiseCharacterLookupData(SITH_Characters);
		}

        _override = GetComponent<BuildpointCostOverride>();

		SoundManager.Instance.PlayLooping3DSound("ob_buildpoint_loop", transform);
	}
	
	private void Start()
	{
		_hasBeenShownOnScreen = false;
		
		if (GlobalInGameData._pActiveCamera != null) // update 1 frame later in case camera wasn't initialised
		{	
			_hasBeenShownOnScreen = GlobalInGameData._pActiveCamera.IsInViewport(ref _boundsCenter);
		}
		
		if (!_buildPoints.Contains(this))
			_buildPoints.Add(this);
	}
	
	private void Update()
	{
		// The position is copied into a field because IsInViewport takes it by ref.
		_boundsCenter = transform.position;
		
		// The check runs only until the point is first seen; that first success also registers the
		// point with CheckpointMonitor, once.
		if (!_hasBeenShownOnScreen && GlobalInGameData._pActiveCamera != null)
		{
		    _hasBeenShownOnScreen = GlobalInGameData._pActiveCamera.IsInViewport(ref _boundsCenter);
			
			if (_hasBeenShownOnScreen)
				CheckpointMonitor._pInstance.AddCheckpointBuildPoint(this);
		}		
	}
	
	private void OnEnable()
	{
		if (!_buildPoints.Contains(this))
			_buildPoints.Add(this);
	}
	
	private void OnDisable()
	{
		if (_buildPoints.Contains(this))
			_buildPoints.Remove(this);
		
		// Cleared so that, after being re-enabled, the point registers with CheckpointMonitor
		// again the next time it is seen.
		_hasBeenShownOnScreen = false;
		
		CheckpointMonitor._pInstance.RemoveCheckpointBuildPoint(this);
	}
	
	private void InitialiseCharacterLookupData(GlobalDefines.CHARACTER[] allCharacters)
	{
		List<GlobalDefines.GROUP> 	  possbileGroupsList   = new List<GlobalDefines.GROUP>();
		List<GlobalDefines.CHARACTER> possibleTroopsList   = new List<GlobalDefines.CHARACTER>();
		List<GlobalDefines.CHARACTER> possibleVehiclesList = new List<GlobalDefines.CHARACTER>();
		List<GlobalDefines.CHARACTER> possibleShipsList    = new List<GlobalDefines.CHARACTER>();
		
		for (int i = 0; i < allCharacters.Length; i++)
		{
			GlobalDefines.CHARACTER character = allCharacters[i];
			GlobalDefines.GROUP     group     = GlobalDefines.GameDefines.GetGroupTypeFromCharacterType(character);
			
			// Groups keep first-seen order without repeats. For example, troopA, shipB, troopC
			// gives troops [A, C], ships [B], no vehicles, and groups [TROOP, AIR_SHIP].
			if (!possbileGroupsList.Contains(group))
				possbileGroupsList.Add(group);
			
			// A character whose group is none of these three still adds its group to the list but
			// lands in no character array.
			switch (group)
			{
			case GlobalDefines.GROUP.TROOP:
				possibleTroopsList.Add(character);
				break;
			case GlobalDefines.GROUP.GROUND_VEHICLE:
				possibleVehiclesList.Add(character);
				break;
			case GlobalDefines.GROUP.AIR_SHIP:
				possibleShipsList.Add(character);
				break;
			}
		}
		
		_possibleTroops   = possibleTroopsList.ToArray();
		_possibleShips    = possibleShipsList.ToArray();
		_possibleVehicles = possibleVehiclesList.ToArray();
		_possibleGroups   = possbileGroupsList.ToArray();
	}
	
	public GlobalDefines.CHARACTER[] GetCharactersOfType(GlobalDefines.GROUP type)
	{
		switch (type)
		{
			case GlobalDefines.GROUP.TROOP:
				return _possibleTroops;
			case GlobalDefines.GROUP.AIR_SHIP:
				return _possibleShips;
			case GlobalDefines.GROUP.GROUND_VEHICLE:
				return _possibleVehicles;
		}
		// Any other group yields null.
		return null;
	}
	
	public GlobalDefines.GROUP[] _pPossibleGroups
	{
		get {	return _possibleGroups; }
	}
	
	public GlobalDefines.CHARACTER[] _pPossibleTroops
	{
		get { return _possibleTroops; }
	}
	
	public GlobalDefines.CHARACTER[] _pPossibleVehicles
	{
		get { return _possibleVehicles; }
	}
	
	public GlobalDefines.CHARACTER[] _pPossibleShips
	{
		get { return _possibleShips; }
	}
	
	public void OnBuildPointClicked()
	{
        if (enemyOwned)
            return;

		if (!pointEnabled)
			return;
		
		if (GlobalInGameData._pActiveCamera._pCameraFade != null)
        {
		    if (GlobalInGameData._pActiveCamera._pCameraFade.IsFading())
		    {
		        return;
		    }
        }
		
		// The controller is looked up lazily because FindSpawnController assigns nothing until an
		// active camera exists.
		if (_spawnController == null)
		{
			FindSpawnController();
			
			if (_spawnController == null)
			{
				Debug.LogError("BuildPoint::OnBuildPointClicked - Build point clicked but no spawn controller found, not registering action. ");
				return;
			}
		}
		
		// The shared current-point state is set first, then the link is followed, so the state is
		// in place when the screen opens.
		GlobalInGameData._pCurrentBuildPoint = this;
		GlobalInGameData._pInBuildPoint = true;
		ScreenController.CheckAndFollowLink("UnitBuildScreen");
	}

	public static void CollatePreLevelLaunchCharacterList(ref int[] _characterNumbers)
	{
		if (_characterNumbers == null)
		{
			// The array is indexed by character enum value, so every character value used must be
			// below 60.
			_characterNumbers = new int[60];
		}

		foreach(BuildPoint _buildPoint in _buildPoints)
		{
			// Skips entries that compare as null, such as destroyed objects still held in the
			// list.
			if (_buildPoint == null)
			{
				continue;
			}

			GlobalDefines.CHARACTER[] _buildableTroops  = _buildPoint._pPossibleTroops;
			GlobalDefines.CHARACTER[] _buildableShips   = _buildPoint._pPossibleShips;
			GlobalDefines.CHARACTER[] _buildableVehicle = _buildPoint._pPossibleVehicles;

			foreach( GlobalDefines.CHARACTER _character in _buildableTroops)
			{
				// Only counts still at zero become 5. Existing counts are kept, and a character
				// offered by several points is set only once.
				if (_characterNumbers[(int)_character] == 0)
				{
					// add '5' to pre-world data for troops that can initially be built 
					_characterNumbers[(int)_character] = 5; 
				}
			}

			foreach( GlobalDefines.CHARACTER _character in _buildableShips)
			{
				if (_characterNumbers[(int)_character] == 0)
				{
					// add '5' to pre-world data for troops that can initially be built 
					_characterNumbers[(int)_character] = 5; 
				}
			}

			foreach( GlobalDefines.CHARACTER _character in _buildableVehicle)
			{
				if (_characterNumbers[(int)_character] == 0)
				{
					// add '5' to pre-world data for troops that can initially be built 
					_characterNumbers[(int)_character] = 5; 
				}
			}
		}
	}

    public void BuildUnit(GlobalDefines.CHARACTER type)
    {
	    // The squad is capped at five members; at the cap the build only logs a message. CanBuild
	    // applies the same limit.
	    if (SquadPlayer._pInstance._pNumMembers >= GlobalDefines.GameDefines._cPlayerSquadMembersMax)
	    {
		    OnBuildFailed();
		    return;
	    }

	    _spawnController.SpawnSpecificUnit(type, true);
	    // SendMessage reaches every component on this object that has a TriggerBuild method, and
	    // raises no error if none does.
	    gameObject.SendMessage("TriggerBuild", SendMessageOptions.DontRequireReceiver);
    }

	public bool CanBuild()
	{
		return SquadPlayer._pInstance._pNumMembers < GlobalDefines.GameDefines._cPlayerSquadMembersMax;
	}

    public void OnBuildFailed()
    {
	    Debug.Log("Max units hit, cannot build");
    }

    public int GetLowestCost()
    {
        // Returned unchanged when the point offers no characters.
        int lowestCost = 999999;

        foreach (GlobalDefines.CHARACTER type in _possibleTroops)
        { 
            GlobalDefines.CharacterData typeData = GlobalDefines.GameDefines._cCharacterData[(int)(type)];
            int calculatedCost = typeData.purchaseValue;

            if (_override != null)
            {
                int newCost = _override.GetCostOverride(type);

                // An override of zero or more replaces the purchase value, so 0 makes a unit free
                // and -1 means no override. For example, a troop costing 100 overridden to 40,
                // plus a ship at 60, gives 40.
                if (newCost >= 0)
                {
                    calculatedCost = newCost;
                }
            }

            if (calculatedCost < lowestCost)
            {
                lowestCost = calculatedCost;
            }
        }

        foreach (GlobalDefines.CHARACTER type in _possibleShips)
        {
            GlobalDefines.CharacterData typeData = GlobalDefines.GameDefines._cCharacterData[(int)(type)];
            int calculatedCost = typeData.purchaseValue;

            if (_override != null)
            {
                int newCost = _override.GetCostOverride(type);

                if (newCost >= 0)
                {
                    calculatedCost = newCost;
                }
            }

            if (calculatedCost < lowestCost)
            {
                lowestCost = calculatedCost;
            }
        }

        foreach (GlobalDefines.CHARACTER type in _possibleVehicles)
        { 
            GlobalDefines.CharacterData typeData = GlobalDefines.GameDefines._cCharacterData[(int)(type)];
            int calculatedCost = typeData.purchaseValue;

            if (_override != null)
            {
                int newCost = _override.GetCostOverride(type);

                if (newCost >= 0)
                {
                    calculatedCost = newCost;
                }
            }

            if (calculatedCost < lowestCost)
            {
                lowestCost = calculatedCost;
            }
        }

        return lowestCost;
    }

	private void FindSpawnController()
	{
		// Without an active camera nothing is assigned and _spawnController stays null, so
		// OnBuildPointClicked tries again on a later click.
		if (GlobalInGameData._pActiveCamera != null)
		{
			_spawnController = GetComponent<SpawnController>();
			_spawnController.SetUpForUseWithBuildPoint(transform.position);
		}
	}
}
