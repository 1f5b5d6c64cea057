using System;
using UnityEngine;
using System.Collections.Generic;
using DeepThought;

public class GameDataFacade : Neuron
{
	
	#region Public (Inspector-Viewable) Variables
	
	#endregion

	#region Public Enums
	public enum DATA_PARAM {
		LAST_LEVEL_PLAYED_JEDI,
		LAST_LEVEL_PLAYED_SITH,
		LAST_PLANET_SELECTED_JEDI,
		LAST_PLANET_SELECTED_SITH,
		HAS_UNLOCKED_BONUS_MISSIONS_JEDI,
		HAS_UNLOCKED_BONUS_MISSIONS_SITH,
		HAS_UNLOCKED_ACHIEVEMENTS_JEDI,
		HAS_UNLOCKED_ACHIEVEMENTS_SITH,
		HAS_PLAYED_A_MISSION_JEDI,
		HAS_PLAYED_A_MISSION_SITH,
		CONTINUE_MISSION_JEDI,
		CONTINUE_MISSION_SITH,
		RANK_CURRENT_JEDI,
		RANK_CURRENT_SITH,
		RANK_ENEMY_COUNT_JEDI,
		RANK_ENEMY_COUNT_SITH,
		
		STAT_STRING,
		
		DATA_START_LEVELS, LVL_UNLOCKED = DATA_START_LEVELS,
		LVL_STARS, DATA_FINISH_LEVELS = LVL_STARS,
		
		INVALID_DATA_PARAM,
		NUM_DATA_PARAMS = INVALID_DATA_PARAM,
	}
	#endregion

	#region Private Variables
	private Neuron _dataNodeSave = null;
	private Neuron _dataNodeNonSave = null;
	private Neuron _dataNodeCharacter = null;
	private Neuron _dataNodeWeapons = null;
	private Neuron _dataNodeRanks = null;
	private Neuron _dummyNeuron = null;
	
	private SaveDataFacade _saveDataFacade = null;
	
	private static Dictionary<string, int> _dataParamIdsByName;
	
	private readonly string[] _cDataParamNodeNames = new string[] { "lastLevelPlayedJedi", "lastLevelPlayedSith", "lastPlanetSelectedJedi", "lastPlanetSelectedSith", "hasUnlockedBonusMissionsJedi", "hasUnlockedBonusMissionsSith", "hasUnlockedAchievementsJedi", "hasUnlockedAchievementsSith", "hasPlayedAMissionJedi", "hasPlayedAMissionSith", "continueMissionJedi", "continueMissionSith", "rankCurrentJedi", "rankCurrentSith", "rankEnemyCountJedi", "rankEnemyCountSith", "statString", "lvlUnlocked", "lvlStars" };
	
	private string _dummyString = GlobalDefines.GameDefines._cInvalidString;
	private Value _dummyValue = new Value(null, string.Empty);
	private List<Neuron> _dummyList = new List<Neuron>();
	
	// - Attribute node names
	private static readonly string _cNodeName_Bonus = "bonus";
	private static readonly string _cNodeName_BonusUnlocks = "bonusUnlocks";
	private static readonly string _cNodeName_Characters = "characters";
	private static readonly string _cNodeName_LevelProgression = "levelProgression";
	private static readonly string _cNodeName_NotSaved = "gameDataNotSaved";
	private static readonly string _cNodeName_Planet = "planet";
	private static readonly string _cNodeName_ProgJedi = "progJedi";
	private static readonly string _cNodeName_ProgSith = "progSith";
	private static readonly string _cNodeName_Saved = "gameDataSaved";
	private static readonly string _cNodeName_Ranks = "ranks";
	private static readonly string _cNodeName_RankRoot = "rank";
	private static readonly string _cNodeName_Weapons = "weapons";
	#endregion

