/*
 * Holds the game's shared in-game state as static members: per-mission counters and flags, config
 * switches read once from the DeepThoughtRoot tree, and saved values read and written through
 * GameDataFacade. Saved values pick a JEDI or SITH slot from ActorAllegiance._pPlayerAllegiance
 * and pass through the shared GlobalDefines.GameDefines._globalDummyValue, which is seeded with a
 * default, handed to ManageGameData by ref, then read back. Many of them cache behind an Init
 * flag. ResetGameData clears the mission counters, then calls ResetAllegianceDependantData, which
 * drops those flags and the rank caches so the next read goes back to the facade. The currency and
 * kill-count setters also check thresholds for _currentMission, setting achievement stats and the
 * third-star flag on the way.
 */
using System;
using System.Collections.Generic;
using DeepThought;
using UnityEngine;

/// <summary>
/// Has no instance members; every member is static, so its state lasts for the whole process unless
/// the reset methods clear it.
/// </summary>
public class GlobalInGameData
{
	/// <summary>
	/// Child node names read under the rank data neuron: the first by _pRankEnemiesToKill, the
	/// second under a group node by GetRankForGroup.
	/// </summary>
	private static readonly string _cNodeName_EnemiesToKill = "enemiesToKill";
	private static readonly string _cNodeName_Rank = "rank";

	/// <summary>
	/// Facade cached by _pGameDataFacade; the matching flag _gameDataFacadeInit is cleared by
	/// ResetGameData to force a fresh fetch.
	/// </summary>
	private static GameDataFacade _gameDataFacade;
	/// <summary>
	/// Fetches the facade lazily and sets the init flag only when the fetch succeeds, so a null
	/// result is retried and logged again on every later read.
	/// </summary>
	public static GameDataFacade _pGameDataFacade
	{ 
		get
		{
			if (!_gameDataFacadeInit)
			{
				_gameDataFacade = Facades<GameDataFacade>.Instance;
				if (_gameDataFacade == null)
				{
					Debug.LogError("GlobalInGameData::_pGameDataFacade::Get - cant find facade, we will have null errors!");
				}
				else
				{
					_gameDataFacadeInit = true;
				}
			}
			return _gameDataFacade;
		}
	}

	/// <summary>
	/// Names of achievements completed in the current level, kept without duplicates by
	/// OnAchiemventCompleted and emptied by ResetGameData; 15 is only the starting capacity.
	/// </summary>
	public static List<string> _achievementsThisLevel = new List<string>(15);
	
    /// <summary>
    /// Per-group rank cache for GetRankForGroup; a cell equal to
    /// GlobalDefines.GameDefines._cInvalidInt means not loaded yet. Cells start at 0 until
    /// ResetAllegianceDependantData fills them with that marker, and any other value is returned as
    /// cached.
    /// </summary>
    private static int[] _rankOfGroup = new int[(int)GlobalDefines.GROUP.NUM_GROUPS];
    /// <summary>
    /// Multiplier cache indexed [group, effect] for GetRankMultiplier, using _cInvalidFloat as the
    /// not-loaded marker; like _rankOfGroup it holds 0f until ResetAllegianceDependantData fills
    /// it.
    /// </summary>
    private static float[,] _rankEffects = new float[(int)GlobalDefines.GROUP.NUM_GROUPS, (int)GlobalDefines.RANK_EFFECT.NUM_RANK_EFFECTS];

    /// <summary>
    /// Scratch references for the neuron lookups, set back to null after each lookup so they do not
    /// keep tree nodes alive between calls.
    /// </summary>
    private static Neuron _dummyNeuron1 = null;
    private static Neuron _dummyNeuron2 = null;
	
	private static bool _gameDataFacadeInit = false;

    /// <summary>
    /// Stays true until DeepThoughtRoot exists; after one successful read it is never read again,
    /// since neither reset method clears _isPartnerVersionInit.
    /// </summary>
    private static bool _isPartnerVersion = true;
    private static bool _isPartnerVersionInit = false;
    public static bool _pIsPartnerVersion
    {
        get
        {
            // If the root facade is not up yet the default is returned without setting the init
            // flag, so a later read still loads the config.
            if (!_isPartnerVersionInit && Facades<DeepThoughtRoot>.Instance != null)
            {
                _isPartnerVersionInit = true;
                int partnerVersionNum = (int)Facades<DeepThoughtRoot>.Instance.getNumber("config/partnerVersion");
                // Any nonzero config number counts as a partner version; 0 means it is not.
                _isPartnerVersion = partnerVersionNum == 0 ? false : true;
            }
            return _isPartnerVersion; 
        }
    }
	
	/// <summary>
	/// Always the opposite of _pIsPartnerVersion, so it triggers the same one-time config read.
	/// </summary>
	public static bool _pUseLegoId
	{
		get
		{
			return !_pIsPartnerVersion;
		}
	}

    private static bool _useCoolStuff = true;
    private static bool _useCoolStuffInit = false;
    /// <summary>
    /// Reads its config number once, as _pIsPartnerVersion does, but a non-partner version always
    /// gets true whatever the config says.
    /// </summary>
    public static bool _pCoolStuffUse
    {
        get
        {
            if (!_useCoolStuffInit && Facades<DeepThoughtRoot>.Instance != null)
            {
                _useCoolStuffInit = true;
                int useCoolStuffNum = (int)Facades<DeepThoughtRoot>.Instance.getNumber("config/partnerVersion/useCoolStuff");
                _useCoolStuff = useCoolStuffNum == 0 ? false : true;
            }
            return _useCoolStuff || !_pIsPartnerVersion;
        }
    }

    private static bool _coolStuffFlash = false;
    private static bool _coolStuffHasFlashed = false;
    /// <summary>
    /// Allows only one flash: the first time it is set to false, _coolStuffHasFlashed latches. For
    /// example, setting true, then false, then true leaves it false, and nothing in this class
    /// clears the latch.
    /// </summary>
    public static bool _pCoolStuffFlash
    {
        get
        {
            return _coolStuffFlash;
        }
        set
        {
            // Latch before the assignment below, so setting false on the very first write already
            // blocks any later true.
            if (!value)
            {
                _coolStuffHasFlashed = true;
            }

            if (value && _coolStuffHasFlashed)
            {
                _coolStuffFlash = false;
            }
            else
            {
                _coolStuffFlash = value;
            }
        }
    }

    private static bool _usePlanetSelectScreen = true;
    private static bool _usePlanetSelectScreenInit = false;
    /// <summary>
    /// Same one-time config read and non-partner override as _pCoolStuffUse, for a different config
    /// key.
    /// </summary>
    public static bool _pUsePlanetSelectScreen
    {
        get
        {
            if (!_usePlanetSelectScreenInit && Facades<DeepThoughtRoot>.Instance != null)
            {
                _usePlanetSelectScreenInit = true;
                int usePlanetSelectScreenVar = (int)Facades<DeepThoughtRoot>.Instance.getNumber("config/partnerVersion/usePlanetSelectScreen");
                _usePlanetSelectScreen = usePlanetSelectScreenVar == 0 ? false : true;
            }
            return _usePlanetSelectScreen || !_pIsPartnerVersion;
        }
    }
    
    private static bool _showLockedBonusMissions = true;
    private static bool _showLockedBonusMissionsInit = false;
    /// <summary>
    /// Same one-time config read and non-partner override as _pCoolStuffUse, for a different config
    /// key.
    /// </summary>
    public static bool _pShowLockedBonusMissions
    {
        get
        {
            if (!_showLockedBonusMissionsInit && Facades<DeepThoughtRoot>.Instance != null)
            {
                _showLockedBonusMissionsInit = true;
                int showLockedBonusMissionsVar = (int)Facades<DeepThoughtRoot>.Instance.getNumber("config/partnerVersion/showLockedBonusMissions");
                _showLockedBonusMissions = showLockedBonusMissionsVar == 0 ? false : true;
            }
            return _showLockedBonusMissions || !_pIsPartnerVersion;
        }
    }

    private static string _movieUrl = string.Empty;
    private static bool _movieUrlInit = false;
    /// <summary>
    /// Text read once from the config tree; it stays empty until DeepThoughtRoot exists and is not
    /// reloaded afterwards.
    /// </summary>
    public static string _pMovieUrl
    {
        get
        {
            if (!_movieUrlInit && Facades<DeepThoughtRoot>.Instance != null)
            {
                _movieUrlInit = true;
                _movieUrl = Facades<DeepThoughtRoot>.Instance.getText("config/movieRootUrl");
            }
            return _movieUrl;
        }
    }

    private static bool _hudShown;
    /// <summary>
    /// Reading clears it: the getter returns the stored value and resets it to false, so a second
    /// read returns false unless something set it again in between.
    /// </summary>
    public static bool _pHudShown
    {
        get 
		{ 
			bool hud = _hudShown; 
        	_hudShown = false; 
        	return hud;
		}	
        set { _hudShown = value; }
    }

    private static GlobalDefines.CHARACTER[] _loadoutHeroics;
    public static GlobalDefines.CHARACTER[] _pLoadoutHeroics
    {
        get { return _loadoutHeroics; }
        set { _loadoutHeroics = value; }
    }
	
    private static string _achiPopupTitle;
    public static string _pAchiPopupTitle
    {
        get { return _achiPopupTitle; }
        set { _achiPopupTitle = value; }
    }

    private static string _achiPopupDesc;
    public static string _pAchiPopupDesc
    {
        get { return _achiPopupDesc; }
        set { _achiPopupDesc = value; }
    }

    private static int _achiPopupIcon;
    public static int _pAchiPopupIcon
    {
        get { return _achiPopupIcon; }
        set { _achiPopupIcon = value; }
    }

    private static string _levelToLoad;
    public static string _pLevelToLoad
    {
        get { return _levelToLoad; }
        set { _levelToLoad = value; }
    }

    private static bool _levelLoading;
    public static bool _pLevelLoading
    {
        get { return _levelLoading; }
        set { _levelLoading = value; }
    }

    /// <summary>
    /// Receives build-screen changes from _pBuildScreenActive when it is not null.
    /// </summary>
    private static CameraControllerDEV _activeCamera;
    public static CameraControllerDEV _pActiveCamera
    {
        get { return _activeCamera; }
        set { _activeCamera = value; }
    }

    //Hackerly variables
    private static bool _godModeAll = false;
    /// <summary>
    /// Plain flags with no side effects; only the setters and ResetGameData (which does not touch
    /// these) write them.
    /// </summary>
    private static bool _canMove = true;
    private static bool _isInLevel = true;
    private static bool _upScrollingShooter = false;
    private static bool _tookElectricDamageInUpscrollingShooter = false;
    private static bool _missionFailsOnWipe = false;
    private static bool _showFailPromptOnFail = true;

    public static bool _pGodModeAll
    {
        get { return _godModeAll; }
        set { _godModeAll = value; }
    }

    public static bool _pCanMove
    {
        get { return _canMove; }
        set { _canMove = value; }
    }

    public static bool _pIsInLevel
    {
        get { return _isInLevel; }
        set { _isInLevel = value; }
    }
	
    public static bool _pUpScrollingShooter
    {
        get { return _upScrollingShooter; }
        set { _upScrollingShooter = value; }
    }

    public static bool _pTookElectricDamageInUpscrollingShooter
    {
        get { return _tookElectricDamageInUpscrollingShooter; }
        set { _tookElectricDamageInUpscrollingShooter = value; }
    }

    public static bool _pMissionFailsOnWipe
    {
        get { return _missionFailsOnWipe; }
        set { _missionFailsOnWipe = value; }
    }

    public static bool _pShowFailPromptOnFail
    {
        get { return _showFailPromptOnFail; }
        set { _showFailPromptOnFail = value; }
    }

    private static int _currency = 0;
    private static bool _currencyDirty = false;