    #region Constructor
    public GameDataFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters) {
        Debug.Log("Game Data Facade Initialised");
		
		Facades<GameDataFacade>.Register(this);
    }
    #endregion


    #region Event Handlers

    public override void onMessage(Neuron messageItem, Neuron resultItem)
	{
		base.onMessage(messageItem, resultItem);
		
		string pMessageName = messageItem.getName ();
		
		switch( pMessageName )
		{
		case INITIALISE_STRING:
		{
			Intialise();
		}
		break;
		
		default:
		{
		}
		break;
		}
	}
	
    private void Intialise()
	{
		Debug.Log( "Initialise GameData Facade - START" );
		_saveDataFacade = Facades<SaveDataFacade>.Instance;
		
		_dataNodeSave = tryGetChild( _cNodeName_Saved );
		if( _dataNodeSave == null )
		{
			Debug.LogError( "GameDataFacade::Initialise - cant find the saved data node in GameDataFacade.xml, no data will be saved, Node Name: " + _cNodeName_Saved );
		}
		
		_dataNodeNonSave = tryGetChild( _cNodeName_NotSaved );
		if( _dataNodeNonSave == null )
		{
			Debug.LogError( "GameDataFacade::Initialise - cant find the non saved data node in GameDataFacade.xml, no data will be loaded, Node Name: " + _cNodeName_NotSaved );
		}
		else
		{
			_dataNodeCharacter = _dataNodeNonSave.tryGetChild(_cNodeName_Characters);
			_dataNodeWeapons = _dataNodeNonSave.tryGetChild(_cNodeName_Weapons);
			_dataNodeRanks = _dataNodeNonSave.tryGetChild(_cNodeName_Ranks);
		}
		Debug.Log( "Initialise GameData Facade - FINISH" );
	}

	#endregion

	
	#region Public Functions
	public string GetDataParamNameFromId( DATA_PARAM paramId )
	{
		return _cDataParamNodeNames[ (int)paramId ];
	}
	
	public DATA_PARAM GetDataParamIdFromName( string name )
	{
		int iCnt = 0;
		foreach( string pName in _cDataParamNodeNames )
		{
			if( pName == name )
			{
				return (DATA_PARAM)iCnt;
			}
			++iCnt;
		}
	
		return DATA_PARAM.INVALID_DATA_PARAM;
	}
	
	// returns if everything was SAVEABLE, may not mean saved!
	public bool Save( string saveTarget )
	{
		Debug.Log( "SAVE requested through the GameDataFacade, key: " + saveTarget );
		if( _saveDataFacade != null )
		{
			_saveDataFacade.Save( saveTarget );
		}
		return true;
	}
	
	// WARNING: This will reset your save file to prepare it for loading from data
	public void LoadAllData()
	{
		Debug.Log( "LOAD ALL requested through the GameDataFacade" );
		if( _saveDataFacade != null )
		{
			_saveDataFacade.LoadAll();
		}
		
		if( AchievementSystem.Instance != null )
		{
			AchievementSystem.Instance.SetToDefaults();
			AchievementSystem.Instance.LoadData();
		}
		
		// XML GENERATING TOOLS HAVE DYSFUNCTIONALITY, SO A LITTLE HEART HAS TO BE THROWN INTO THE MIX TO MAKE THINGS WORK
		HackPatchworkFixToXmlDataIssue();
	}