    /// <summary>
    /// Every write runs the threshold checks below against the new total before storing it, then
    /// marks the value dirty even when it has not changed.
    /// </summary>
    public static int _pCurrency
    {
        get { return _currency; }
        set 
        {
			
			// Planet stud achievements: a total at or above the planet's stat sets its boolean
			// stat. For example, if PLANET1_STUD_NUM were 300, setting 300 during CORUSCANT_2 sets
			// planet1Studs. Lowering the total later does not clear it.
			switch ( _currentMission)
			{
			case GlobalDefines.MISSION.CORUSCANT_1:
			case GlobalDefines.MISSION.CORUSCANT_2:
			case GlobalDefines.MISSION.CORUSCANT_3:
			case GlobalDefines.MISSION.CORUSCANT_4:
				{
				int slot = AchievementSystem.Instance.stats.GetStatInteger("PLANET1_STUD_NUM");
				if (value >= slot)
				{
				AchievementSystem.Instance.stats.SetStatBoolean("planet1Studs", true);
				}
				}
				break;
				
			case GlobalDefines.MISSION.TATOOINE_1:
			case GlobalDefines.MISSION.TATOOINE_2:
			case GlobalDefines.MISSION.TATOOINE_3:
			case GlobalDefines.MISSION.TATOOINE_4:
				{
				int slot = AchievementSystem.Instance.stats.GetStatInteger("PLANET2_STUD_NUM");
				if (value >= slot)
				{
				AchievementSystem.Instance.stats.SetStatBoolean("planet2Studs", true);
				}
				}
				break;
				
				
			case GlobalDefines.MISSION.GEONOSIS_1:
			case GlobalDefines.MISSION.GEONOSIS_2:
			case GlobalDefines.MISSION.GEONOSIS_3:
				{
				int slot = AchievementSystem.Instance.stats.GetStatInteger("PLANET3_STUD_NUM");
				// Geonosis also needs the total below 500: 499 qualifies, 500 does not.
				if (value >= slot && value < 500)
				{
				AchievementSystem.Instance.stats.SetStatBoolean("planet3Studs", true);
				}
				}
				break;
				
			case GlobalDefines.MISSION.CORUSCANT2_1:
			case GlobalDefines.MISSION.CORUSCANT2_2:
			case GlobalDefines.MISSION.CORUSCANT2_3:
			case GlobalDefines.MISSION.CORUSCANT2_4:
				{
					int slot = AchievementSystem.Instance.stats.GetStatInteger("PLANET4_STUD_NUM");
					if (value >= slot)
					{
					AchievementSystem.Instance.stats.SetStatBoolean("planet4Studs", true);
					}
				}
				break;
			}

            // Third-star checks use a strict greater-than, unlike the achievement checks above,
            // and only ever set the flag to true.
            if (_currentMission == GlobalDefines.MISSION.TATOOINE_4)
            {
                // This one reads a float stat; the int total is widened for the comparison.
                float slot = AchievementSystem.Instance.stats.GetStatFloat("PLANET2_MISSION4_STUD_THRESH");
                if (value > slot)
                {
                    _pThisMissionStar3 = true;
                }
            }
            else if (_currentMission == GlobalDefines.MISSION.CORUSCANT2_2)
            {
                int slot = AchievementSystem.Instance.stats.GetStatInteger("PLANET4_MISSION2_STAR_STUD_NUM");
                if (value > slot)
                {
                    _pThisMissionStar3 = true;
                }
            }
			else if (_currentMission == GlobalDefines.MISSION.CORUSCANT2_3)
            {
                int slot = AchievementSystem.Instance.stats.GetStatInteger("PLANET4_MISSION3_STAR_STUD_NUM");
                if (value > slot)
                {
                    _pThisMissionStar3 = true;
                }
            }

            // Stored only after the checks, which compare the incoming value, not the amount
            // added.
            _currency = value; 
            // Consumed by _pCurrencyDirty.
            _currencyDirty = true; 
        }
    }

    /// <summary>
    /// Returns true once after each currency write and clears the flag as it does so; later reads
    /// return false until the next write.
    /// </summary>
    public static bool _pCurrencyDirty
    {
        get
        {
            if (_currencyDirty)
            {
                _currencyDirty = false;
                return true;
            }
            else
            {
                return _currencyDirty;
            }
        }
    }

    private static bool _killNotifications = false;
    public static bool _pKillNotifications
    {
        get { return _killNotifications; }
        set { _killNotifications = value; }
    }

    private static int _killCount = 0;
    /// <summary>
    /// The order matters: the rank delta must use the old _killCount before it is overwritten, and
    /// notifications must run after the store because HandleKillNotifications reads _pKillCount.
    /// </summary>
    public static int _pKillCount
    {
        get { return _killCount; }
        set 
        {
            // Only while a rank monitor is set: adds the change to the saved rank kill count.
            // Going from 7 to 9 adds 2, and setting a lower value subtracts.
            if ( _pIsMonitoringRank )
            {
                // The compound assignment reads the saved count through the facade and writes the
                // sum back.
                _pRankEnemiesKilled += value - _killCount;
            }

            _killCount = value;

            // Threshold checks use >= on the new total; they only set flags and stats and never
            // clear them.
            if (_pCurrentMission == GlobalDefines.MISSION.CORUSCANT2_1 && _killCount >= AchievementSystem.Instance.stats.GetStatInteger("PLANET4_MISSION1_STAR_KILL_NUM"))
            {
                _pThisMissionStar3 = true;
            }

            if ( _pCurrentMission == GlobalDefines.MISSION.GEONOSIS_2 && _killCount >= AchievementSystem.Instance.stats.GetStatInteger("PLANET3_MISSION2_KILL_NUM") )
            {
                AchievementSystem.Instance.stats.SetStatBoolean( "planet3Tunnel" , true );
            }

            if ( _pCurrentMission == GlobalDefines.MISSION.CORUSCANT2_2 && _killCount >= AchievementSystem.Instance.stats.GetStatInteger( "PLANET4_MISSION2_KILL_NUM") )
            {
                AchievementSystem.Instance.stats.SetStatBoolean("planet4ShipDestroy", true);
            }
			
            if (_pKillNotifications)
            {
                HandleKillNotifications();
            }
        }
    }

    private static bool _hasBuilt = false;
    public static bool _pHasBuilt
    {
        get { return _hasBuilt; }
        set { _hasBuilt = value; }
    }

    private static int _collateralDestroyTally = 0;
    public static int _pCollateralDestroyTally
    {
        get { return _collateralDestroyTally; }
        set { _collateralDestroyTally = value; }
    }

    private static bool _currentPlanetInit = false;
    private static GlobalDefines.PLANET _currentPlanet = GlobalDefines.PLANET.CORUSCANT;
    /// <summary>
    /// Last selected planet saved per allegiance; cached until ResetAllegianceDependantData clears
    /// _currentPlanetInit.
    /// </summary>
    public static GlobalDefines.PLANET _pCurrentPlanet
    {
        get 
        {
            // With no facade, the getter returns the cached value (CORUSCANT at start) and leaves
            // the init flag unset, so it tries again later.
            if (!_currentPlanetInit && _pGameDataFacade != null)
            {
                _currentPlanetInit = true;
                GameDataFacade.DATA_PARAM currentParam = (ActorAllegiance._pPlayerAllegiance == GlobalDefines.ALLEGIANCE.JEDI ? GameDataFacade.DATA_PARAM.LAST_PLANET_SELECTED_JEDI : GameDataFacade.DATA_PARAM.LAST_PLANET_SELECTED_SITH);

                // The shared carrier is seeded with 0 so that planet index is the default the
                // facade read starts from.
                GlobalDefines.GameDefines._globalDummyValue.setNumber(0);
                _pGameDataFacade.ManageGameData(false, currentParam, ref GlobalDefines.GameDefines._globalDummyValue);
                _currentPlanet = (GlobalDefines.PLANET)(int)GlobalDefines.GameDefines._globalDummyValue.getNumber();
            }
            return _currentPlanet; 
        }
        set 
        {
            // The setter marks the value cached and always writes it through to the save slot of
            // the current allegiance.
            _currentPlanetInit = true;

            _currentPlanet = value;

            GameDataFacade.DATA_PARAM currentParam = (ActorAllegiance._pPlayerAllegiance == GlobalDefines.ALLEGIANCE.JEDI ? GameDataFacade.DATA_PARAM.LAST_PLANET_SELECTED_JEDI : GameDataFacade.DATA_PARAM.LAST_PLANET_SELECTED_SITH);

            GlobalDefines.GameDefines._globalDummyValue.setNumber((int)_currentPlanet);
            _pGameDataFacade.ManageGameData(true, currentParam, ref GlobalDefines.GameDefines._globalDummyValue);


        }
    }
    /// <summary>
    /// Index form of _pCurrentPlanet; the setter wraps any int into the range 0 to NUM_PLANETS - 1.
    /// </summary>
    public static int _pCurrentPlanetIndex
    {
        get
        {
            if (!_currentPlanetInit)
            {
                // Calling GetType only forces the _pCurrentPlanet getter to run so the saved
                // planet gets loaded.
                _pCurrentPlanet.GetType();
            }
            return (int)_currentPlanet;
        }
        set
        {
            _currentPlanetInit = true;
            int planetVar = value;
            if ( value < 0 ) 
            {
                // Negative values count back from the end. With four planets, -1 becomes 3, and -5
                // becomes -1 and then 3.
                for ( ; planetVar < 0;  )
                {
                    planetVar = (int)GlobalDefines.PLANET.NUM_PLANETS - Mathf.Abs( planetVar );
                }
            }
            else
            {
                // Large values wrap forward. With four planets, 9 becomes 5 and then 1.
                while ( planetVar >= (int)GlobalDefines.PLANET.NUM_PLANETS )
                {
                    planetVar = planetVar - (int)GlobalDefines.PLANET.NUM_PLANETS;
                    if ( planetVar < 0 ) 
                    {
                        planetVar = 0;
                    }
                }
            }
                
            // Assigned through _pCurrentPlanet so the wrapped value is also saved.
            _pCurrentPlanet = (GlobalDefines.PLANET)planetVar;
        }
    }

    /// <summary>
    /// Controls which thresholds the currency and kill-count setters check, and what
    /// _pMissionSubIndex returns.
    /// </summary>
    private static GlobalDefines.MISSION _currentMission = GlobalDefines.MISSION.NO_MISSION;
    public static GlobalDefines.MISSION _pCurrentMission
    {
        get { return _currentMission; }
        set { _currentMission = value; }
    }

    private static BuildPoint _currentBuildPoint = null;
    public static BuildPoint _pCurrentBuildPoint
    {
        get { return _currentBuildPoint; }
        set { _currentBuildPoint = value; }
    }

    private static bool _inBuildPoint = false;
    public static bool _pInBuildPoint
    {
        get { return _inBuildPoint; }
        set { _inBuildPoint = value; }
    }

    private static float _levelStartTime = 0.0f;
    public static float _pLevelStartTime
    {
        get { return _levelStartTime; }
        set { _levelStartTime = value; }
    }

    private static bool _thisMissionStar1 = false;
    public static bool _pThisMissionStar1
    {
        get { return _thisMissionStar1; }
        set { _thisMissionStar1 = value; }
    }

    private static bool _thisMissionStar2 = false;
    public static bool _pThisMissionStar2
    {
        get { return _thisMissionStar2; }
        set { _thisMissionStar2 = value; }
    }

    private static bool _thisMissionStar3 = false;
    public static bool _pThisMissionStar3
    {
        get { return _thisMissionStar3; }
        set { _thisMissionStar3 = value; }
    }

    /// <summary>
    /// Scratch array reused by _pMissionSubIndex for the split mission name.
    /// </summary>
    private static string[] _splitString = null;
    /// <summary>
    /// Number of the current mission within its planet.
    /// </summary>
    public static int _pMissionSubIndex
    {
        get
        {
            // Any mission at or after BONUS_1 in the enum order gets 0.
            if (_pCurrentMission >= GlobalDefines.MISSION.BONUS_1)
            {
                return 0;
            }
            else if (_pCurrentMission == GlobalDefines.MISSION.CORUSCANT2_4)
            {
                return 4;
            }
            else
            {
                _splitString = null;
                // Otherwise the number after the last underscore of the enum name is parsed, so
                // TATOOINE_3 gives 3; this only works for names that end in a number.
                _splitString = _pCurrentMission.ToString().Split('_');

                if (_splitString.Length > 0)
                {
                    return System.Convert.ToInt32(_splitString[_splitString.Length - 1]);
                }
            }
            return 0;
        }
    }

    /// <summary>
    /// A nonzero value forces a camera tier.
    /// </summary>
    private static int _forcedCameraTier = 0;
    public static int _pForcedCameraTier
    {
        // The getter clamps to 0 through 4, but _pForcedCameraTierActive tests the raw value, so
        // -2 reads as tier 0 yet counts as active.
        get { return Mathf.Clamp(_forcedCameraTier, 0, 4); }
        set { _forcedCameraTier = value; }
    }
    public static bool _pForcedCameraTierActive
    {
        get { return _forcedCameraTier != 0; }
    }
    private static int _hostagesSavedThisMission = 0;
    public static int _pHostagesSavedThisMission
    {
        get
        { return _hostagesSavedThisMission; }
        set
        { _hostagesSavedThisMission = value; }
    }
    private static int _numWipesThisMission = 0;
    public static int _pNumWipesThisMission
    {
        get
        { return _numWipesThisMission; }
        set
        { _numWipesThisMission = value; }
    }
    private static int _minesTrippedThisMission = 0;
    public static int _pMinesTrippedThisMission
    {
        get
        { return _minesTrippedThisMission; }
        set
        { _minesTrippedThisMission = value; }
    }