// MULTIPLAYER
	public void LoadAllFromServerData(Neuron _serverData)
	{
		Debug.Log( "LOAD ALL FROM SERVER DATA requested through the GameDataFacade" );
		if( _saveDataFacade != null )
		{
			_saveDataFacade.LoadFromServerData(_serverData);
		}
		
		if( AchievementSystem.Instance != null )
		{
			AchievementSystem.Instance.SetToDefaults();
			AchievementSystem.Instance.LoadData();
		}
		
		// XML GENERATING TOOLS HAVE DYSFUNCTIONALITY, SO A LITTLE HEART HAS TO BE THROWN INTO THE MIX TO MAKE THINGS WORK
		HackPatchworkFixToXmlDataIssue();
	}
	
	private void HackPatchworkFixToXmlDataIssue()
	{
		if( GlobalInGameData._pGameDataFacade.ManageLevelData( false, GameDataFacade.DATA_PARAM.DATA_START_LEVELS, ref GlobalDefines.GameDefines._globalDummyValue, GlobalDefines.MISSION.GEONOSIS_1 ) == true )
		{
			if( GlobalDefines.GameDefines._globalDummyValue.getNumber() == 0.0f )
			{
				// if retro data file, fix the GEONOSIS_1 default here
				GlobalDefines.GameDefines._globalDummyValue.setNumber( 0.0f );
				GlobalInGameData._pGameDataFacade.ManageLevelData( true, GameDataFacade.DATA_PARAM.DATA_START_LEVELS, ref GlobalDefines.GameDefines._globalDummyValue, GlobalDefines.MISSION.GEONOSIS_2 );
				GlobalInGameData._pGameDataFacade.ManageLevelData( true, GameDataFacade.DATA_PARAM.LVL_STARS, ref GlobalDefines.GameDefines._globalDummyValue, GlobalDefines.MISSION.GEONOSIS_2 );
			}
		}
		if( GlobalInGameData._pGameDataFacade.ManageLevelData( false, GameDataFacade.DATA_PARAM.DATA_START_LEVELS, ref GlobalDefines.GameDefines._globalDummyValue, GlobalDefines.MISSION.GEONOSIS_3) == true )
		{
			if( GlobalDefines.GameDefines._globalDummyValue.getNumber() != 0.0f )
			{
				// if retro data file, fix the GEONOSIS_2 default here
				GlobalDefines.GameDefines._globalDummyValue.setNumber( 1.0f );
				GlobalInGameData._pGameDataFacade.ManageLevelData( true, GameDataFacade.DATA_PARAM.DATA_START_LEVELS, ref GlobalDefines.GameDefines._globalDummyValue, GlobalDefines.MISSION.GEONOSIS_2 );
			}
		}
	}

	public bool ManageGameData( bool set, DATA_PARAM param, ref Value value )
	{
		if( param >= DATA_PARAM.NUM_DATA_PARAMS )
		{
			return false;
		}
		// Hack to lets retro data files behave nicely with level data unlocks - data file hack
		if( (param >= DATA_PARAM.DATA_START_LEVELS) && (param <= DATA_PARAM.DATA_FINISH_LEVELS) )
		{
			return ManageLevelData( set, param, ref value );
		}
		
		GlobalDefines.GameDefines._globalDummyNeuron = tryGetNeuron( "++" + _cDataParamNodeNames[(int)param] );
		if( GlobalDefines.GameDefines._globalDummyNeuron == null )
		{
			return false;
		}
		// if neuron exists, but isnt loaded, bail out
		if( GlobalDefines.GameDefines._globalDummyNeuron.Value == null )
		{
			return false;
		}

		if( set == true )
		{
			GlobalDefines.GameDefines._globalDummyNeuron.Value.copyWithType( value );
		}
		else
		{
			value.copyWithType(GlobalDefines.GameDefines._globalDummyNeuron.Value);
		}
		
		return true;
	}
	
	public bool ManageLevelData( bool set, DATA_PARAM param, ref Value value, GlobalDefines.MISSION mission = GlobalDefines.MISSION.NO_MISSION, GlobalDefines.ALLEGIANCE allegiance = GlobalDefines.ALLEGIANCE.USE_DEFAULT )
	{
		if( value == null )
		{
			return false;
		}
		if( set == false )
		{
			value.setNumber(0.0f);
		}
		
		// Only use for unlock data
		if( (param < DATA_PARAM.DATA_START_LEVELS) || (param > DATA_PARAM.DATA_FINISH_LEVELS) )
		{
			return false;
		}
		
		if( _dataNodeSave == null )
		{
			return false;
		}
		if( mission == GlobalDefines.MISSION.NO_MISSION )
		{
			mission = GlobalInGameData._pCurrentMission;
		}
		if( allegiance == GlobalDefines.ALLEGIANCE.USE_DEFAULT )
		{
			allegiance = ActorAllegiance._pPlayerAllegiance;
		}
		
		GlobalDefines.GameDefines._globalDummyNeuron = _dataNodeSave.tryGetChild( _cNodeName_LevelProgression );
		if( GlobalDefines.GameDefines._globalDummyNeuron == null )
		{
			return false;
		}
		GlobalDefines.GameDefines._globalDummyNeuron = GlobalDefines.GameDefines._globalDummyNeuron.tryGetChild( mission.ToString() );
		if( GlobalDefines.GameDefines._globalDummyNeuron == null )
		{
			return false;
		}
		GlobalDefines.GameDefines._globalDummyNeuron = GlobalDefines.GameDefines._globalDummyNeuron.tryGetChild( (( allegiance == GlobalDefines.ALLEGIANCE.JEDI ) ? _cNodeName_ProgJedi : _cNodeName_ProgSith) );
		if( GlobalDefines.GameDefines._globalDummyNeuron == null )
		{
			return false;
		}
		GlobalDefines.GameDefines._globalDummyNeuron = GlobalDefines.GameDefines._globalDummyNeuron.tryGetChild( _cDataParamNodeNames[(int)param] );
		if( GlobalDefines.GameDefines._globalDummyNeuron == null )
		{
			return false;
		}
		
		if( set == true )
		{
			GlobalDefines.GameDefines._globalDummyNeuron.Value.copyWithType( value );
		}
		else
		{
			value.copyWithType(GlobalDefines.GameDefines._globalDummyNeuron.Value);
		}
		
		return true;
	}
	
	// Looks up the character type data file neuron, performing LAZY LOADING if not already populated
	// NB you will have to parse the xml yourself from the neuron, and OBSERVE HOW MANY TIMES YOU LOOK THIS UP
	public bool LookUpCharacterTypeDataNeuron( GlobalDefines.CHARACTER charType, out Neuron dataNeuron )
	{
		dataNeuron = null;
		if( _dataNodeCharacter == null )
		{
			_dataNodeCharacter = _dataNodeNonSave.tryGetChild(_cNodeName_Characters);
		}
		if( _dataNodeCharacter == null )
		{
			return false;
		}
		dataNeuron = _dataNodeCharacter.tryGetChild( GlobalDefines.GameDefines.GetCharacterNameFromType( charType ) );
		if( dataNeuron == null )
		{
			Debug.LogWarning( "GameDataFacade::LookUpCharacterTypeDataNeuron - cant find data node for character type. Type: " + charType.ToString() + ", Node Name: " + GlobalDefines.GameDefines.GetCharacterNameFromType( charType ) );
		}
		return (dataNeuron != null);
	}
	
	// Looks up the weapon type data file neuron, performing LAZY LOADING if not already populated
	// NB you will have to parse the xml yourself from the neuron, and OBSERVE HOW MANY TIMES YOU LOOK THIS UP
	public bool LookUpWeaponTypeDataNeuron( GlobalDefines.WEAPON weaponType, out Neuron dataNeuron )
	{
		dataNeuron = null;
		if( _dataNodeWeapons == null )
		{
			_dataNodeWeapons = _dataNodeNonSave.tryGetChild(_cNodeName_Weapons);
		}
		if( _dataNodeWeapons == null )
		{
			return false;
		}
		dataNeuron = _dataNodeWeapons.tryGetChild( GlobalDefines.GameDefines.GetWeaponNameFromType( weaponType ) );
		if( dataNeuron == null )
		{
			Debug.LogWarning( "GameDataFacade::LookUpWeaponTypeDataNeuron - cant find data node for weapon type. Type: " + weaponType.ToString() + ", Node Name: " + GlobalDefines.GameDefines.GetWeaponNameFromType( weaponType ) );
		}
		return (dataNeuron != null);
	}
	
	// Looks up the rank number data file neuron, performing LAZY LOADING if not already populated
	// NB you will have to parse the xml yourself from the neuron, and OBSERVE HOW MANY TIMES YOU LOOK THIS UP
	public bool LookUpRankNumberDataNeuron( int rank, out Neuron dataNeuron )
	{
		dataNeuron = null;
		if( _dataNodeRanks == null )
		{
			_dataNodeRanks = _dataNodeNonSave.tryGetChild( _cNodeName_Ranks );
		}
		if( _dataNodeRanks == null )
		{
			return false;
		}
		
		dataNeuron = _dataNodeRanks.tryGetChild( _cNodeName_RankRoot + rank.ToString() );
		if( dataNeuron == null )
		{
			Debug.LogWarning( "GameDataFacade::LookUpRankNumberDataNeuron - cant find data node for rank number. Number: " + rank.ToString() + ", Node Name: " + _cNodeName_RankRoot + rank.ToString() );
		}
		return (dataNeuron != null);
	}
	
	// looks up unlock status for the planet specified
	public bool IsPlanetUnlocked( GlobalDefines.PLANET planet, GlobalDefines.ALLEGIANCE allegiance = GlobalDefines.ALLEGIANCE.USE_DEFAULT ) {
		if( planet >= GlobalDefines.PLANET.INVALID_PLANET )
		{
			return false;
		}
		if( planet == GlobalDefines.PLANET.GEONOSIS )
		{
			return true;
		}
		if( GlobalDefines.GameDefines.IsPlanetImplemented( planet ) == false )
		{
			return false;
		}
		
		GlobalDefines.MISSION firstMission = GlobalDefines.GameDefines.GetFirstMissionOnPlanet(planet);
		if( GlobalInGameData._pGameDataFacade.ManageLevelData( false, GameDataFacade.DATA_PARAM.DATA_START_LEVELS, ref _dummyValue, firstMission, allegiance ) == true )
		{
			return (_dummyValue.getNumber() >= 1.0f);
		}
		return false;
	}
	
	// returns 0-100
	public int WorkOutPlanetCompletion( GlobalDefines.PLANET planet, GlobalDefines.ALLEGIANCE allegiance = GlobalDefines.ALLEGIANCE.USE_DEFAULT ) {
		if( _dataNodeSave == null )
		{
			return 0;
		}
		
		// get all mission data nodes
		GlobalDefines.GameDefines._globalDummyNeuron = _dataNodeSave.tryGetChild( _cNodeName_LevelProgression );
		if( GlobalDefines.GameDefines._globalDummyNeuron == null )
		{
			return 0;
		}
		_dummyList.Clear();
		GlobalDefines.GameDefines._globalDummyNeuron.getChildren( _dummyList );
		if( (_dummyList == null) || (_dummyList.Count == 0) )
		{
			return 0;
		}
		
		// ensure allegance is set
		if( allegiance == GlobalDefines.ALLEGIANCE.USE_DEFAULT )
		{
			allegiance = ActorAllegiance._pPlayerAllegiance;
		}
		
		// iterate through them finding planet and data matches
		float numberOfActualLvlStars = 0.0f;
		float totalNoLevelsOnPlanet = 0.0f;
		foreach( Neuron pNode in _dummyList )
		{
			GlobalDefines.GameDefines._globalDummyNeuron = pNode.tryGetChild( _cNodeName_Planet );
			if( GlobalDefines.GameDefines._globalDummyNeuron == null )
			{
				continue;
			}
			if( GlobalDefines.GameDefines._globalDummyNeuron.Value == null )
			{
				continue;
			}
			if( GlobalDefines.GameDefines._globalDummyNeuron.Value.String != planet.ToString() )
			{
				continue;
			}
			
			GlobalDefines.GameDefines._globalDummyNeuron = pNode.tryGetChild( (( allegiance == GlobalDefines.ALLEGIANCE.JEDI ) ? _cNodeName_ProgJedi : _cNodeName_ProgSith) );
			if( GlobalDefines.GameDefines._globalDummyNeuron == null )
			{
				continue;
			}
			GlobalDefines.GameDefines._globalDummyNeuron = GlobalDefines.GameDefines._globalDummyNeuron.tryGetChild( _cDataParamNodeNames[(int)DATA_PARAM.LVL_STARS] );
			if( GlobalDefines.GameDefines._globalDummyNeuron == null )
			{
				continue;
			}
			if( GlobalDefines.GameDefines._globalDummyNeuron.Value == null )
			{
				continue;
			}
			
			// ok, so theres a valid mission for this planet and allegiance combo, get and record the number of stars!
			numberOfActualLvlStars += GlobalDefines.GameDefines._globalDummyNeuron.Number;
			totalNoLevelsOnPlanet += 3.0f;
		}
		
		// work out completion percentage ratio for the available number of levels
		if( (numberOfActualLvlStars == 0.0f) || (totalNoLevelsOnPlanet == 0.0f) )
		{
			return 0;
		}
		return (int)((numberOfActualLvlStars / totalNoLevelsOnPlanet) * 100.0f);
	}
	
	// returns 0-100
	// optional child node parameter for when youve loaded your own data
	public float WorkOutGameCompletion( Neuron _savedDataRoot = null ) {
		if( (_savedDataRoot == null) && (_dataNodeSave == null) )
		{
			return 0.0f;
		}
		
		if( _savedDataRoot == null )
		{
			_savedDataRoot = _dataNodeSave;
		}
		
		// get all mission data nodes
		GlobalDefines.GameDefines._globalDummyNeuron = _savedDataRoot.tryGetChild( _cNodeName_LevelProgression );
		if( GlobalDefines.GameDefines._globalDummyNeuron == null )
		{
			return 0.0f;
		}
		_dummyList.Clear();
		GlobalDefines.GameDefines._globalDummyNeuron.getChildren( _dummyList );
		if( (_dummyList == null) || (_dummyList.Count == 0) )
		{
			return 0.0f;
		}
		
		// iterate through them finding planet and data matches
		float numberOfActualLvlStars = 0.0f;
		float totalNoLevelsInGame = 0.0f;
		foreach( Neuron pNode in _dummyList )
		{
			GlobalDefines.GameDefines._globalDummyNeuron = pNode.tryGetChild( _cNodeName_Planet );
			if( GlobalDefines.GameDefines._globalDummyNeuron == null )
			{
				continue;
			}
			if( GlobalDefines.GameDefines._globalDummyNeuron.Value == null )
			{
				continue;
			}
			
			// look for jedi and sith data for this mission (they should both have equal amounts at MAX PROGRESS)
			for( int iCnt = 0; iCnt < 2; ++iCnt )
			{
				GlobalDefines.GameDefines._globalDummyNeuron = pNode.tryGetChild( (( iCnt == 0 ) ? _cNodeName_ProgJedi : _cNodeName_ProgSith) );
				if( GlobalDefines.GameDefines._globalDummyNeuron == null )
				{
					continue;
				}
				GlobalDefines.GameDefines._globalDummyNeuron = GlobalDefines.GameDefines._globalDummyNeuron.tryGetChild( _cDataParamNodeNames[(int)DATA_PARAM.LVL_STARS] );
				if( GlobalDefines.GameDefines._globalDummyNeuron == null )
				{
					continue;
				}
				if( GlobalDefines.GameDefines._globalDummyNeuron.Value == null )
				{
					continue;
				}
				
				// ok, so theres a valid mission for this planet and allegiance combo, get and record the number of stars!
				numberOfActualLvlStars += GlobalDefines.GameDefines._globalDummyNeuron.Number;
				totalNoLevelsInGame += 3.0f;
			}
		}
		
		// work out completion percentage ratio for the available number of levels
		if( (numberOfActualLvlStars == 0.0f) || (totalNoLevelsInGame == 0.0f) )
		{
			return 0.0f;
		}
		
		return ((numberOfActualLvlStars / totalNoLevelsInGame) * 100.0f);
	}
	
	public void UnlockBonusLevelsForCurrentMission()
	{ 
		// ensure save data is loaded ok
		if( _dataNodeSave == null )
		{
			return;
		}
		
		// get node for current mission
		_dummyNeuron = _dataNodeSave.tryGetChild( _cNodeName_LevelProgression );
		if( _dummyNeuron == null )
		{
			return;
		}
		_dummyNeuron = _dummyNeuron.tryGetChild( GlobalInGameData._pCurrentMission.ToString() );
		if( _dummyNeuron == null )
		{
			return;
		}
		
		// get node for this mission's bonus unlocks
		_dummyNeuron = _dummyNeuron.tryGetChild( _cNodeName_BonusUnlocks );
		if( _dummyNeuron == null )
		{
			return;
		}
		
		// get all bonus level unlock nodes
		_dummyList.Clear();
		_dummyNeuron.getChildren( _dummyList );
		if( (_dummyList == null) || (_dummyList.Count == 0) )
		{
			return;
		}
		
		// for each one, ensure it is unlocked
		GlobalDefines.GameDefines._globalDummyValue.setNumber(1);
		foreach( Neuron pNode in _dummyList )
		{
			if( pNode == null )
			{
				continue;
			}
			// check its a bonus entry
			// GOTCHA - due to the limits of xml tools we need to add a prefix to the enum string for the bonus entry
			// Couldnt work around this without being able to generate xml files with root strings starting with numbers :(
			if( pNode.getName().Contains( _cNodeName_Bonus ) == false )
			{
				continue;
			}
			
			ManageLevelData( true, DATA_PARAM.DATA_START_LEVELS, ref GlobalDefines.GameDefines._globalDummyValue, GlobalDefines.GameDefines.GetMissionTypeFromMissionEnumName(pNode.Text) );
		}
		
		GlobalInGameData._pHasUnlockedBonusMissions = true;
	}
	
	#endregion
}