    /// <summary>
    /// Player rank; default 1.
    /// </summary>
    private static int _playerRank = 1;
	/// <summary>
	/// Not cached: each read goes to the facade and overwrites _playerRank, and it falls back to 1
	/// when there is no facade.
	/// </summary>
	public static int _pRankPlayerCurrent
		{ 
			get 
			{
				_playerRank = 1;
				if (_pGameDataFacade != null)
				{
                    GameDataFacade.DATA_PARAM currentParam = (ActorAllegiance._pPlayerAllegiance == GlobalDefines.ALLEGIANCE.JEDI ? GameDataFacade.DATA_PARAM.RANK_CURRENT_JEDI : GameDataFacade.DATA_PARAM.RANK_CURRENT_SITH);

					// The carrier is seeded with 1, the starting rank, before the read.
					GlobalDefines.GameDefines._globalDummyValue.setNumber(1);
					_pGameDataFacade.ManageGameData(false, currentParam , ref GlobalDefines.GameDefines._globalDummyValue);
					_playerRank = (int)GlobalDefines.GameDefines._globalDummyValue.getNumber();
				}
				return _playerRank;
			}
			
			// The tracking metric is sent before the save write and even when there is no facade.
			// Changing rank does not clear the per-rank caches (_rankEnemiesToKill, _rankOfGroup,
			// _rankEffects), which keep the old rank's values until ResetAllegianceDependantData
			// runs.
			set 
			{
                Facades<TrackingFacade>.Instance.setMetricData( "rank", "" + value);
                Facades<TrackingFacade>.Instance.LogCustomMetric( "UnlockRank" );
				_playerRank = value;
				if (_pGameDataFacade != null)
				{
                    GameDataFacade.DATA_PARAM currentParam = (ActorAllegiance._pPlayerAllegiance == GlobalDefines.ALLEGIANCE.JEDI ? GameDataFacade.DATA_PARAM.RANK_CURRENT_JEDI : GameDataFacade.DATA_PARAM.RANK_CURRENT_SITH);

					GlobalDefines.GameDefines._globalDummyValue.setNumber(_playerRank);
					_pGameDataFacade.ManageGameData(true, currentParam, ref GlobalDefines.GameDefines._globalDummyValue);
				}
			}
		}
		
    private static bool _rankEnemiesToKillInit = false;
    private static int _rankEnemiesToKill = 10;
    /// <summary>
    /// Kill target for the current rank, read from the rank neuron's enemiesToKill child once per
    /// reset; it stays 10 when the neuron or child is missing.
    /// </summary>
    public static int _pRankEnemiesToKill
    {
        get
        {
            if (!_rankEnemiesToKillInit)
            {
                _rankEnemiesToKillInit = true;
                _rankEnemiesToKill = 10;
                if (_pGameDataFacade.LookUpRankNumberDataNeuron(_pRankPlayerCurrent, out _dummyNeuron1))
                {
                    _dummyNeuron2 = _dummyNeuron1.tryGetChild(_cNodeName_EnemiesToKill);
                    if (_dummyNeuron2 != null)
                    {
                        _rankEnemiesToKill = (int)_dummyNeuron2.Number;
                    }
                }
                _dummyNeuron1 = null;
                _dummyNeuron2 = null;
            }
            return _rankEnemiesToKill;
        }
    }

	private static int _rankEnemiesKilled = 0;
	/// <summary>
	/// Saved count of enemies killed toward the next rank, per allegiance. Like the rank it is not
	/// cached: each read and write goes through the facade, and the field only keeps the last value
	/// seen.
	/// </summary>
	public static int _pRankEnemiesKilled
		{ 
			get 
			{
				_rankEnemiesKilled = 0;
				if (_pGameDataFacade != null)
				{
                    GameDataFacade.DATA_PARAM currentParam = (ActorAllegiance._pPlayerAllegiance == GlobalDefines.ALLEGIANCE.JEDI ? GameDataFacade.DATA_PARAM.RANK_ENEMY_COUNT_JEDI : GameDataFacade.DATA_PARAM.RANK_ENEMY_COUNT_SITH);

					GlobalDefines.GameDefines._globalDummyValue.setNumber(0);
					_pGameDataFacade.ManageGameData(false, currentParam, ref GlobalDefines.GameDefines._globalDummyValue);
					_rankEnemiesKilled = (int)GlobalDefines.GameDefines._globalDummyValue.getNumber();
				}
				return _rankEnemiesKilled;
			}
			
			set
			{
				_rankEnemiesKilled = value;
				if (_pGameDataFacade != null)
				{
                    GameDataFacade.DATA_PARAM currentParam = (ActorAllegiance._pPlayerAllegiance == GlobalDefines.ALLEGIANCE.JEDI ? GameDataFacade.DATA_PARAM.RANK_ENEMY_COUNT_JEDI : GameDataFacade.DATA_PARAM.RANK_ENEMY_COUNT_SITH);

					GlobalDefines.GameDefines._globalDummyValue.setNumber(_rankEnemiesKilled);
					_pGameDataFacade.ManageGameData(true, currentParam, ref GlobalDefines.GameDefines._globalDummyValue);
				}
			}
		}
	
	private static bool _playerWasKilledThisMission = false;
	public static bool _pPlayerWasKilledThisMission
		{ 
			get 
			{
                return _playerWasKilledThisMission;
            }
            set 
			{
                _playerWasKilledThisMission = value;
            }
        }
	
	private static bool _playerUsedBuildPointToHeal = false;
	public static bool _pPlayerUsedBuildPointToHeal
		{ 
			get 
			{
                return _playerUsedBuildPointToHeal;
            }
            set 
			{ 
                _playerUsedBuildPointToHeal = value;
            }
        }

    private static bool _hasUnlockedBonusMissions = false;
    private static bool _hasUnlockedBonusMissionsInit = false;
    /// <summary>
    /// Saved as 1 or 0; only exactly 1 reads as true. The init flag is set before the facade check,
    /// so if the facade is missing on the first read, false stays cached until the next reset.
    /// </summary>
    public static bool _pHasUnlockedBonusMissions
    {
        get
        {
            if (!_hasUnlockedBonusMissionsInit)
            {
                _hasUnlockedBonusMissionsInit = true;
                if (_pGameDataFacade != null)
                {
                    GameDataFacade.DATA_PARAM currentParam = (ActorAllegiance._pPlayerAllegiance == GlobalDefines.ALLEGIANCE.JEDI ? GameDataFacade.DATA_PARAM.HAS_UNLOCKED_BONUS_MISSIONS_JEDI : GameDataFacade.DATA_PARAM.HAS_UNLOCKED_BONUS_MISSIONS_SITH);

                    GlobalDefines.GameDefines._globalDummyValue.setNumber(0);
                    _pGameDataFacade.ManageGameData(false, currentParam, ref GlobalDefines.GameDefines._globalDummyValue);
                    _hasUnlockedBonusMissions = (GlobalDefines.GameDefines._globalDummyValue.getNumber() == 1);
                }
            }
            return _hasUnlockedBonusMissions;
        }
        set
        {
            _hasUnlockedBonusMissionsInit = true;
            _hasUnlockedBonusMissions = value;
            if (_pGameDataFacade != null)
            {
                GameDataFacade.DATA_PARAM currentParam = (ActorAllegiance._pPlayerAllegiance == GlobalDefines.ALLEGIANCE.JEDI ? GameDataFacade.DATA_PARAM.HAS_UNLOCKED_BONUS_MISSIONS_JEDI : GameDataFacade.DATA_PARAM.HAS_UNLOCKED_BONUS_MISSIONS_SITH);

                GlobalDefines.GameDefines._globalDummyValue.setNumber(_hasUnlockedBonusMissions ? 1 : 0);
                _pGameDataFacade.ManageGameData(true, currentParam, ref GlobalDefines.GameDefines._globalDummyValue);
            }
        }
    }

    private static bool _hasUnlockedAchievement = false;
    private static bool _hasUnlockedAchievementInit = false;
    /// <summary>
    /// Same 1/0 storage and cache-until-reset rule as _pHasUnlockedBonusMissions, using the
    /// achievement slots.
    /// </summary>
    public static bool _pHasUnlockedAchievement
    {
        get
        {
            if (!_hasUnlockedAchievementInit)
            {
                _hasUnlockedAchievementInit = true;
                if (_pGameDataFacade != null)
                {
                    GameDataFacade.DATA_PARAM currentParam = (ActorAllegiance._pPlayerAllegiance == GlobalDefines.ALLEGIANCE.JEDI ? GameDataFacade.DATA_PARAM.HAS_UNLOCKED_ACHIEVEMENTS_JEDI : GameDataFacade.DATA_PARAM.HAS_UNLOCKED_ACHIEVEMENTS_SITH);

                    GlobalDefines.GameDefines._globalDummyValue.setNumber(0);
                    _pGameDataFacade.ManageGameData(false, currentParam, ref GlobalDefines.GameDefines._globalDummyValue);
                    _hasUnlockedAchievement = (GlobalDefines.GameDefines._globalDummyValue.getNumber() == 1);
                }
            }
            return _hasUnlockedAchievement;
        }
        set
        {
            _hasUnlockedAchievementInit = true;
            _hasUnlockedAchievement = value;
            if (_pGameDataFacade != null)
            {
                GameDataFacade.DATA_PARAM currentParam = (ActorAllegiance._pPlayerAllegiance == GlobalDefines.ALLEGIANCE.JEDI ? GameDataFacade.DATA_PARAM.HAS_UNLOCKED_ACHIEVEMENTS_JEDI : GameDataFacade.DATA_PARAM.HAS_UNLOCKED_ACHIEVEMENTS_SITH);

                GlobalDefines.GameDefines._globalDummyValue.setNumber(_hasUnlockedAchievement ? 1 : 0);
                _pGameDataFacade.ManageGameData(true, currentParam, ref GlobalDefines.GameDefines._globalDummyValue);
            }
        }
    }

    private static bool _hasPlayedAMission = false;
    private static bool _hasPlayedAMissionInit = false;
    /// <summary>
    /// Same 1/0 storage and cache-until-reset rule as _pHasUnlockedBonusMissions, using the
    /// played-a-mission slots.
    /// </summary>
    public static bool _pHasPlayedAMission
    {
        get
        {
            if (!_hasPlayedAMissionInit)
            {
                _hasPlayedAMissionInit = true;
                if (_pGameDataFacade != null)
                {
                    GameDataFacade.DATA_PARAM currentParam = (ActorAllegiance._pPlayerAllegiance == GlobalDefines.ALLEGIANCE.JEDI ? GameDataFacade.DATA_PARAM.HAS_PLAYED_A_MISSION_JEDI : GameDataFacade.DATA_PARAM.HAS_PLAYED_A_MISSION_SITH);

                    GlobalDefines.GameDefines._globalDummyValue.setNumber(0);
                    _pGameDataFacade.ManageGameData(false, currentParam, ref GlobalDefines.GameDefines._globalDummyValue);
                    _hasPlayedAMission = (GlobalDefines.GameDefines._globalDummyValue.getNumber() == 1);
                }
            }
            return _hasPlayedAMission;
        }
        set
        {
            _hasPlayedAMissionInit = true;
            _hasPlayedAMission = value;
            if (_pGameDataFacade != null)
            {
                GameDataFacade.DATA_PARAM currentParam = (ActorAllegiance._pPlayerAllegiance == GlobalDefines.ALLEGIANCE.JEDI ? GameDataFacade.DATA_PARAM.HAS_PLAYED_A_MISSION_JEDI : GameDataFacade.DATA_PARAM.HAS_PLAYED_A_MISSION_SITH);

                GlobalDefines.GameDefines._globalDummyValue.setNumber(_hasPlayedAMission ? 1 : 0);
                _pGameDataFacade.ManageGameData(true, currentParam, ref GlobalDefines.GameDefines._globalDummyValue);
            }
        }
    }

	private static int _continueMission = 0;
	private static bool _continueMissionInit = false;
	/// <summary>
	/// Saved int per allegiance, read once per reset. As with the flags above, a read with no
	/// facade caches 0.
	/// </summary>
	public static int _pContinueMission
		{ 
			get 
			{
				if (!_continueMissionInit)
				{
					_continueMissionInit = true;
					
					if (_pGameDataFacade != null)
					{
					    GameDataFacade.DATA_PARAM currentParam = (ActorAllegiance._pPlayerAllegiance == GlobalDefines.ALLEGIANCE.JEDI ? GameDataFacade.DATA_PARAM.CONTINUE_MISSION_JEDI : GameDataFacade.DATA_PARAM.CONTINUE_MISSION_SITH);
	
						GlobalDefines.GameDefines._globalDummyValue.setNumber(0);
						_pGameDataFacade.ManageGameData(false, currentParam, ref GlobalDefines.GameDefines._globalDummyValue);
						_continueMission = (int)GlobalDefines.GameDefines._globalDummyValue.getNumber();
					}
				}
				return _continueMission;
			}
			set
			{
				_continueMissionInit = true;
				_continueMission = value;
				
				if (_pGameDataFacade != null)
				{
                    GameDataFacade.DATA_PARAM currentParam = (ActorAllegiance._pPlayerAllegiance == GlobalDefines.ALLEGIANCE.JEDI ? GameDataFacade.DATA_PARAM.CONTINUE_MISSION_JEDI : GameDataFacade.DATA_PARAM.CONTINUE_MISSION_SITH);

					GlobalDefines.GameDefines._globalDummyValue.setNumber(_continueMission);
					_pGameDataFacade.ManageGameData(true, currentParam, ref GlobalDefines.GameDefines._globalDummyValue);
				}
			}
        }
		
	private static bool _newRankThisMission = false;
	public static bool _pNewRankThisMission
		{
            get
            {
                return _newRankThisMission;
            }
            set 
			{ 
                _newRankThisMission = value;
            }
        }

	private static RankMonitor _rankMonitor = null;
	/// <summary>
	/// A non-null monitor turns on rank kill counting in the _pKillCount setter; ResetGameData sets
	/// it back to null.
	/// </summary>
	public static RankMonitor _pRankMonitor
		{ 
			get 
			{ 
				return _rankMonitor; 
			}
			
			set
			{
				_rankMonitor = value;
			}
		}
	
	public static bool _pIsMonitoringRank
		{
			get
			{
				return _pRankMonitor != null;
			}
		}

	private static bool _buildScreenActive = false;
	/// <summary>
	/// Listeners are told only on an actual change, and before the field is updated, so during the
	/// callbacks this getter still returns the old value.
	/// </summary>
	public static bool _pBuildScreenActive
		{ 
			get 
			{ 
				return _buildScreenActive; 
			}
			
			set
			{
				if ( _buildScreenActive != value )
				{
					if ( SquadPlayer._pInstance != null )
					{
						SquadPlayer._pInstance.OnBuildScreenStatusChange( value );
					}
					if ( _pActiveCamera != null )
					{
						_pActiveCamera.OnBuildScreenStatusChange( value );
					}
					_buildScreenActive = value;
				}
			}
		}
	
	/// <summary>
	/// True once any achievement has been recorded this level through OnAchiemventCompleted.
	/// </summary>
	public static bool _pHasNewAchievments
		{ 
			get 
			{ 
				if( _achievementsThisLevel == null ) 
				{
					return false;
				}
				
				return ( _achievementsThisLevel.Count > 0 );
			}
		}
	
	private static bool _justUnlockedNewPlanet = false;
	public static bool _pJustUnlockedNewPlanet
		{ 
			get 
			{ 
				return _justUnlockedNewPlanet;
			}
			
			set 
			{ 
				_justUnlockedNewPlanet = value;
			}
		}
	
	private static bool _preInitialisedCharacters = false;
	public static bool _pPreInitialisedCharacters
		{ 
			get 
			{ 
				return _preInitialisedCharacters;
			}
			
			set 
			{ 
				_preInitialisedCharacters = value;
			}
		}
	
	private static bool _rateAppPrompt = false;
	public static bool _pRateAppPrompt
		{ 
			get 
			{ 
				return _rateAppPrompt;
			}
			
			set 
			{ 
				_rateAppPrompt = value;
			}
		}
	
	private static bool _loadingConfigThroughLegoId = false;
	public static bool _pLoadingConfigThroughLegoId
		{ 
			get 
			{ 
				return _loadingConfigThroughLegoId;
			}
			
			set 
			{ 
				_loadingConfigThroughLegoId = value;
			}
		}
	
	//Globalized functions
	
	public static void SetUpInGameData()
	{
		
	}
	
	/// <summary>
	/// Sets up per-mission state for a new mission. Clearing _gameDataFacadeInit makes the next
	/// facade access fetch the facade again.
	/// </summary>
	public static void ResetGameData()
	{
		_gameDataFacadeInit = false;
		_forcedCameraTier = 0;
		_hostagesSavedThisMission = 0;
		// Fields are assigned directly, so the _pKillCount and _pCurrency setters do not run: no
		// rank delta, threshold checks or dirty flag. Currency starts at whatever CheatMonitor
		// supplies.
		_killCount = 0;
		_currency = CheatMonitor._pInstance.CheatStartingStuds();
		// Mission start is stamped with Unity's Time.time. Counters such as _numWipesThisMission
		// and _minesTrippedThisMission are not reset here.
		_levelStartTime = Time.time;
		_thisMissionStar1 = false;
		_thisMissionStar2 = false;
		_thisMissionStar3 = false;
		_newRankThisMission = false;
		_rankMonitor = null;
		_achievementsThisLevel.Clear();
		ResetAllegianceDependantData();
	}
	
	/// <summary>
	/// Drops every cached save value that depends on allegiance or rank, so the next reads refetch
	/// for whichever allegiance is current. The one-time config switches are left alone.
	/// </summary>
	public static void ResetAllegianceDependantData()
	{
		_rankEnemiesToKillInit = false;
		_continueMissionInit = false;
		_hasPlayedAMissionInit = false;
		_hasUnlockedAchievementInit = false;
		_hasUnlockedBonusMissionsInit = false;
		
		_currentPlanetInit = false;
		
        // Fills the rank caches with the invalid markers that GetRankForGroup and
        // GetRankMultiplier test for; until this runs they hold zeros and are treated as loaded.
        for ( int i = 0 ; i < (int)GlobalDefines.GROUP.NUM_GROUPS ; ++i )
        {
            _rankOfGroup[i] = GlobalDefines.GameDefines._cInvalidInt;
            for ( int j = 0 ; j < (int)GlobalDefines.RANK_EFFECT.NUM_RANK_EFFECTS ; ++j )
            {
                _rankEffects[i,j] = GlobalDefines.GameDefines._cInvalidFloat;
            }
        }
	}

    /// <summary>
    /// Called from the _pKillCount setter after the new count is stored; it acts only during
    /// CORUSCANT_3.
    /// </summary>
    public static void HandleKillNotifications()
    {
        if (_pCurrentMission == GlobalDefines.MISSION.CORUSCANT_3)
        {
            // Matches exact counts, so a jump from 9 to 11 skips the 10-kill step.
            switch (_pKillCount)
            {
                case 10:
                    TutorialSystem.Instance.ChangeState(TutorialSystem.STATE.MISSION3_30LEFT);
                    break;
                case 20:
                    TutorialSystem.Instance.ChangeState(TutorialSystem.STATE.MISSION3_20LEFT);
                    break;
                case 30:
                    TutorialSystem.Instance.ChangeState(TutorialSystem.STATE.MISSION3_10LEFT);
                    break;
            }
        }
    }

    /// <summary>
    /// Returns 0 for an out-of-range group or when there is no facade, and caches nothing in those
    /// cases.
    /// </summary>
    public static int GetRankForGroup(GlobalDefines.GROUP groupType)
    {
        if (groupType >= GlobalDefines.GROUP.NUM_GROUPS)
        {
            return 0;
        }
        if (_pGameDataFacade == null)
        {
            return 0;
        }
        
        if (_rankOfGroup[(int)groupType] == GlobalDefines.GameDefines._cInvalidInt)
        {
            // Set to 0 before the lookup, so a failed lookup caches 0 and does not retry until the
            // next reset.
            _rankOfGroup[(int)groupType] = 0;
            if (_pGameDataFacade.LookUpRankNumberDataNeuron(_pRankPlayerCurrent, out _dummyNeuron1))
            {
                // Path is rank neuron for the current rank, then the group's node, then its rank
                // child.
                _dummyNeuron2 = _dummyNeuron1.tryGetChild(GlobalDefines.GameDefines.GetGroupNameFromType(groupType));
                if (_dummyNeuron2 != null)
                {
                    _dummyNeuron1 = null;
                    _dummyNeuron1 = _dummyNeuron2.tryGetChild(_cNodeName_Rank);
                    if (_dummyNeuron1 != null)
                    {
                        _rankOfGroup[(int)groupType] = (int)_dummyNeuron1.Number;
                    }
                }
            }
            _dummyNeuron1 = null;
            _dummyNeuron2 = null;
        }
        return _rankOfGroup[(int)groupType];
    }

    /// <summary>
    /// Returns 1.0, no change, for out-of-range arguments or when there is no facade, without
    /// caching.
    /// </summary>
    public static float GetRankMultiplier(GlobalDefines.RANK_EFFECT rankEffect, GlobalDefines.GROUP groupType)
    {
		float retVal = 1.0f;
        if (rankEffect >= GlobalDefines.RANK_EFFECT.NUM_RANK_EFFECTS)
        {
			return retVal;
        }
        if (groupType >= GlobalDefines.GROUP.NUM_GROUPS)
        {
			return retVal;
        }
        if (_pGameDataFacade == null)
        {
			return retVal;
        }
        
		// The exact float equality works because the marker is only ever assigned, never computed.
		if ( _rankEffects[(int)groupType,(int)rankEffect] == GlobalDefines.GameDefines._cInvalidFloat )
		{
	        // Defaults to 1.0 before the lookup, so a missing neuron, group node or effect node
	        // caches a neutral multiplier until the next reset.
	        _rankEffects[(int)groupType,(int)rankEffect] = 1.0f;
	        if (_pGameDataFacade.LookUpRankNumberDataNeuron(_pRankPlayerCurrent, out _dummyNeuron1))
	        {
	            _dummyNeuron2 = _dummyNeuron1.tryGetChild(GlobalDefines.GameDefines.GetGroupNameFromType(groupType));
	            if (_dummyNeuron2 != null)
	            {
	                _dummyNeuron1 = null;
	                _dummyNeuron1 = _dummyNeuron2.tryGetChild(GlobalDefines.GameDefines.GetRankEffrectNameFromType(rankEffect));
	                if (_dummyNeuron1 != null)
	                {
	                    _rankEffects[(int)groupType,(int)rankEffect] = _dummyNeuron1.Number;
	                }
	            }
	        }
	
	        _dummyNeuron1 = null;
	        _dummyNeuron2 = null;
		}
		
		retVal = _rankEffects[(int)groupType,(int)rankEffect];
		
        return retVal;
    }
	
	/// <summary>
	/// Each achievement name is tracked and recorded only once per level; repeat completions are
	/// ignored until ResetGameData clears the list.
	/// </summary>
	public static void OnAchiemventCompleted(string achiName)
	{
		if (!_achievementsThisLevel.Contains(achiName) )
		{
			Facades<TrackingFacade>.Instance.setMetricData( "achievement", achiName);
			Facades<TrackingFacade>.Instance.LogCustomMetric( "UnlockAchievements" );
			_achievementsThisLevel.Add(achiName);
		}
	}

    /// <summary>
    /// Picks the menu track for the player's allegiance and does nothing if it is already the
    /// current music.
    /// </summary>
    public static void restartMenuMusic()
    {
        if (ActorAllegiance._pPlayerAllegiance == GlobalDefines.ALLEGIANCE.JEDI)
        {
            if (SoundManager.Instance.CurrentMusic != "mu_menu_jedi")
            {

                // Fades across only when music is playing and no fade is in progress; otherwise
                // the new track starts immediately.
                if (SoundManager.Instance.CurrentMusicPlaying && !SoundManager.Instance.isFading())
                {
                    SoundManager.Instance.FadeMusicOutAndPlay("mu_menu_jedi");
                }
                else
                {
                    SoundManager.Instance.PlayMusic("mu_menu_jedi");
                }
            }
        }
        else
        {
            if (SoundManager.Instance.CurrentMusic != "mu_menu_sith")
            {
                if (SoundManager.Instance.CurrentMusicPlaying && !SoundManager.Instance.isFading())
                {
                    SoundManager.Instance.FadeMusicOutAndPlay("mu_menu_sith");
                }
                else
                {
                    SoundManager.Instance.PlayMusic("mu_menu_sith");
                }
            }
        }
    }
}
