/*
 * Holds the game's fixed data and the conversions built on it: Unity layer numbers, sentinel
 * values, save and achievement key strings, and lookup arrays whose positions match enum values.
 * The *FromType methods cast an enum to int and index the matching array. The *FromName methods
 * scan an array linearly and cast the position of the first match back to the enum, so each
 * array's order must stay in step with its enum. Switch-based methods relate characters, missions
 * and planets to groups, classes and each other. IsPlanetNew reads level data through
 * GlobalInGameData into the shared static _globalDummyValue.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using DataHandling;
using DeepThought;
 
//hard coded enums and object names
namespace GlobalDefines
{
    /// <summary>
    /// The class is static, so it cannot be instantiated and members are reached as GameDefines.X.
    /// The static readonly arrays and dummy objects are built by the type initializer on first
    /// access to a non-const member. A throw from any initializer, such as the Value or Neuron
    /// constructors, surfaces as a TypeInitializationException.
    /// </summary>
    public static class GameDefines
    {
        //dissalow instantiation
        //no constructor        

        //Integer Definitions
        public const int _cInvalidInt = 9898989;
        /// <summary>
        /// At -1 this id can never equal a valid array index, so code that feeds ids into the
        /// lookup arrays must test for it first; indexing with -1 throws IndexOutOfRangeException.
        /// </summary>
        public const     int _cInvalidId = -1;
        /// <summary>
        /// These are Unity layer numbers, usable directly as GameObject.layer values in the range 0
        /// to 31 and turned into a physics mask with 1 &lt;&lt; layer. IsActorLayer and
        /// GetLayerForAllegiance below depend on these exact numbers. Layer 0 is Unity's built-in
        /// default layer.
        /// </summary>
        public const int _cLayerDefault = 0;
        public const int _cLayerGui = 8;
        public const int _cLayerEnvironment = 9;
        /// <summary>
        /// Actor, Sith and Jedi are the three layers GetLayerForAllegiance hands out: JEDI gives
        /// 13, SITH gives 12 and any other allegiance gives 10.
        /// </summary>
        public const int _cLayerActor = 10;
        public const int _cLayerNavMesh = 11;
        public const int _cLayerSith = 12;
        public const int _cLayerJedi  = 13;
        public const int _cLayerBuildPoint = 14;
        public const int _cLayerCollateral = 15;
        public const int _cLayerTriggers = 16;
        public const int _cLayerPathBlocker = 17;
        public const int _cLayerWalls = 18;
		/// <summary>
		/// IsActorLayer counts this click-box layer as an actor layer, along with actor, Sith, Jedi
		/// and collateral; navmesh, build point, walls and the rest are not counted.
		/// </summary>
		public const int _cLayerUnitClickBox = 19;
        public const int _cSquadMaxTargetersPlayer = 15;
        public const int _cSquadMaxTargetersAi = 4;
        /// <summary>
        /// Equals the nine entries in _cRankTextIdNames, so the two should change together.
        /// </summary>
        public const int _cRankMax = 9;
        public const int _cPlayerSquadMembersMax = 5;
        public const int _cStarsPerLevel = 3;
        /// <summary>
        /// This is the float counterpart of _cInvalidInt. Compare against the constant itself
        /// rather than a retyped literal, because float equality only holds for the identical
        /// value.
        /// </summary>
        public const float _cInvalidFloat = 98989898.0f;
        //multipliers
        public const float _cLaserLifeTime = 3.0f;
        public const float _cAutoFireFireRateMultiplier = 0.1f;
        public const float _cPlayerBonusHealthMultiplier = 3.0f;

        public const int _cLastMissionIndex = 14;
        public const int _cLastMissionSubIndex = 4;

        //string defines
        public static readonly string _cEmptyString = string.Empty;
        /// <summary>
        /// GetLetterIdentifierForMission returns this placeholder for non-bonus missions, and
        /// _cMovieNames stores it where no movie exists. Test such results against this field, not
        /// against null or an empty string.
        /// </summary>
        public static readonly string _cInvalidString = "INVALID";
        public static readonly string _cDataNodeName_Prefab = "prefab";
        public static readonly string _cDataNodeName_WeaponList = "weaponList";
        public static readonly string _cLocalisationOverride_Achievements = "ACHIEVEMENTS";
        public static readonly string _cLocalisationOverride_CallToAction = "CALLTOACTION";
        public static readonly string _cLocalisationOverride_MiniLevelResult = "MINILEVELRESULT";
        public static readonly string _cLocalisationOverride_MiniMissionSelect = "MINIMISSIONSELECT";
        public static readonly string _cLocalisationOverride_PlanetSelect = "PLANETSELECT";
        public static readonly string _cLocalisationOverride_PlayerRank = "PLAYERRANK";
        public static readonly string _cMetaDataStringName = "NAME";
        public static readonly string _cMetaDataStringDesc = "DESC";
        public static readonly string _cMetaDataStringIcon = "ICON";
        public static readonly string _cNamePlayer = "playerCharacter";
        public static readonly string _cNameRankMonitor = "RankMonitor";
        public static readonly string _cNameScriptCoreController = "ScriptCoreController";
        public static readonly string _cPfxName_MiniFigHit = "minifigHitFX";
        public static readonly string _cPfxName_VehicleFigHit = "vehicleHitFX";
        public static readonly string _cSaveTarget_LevelProg = "levelProgression";
        public static readonly string _cSaveTarget_MenuData = "menuData";
        public static readonly string _cSaveTarget_Rank = "rankProgression";
        public static readonly string _cSaveTarget_Statistics = "statistics";
        /// <summary>
        /// The objective keys use upper-case PLANETn_ text, while the achievement ids further down
        /// are camelCase. Comparing with == is ordinal and case-sensitive, so the exact value
        /// counts, not the field name. These const strings are copied into each use at compile
        /// time, whereas the static readonly strings above are read at runtime.
        /// </summary>
        public const string _cObjectiveTutorialBestTime = "PLANET1_TUTORIAL_STAR_TIME";

        public const string _cObjectiveP1Mission2BestTime = "PLANET1_MISSION2_STAR_TIME";
        public const string _cObjectiveP2Mission1BestTime = "PLANET2_MISSION1_STAR_TIME";
        public const string _cObjectiveP1Mission3StarThreshold = "PLANET1_MISSION3_STAR_STUD_NUM";
        public const string _cObjectiveP2Mission4StudThreshold = "PLANET2_MISSION4_STUD_THRESH";
        public const string _cObjectiveP3Mission1BestTime = "PLANET3_MISSION1_STAR_TIME";
        public const string _cObjectiveP3Mission3BestTime = "PLANET3_MISSION3_STAR_TIME";
        public const string _cObjectiveP3Mission2BestTime = "PLANET3_MISSION2_STAR_TIME";
        public const string _cObjectiveP4Mission1KillThreshold = "PLANET4_MISSION1_STAR_KILL_NUM";
        public const string _cObjectiveP4Mission2StudThreshold = "PLANET4_MISSION2_STAR_STUD_NUM";
        public const string _cObjectiveP4Mission3StudThreshold = "PLANET4_MISSION3_STAR_STUD_NUM";             
        public const string _cObjectiveP4Mission3BestTime = "PLANET4_MISSION3_STAR_TIME";
        public const string _cObjectiveP4Mission4BestTime = "PLANET4_MISSION4_STAR_TIME";


        public const string _cAchiP1StudThreshold = "PLANET1_STUD_NUM";


        public const string _cAchiP4Mission2KillThreshold = "PLANET4_MISSION2_KILL_NUM"; 
        public const string _cAchiP4NoWipe = "planet4FinalNoWipe";
        public const string _cAciP4Jek14NoDamage = "planet4Jek14NoDamage";
        public const string _cAchiP4ShipDestroy = "planet4ShipDestroy";
        public const string _cAchiP4AsteroidFieldDamage = "planet4AsteroidFieldDamage";
        public const string _cAchiP4Studs = "planet4Studs";
        public const string _cAchiP4DamageJek14 = "planet4DamageJek14";
        public const string _cAchiP3KillThreshold = "PLANET3_MISSION2_KILL_NUM";
        public const string _cAchiP3KillCount= "planet3Tunnel";
        public const string _cAchiP2Mission1BestTime = "PLANET2_MISSION1_ACHI_TIME";
        public const string _cAchiP2RescueBestTime = "PLANET2_RESCUE_TIME";
        public const string _cAchiP2DoorBestTime = "PLANET2_DOOR_TIME";
        public const string _cAchiP2StudThreshold = "PLANET2_STUD_NUM";
        public const string _cAchiP3StudThreshold = "PLANET3_STUD_NUM";
        public const string _cAchiP4StudThreshold = "PLANET4_STUD_NUM";
        /// <summary>
        /// Every camelCase achievement id in this block begins with this text, for example
        /// planet4Studs and planet3Tunnel.
        /// </summary>
        public const string _cAchiCatagoryBase = "planet";
        public const string _cAchiP1Studs = "planet1Studs";
        public const string _cAchiP2Studs = "planet2Studs";
        public const string _cAchiP2Shortcut = "planet2Shortcut";
        public const string _cAchiP2SpeedRescue = "planet2SpeedRescue";
        public const string _cAchiP3ArenaSurvivor = "planet3ArenaSurvivor";
        public const string _cAchiP3ArenaNoHeal = "planet3ArenaHeal";
        public const string _cAchiP3Studs = "planet3Studs";




        /// <summary>
        /// These fields are deliberately not readonly, so any code may overwrite them. Vector3 is a
        /// struct: reading the field gives a copy, but assigning to GameDefines._globalDummyVec3 or
        /// its x, y or z changes the one shared value.
        /// </summary>
        public static Vector3 _globalDummyVec3 = Vector3.zero;
        /// <summary>
        /// IsPlanetNew passes this shared Value by ref into ManageLevelData and reads it straight
        /// back. Its contents afterwards are whatever the last writer left, so read it only
        /// immediately after the call that filled it.
        /// </summary>
        public static Value _globalDummyValue = new Value(null, string.Empty);
        public static Neuron _globalDummyNeuron = new Neuron(null, new CreationParameters());

        /// <summary>
        /// Each of these fields is static readonly and of struct type, so it cannot be reassigned,
        /// and a member assignment such as .x = 1 on it does not compile. The offsets therefore
        /// stay fixed, and callers receive a copy they can change freely.
        /// </summary>
        public static readonly Vector3 _cBuildPointOffset_Camera = new Vector3(4.0f, 0f, -5.3f);
        public static readonly Vector3 _cBuildPointOffset_SpawnPoint = new Vector3(-0.5f, 0f, -5.0f);

        #region StatRuleLookUp
        /// <summary>
        /// Maps text names to STAT_RULE values; note that KeepHigher and KeepLower map to
        /// KEEP_HIGHEST and KEEP_LOWEST. The default comparer is case-sensitive, so "keepHigher" is
        /// not found. On a missing key the indexer throws KeyNotFoundException while TryGetValue
        /// returns false. Only the reference is readonly, so entries can still be added or removed
        /// at runtime.
        /// </summary>
        public static readonly Dictionary<string, STAT_RULE> _cStatRuleLookUp = new Dictionary<string, STAT_RULE>()
        {
            {"Override",    STAT_RULE.OVERRIDE                  },
            {"Increment",   STAT_RULE.INCREMENT                 },
            {"KeepHigher",  STAT_RULE.KEEP_HIGHEST               },
            {"KeepLower",   STAT_RULE.KEEP_LOWEST                },
            {"Multiply",    STAT_RULE.MULTIPLY                  },
            {"Dirty",       STAT_RULE.DIRTY                     }            
        };
        #endregion

        #region ClassNames
        /// <summary>
        /// A name's position in this array is its CLASS value. GetClassNameFromType reads
        /// _cClassNames[(int)classType], and GetClassTypeFromName returns the index of the first
        /// match. Inserting or reordering an entry therefore shifts every name-to-class mapping
        /// after it.
        /// </summary>
        public static readonly string[] _cClassNames =
        {
            "troop",
            "vehicle",
            "ship",
            "collateral",
            "dummyTarget",
            "childCharacter"
        };
        #endregion

        #region CharacterData
        /// <summary>
        /// Each row's position is its CHARACTER value. GetCharacterNameFromType, the drop, purchase
        /// and sell getters, and GetCharacterTypeFromName all index or scan this array. Rows must
        /// therefore stay in the enum's order, and a new character goes at the position its enum
        /// member takes.
        /// </summary>
        public static readonly CharacterData[] _cCharacterData =
        {
            new CharacterData("501stClone", 5, 5, 1, 10, "501st_Clone", 1.0f , UNIT_POWER_RATING.RATING_TWO),
            new CharacterData("akbar", 10, 10, 5, 1, "Akbar", 1.0f, UNIT_POWER_RATING.RATING_THREE),
            new CharacterData("anakin", 10, 10, 5, 1, "Anakin", 1.0f, UNIT_POWER_RATING.RATING_THREE),
            new CharacterData("anakinCw", 500, 500, 5, 1, "Anakin_CW", 1.0f, UNIT_POWER_RATING.RATING_THREE),
            new CharacterData("artoo",2 ,2 , 1 ,2, "Artoo", 1.0f, UNIT_POWER_RATING.ENGINEER),
            new CharacterData("battleDroidHeavy", 5, 5, 1, 10, "Battle_Droid_Heavy", 1.0f , UNIT_POWER_RATING.RATING_TWO),
            new CharacterData("battleDroidLight", 3, 3, 1, 10, "Battle_Droid_Light", 1.0f , UNIT_POWER_RATING.RATING_ONE),
			new CharacterData("cadBane", 500, 500, 5, 1, "Cad_Bane", 1.0f, UNIT_POWER_RATING.RATING_THREE),
			new CharacterData("commandoDroidHeavy", 2,2,1,2, "Commando_Droid_Heavy", 1.0f, UNIT_POWER_RATING.ENGINEER),
			new CharacterData("commandoDroidLight", 2,2,1,2, "Commando_Droid_Light", 1.0f, UNIT_POWER_RATING.ENGINEER),
			new CharacterData("dooku", 10, 10, 5, 1, "Count_Dooku", 1.0f, UNIT_POWER_RATING.RATING_THREE),
			new CharacterData("gamGuard", 10, 10, 1, 10, "Gam_Guard", 1.0f, UNIT_POWER_RATING.RATING_ONE),
			new CharacterData("jangoFett", 500, 500, 5, 1, "Jango_Fett", 1.0f, UNIT_POWER_RATING.RATING_THREE),
			new CharacterData("obiWan", 500, 500, 5, 1, "Obi_Wan_Kenobi", 1.0f, UNIT_POWER_RATING.RATING_THREE),
			new CharacterData("poggle", 10, 10, 5, 1, "Poggle", 1.0f, UNIT_POWER_RATING.ENGINEER),
            new CharacterData("rex", 10, 10, 5, 1, "Rex", 1.0f, UNIT_POWER_RATING.RATING_THREE),
			new CharacterData("threepio",10, 10, 5, 1, "Threepio", 1.0f, UNIT_POWER_RATING.ENGINEER),
			new CharacterData("tiePilot", 10, 10, 5, 5, "Tie_Pilot", 1.0f, UNIT_POWER_RATING.RATING_ONE),
			new CharacterData("umbaranSoldier", 5 , 5, 1, 10, "Umbaran_Soldier", 1.0f, UNIT_POWER_RATING.RATING_TWO),
			new CharacterData("yoda", 500, 500, 5, 1 , "Yoda", 1.0f, UNIT_POWER_RATING.RATING_THREE),
			new CharacterData("z95Pilot",10, 10, 5, 5, "Z95_Pilot", 1.0f, UNIT_POWER_RATING.RATING_ONE),
            new CharacterData("droideka", 6, 6, 1, 10, "Droideka", 0.9f, UNIT_POWER_RATING.RATING_THREE),
			new CharacterData("at_st", 10, 10, 5, 10, "AT_ST", 0.6f , UNIT_POWER_RATING.RATING_TWO),
			new CharacterData("rancor", 10, 10, 5 ,1, "Rancor", 1.0f , UNIT_POWER_RATING.RATING_THREE),
			new CharacterData("maceWindu", 500, 500, 5 , 1 ,"Mace_Windu", 1.0f, UNIT_POWER_RATING.RATING_THREE),
			new CharacterData("cloneTrooper", 3 , 3, 1, 10, "Clone_Trooper", 1.0f, UNIT_POWER_RATING.RATING_ONE),
			new CharacterData("grevious", 10, 10, 5, 1, "General_Grevious", 1.0f, UNIT_POWER_RATING.RATING_THREE),
			new CharacterData("umbranHeavyCannon", 10, 10, 5, 10, "UHC", 0.4f , UNIT_POWER_RATING.RATING_TWO),
			new CharacterData("barcSpeedor", 7, 7, 4, 10, "BARC_Speeder", 0.6f , UNIT_POWER_RATING.RATING_ONE),
			new CharacterData("commandoDroidSpeedor", 7, 7, 4, 10, "DroidSpeeder", 0.6f , UNIT_POWER_RATING.RATING_ONE),
			new CharacterData("z95Headhunter", 45, 45, 8, 10, "Z95Headhunter", 0.4f , UNIT_POWER_RATING.RATING_TWO),
			new CharacterData("aWing", 20, 20, 5, 10, "AWing", 0.4f , UNIT_POWER_RATING.RATING_ONE),
			new CharacterData("xWing", 40, 40, 8, 10,"XWing", 0.4f , UNIT_POWER_RATING.RATING_TWO),
			new CharacterData("tieFighter", 40, 40, 8, 10, "TieFighter", 0.4f , UNIT_POWER_RATING.RATING_TWO),
			new CharacterData("gauntlet", 20, 20, 5, 10, "Gauntlet", 0.4f , UNIT_POWER_RATING.RATING_ONE),
			new CharacterData("collateral01", 0, 0, 3, 25, "Collateral_01", 1.0f, UNIT_POWER_RATING.INVALID_RATING),
			new CharacterData("at_te", 25, 25, 5, 10, "AT_TE", 0.3f, UNIT_POWER_RATING.RATING_THREE),
			new CharacterData("cloneTrooperOfficer", 7, 7, 3, 10, "Clone_Trooper_Officer", 1.0f, UNIT_POWER_RATING.RATING_TWO),
			new CharacterData("corpAllianceDroid", 25, 25, 5, 10, "Corporate_Alliance_Droid", 1.0f, UNIT_POWER_RATING.RATING_THREE),
			new CharacterData("hsd", 7, 7, 4, 10, "HSD", 1.0f, UNIT_POWER_RATING.RATING_TWO),
			new CharacterData("jabba", 10, 10, 5, 1, "Jabba", 1.0f, UNIT_POWER_RATING.RATING_THREE),
			new CharacterData("jek14", 500, 500, 1, 1, "JEK_14", 1.0f, UNIT_POWER_RATING.RATING_THREE),
			new CharacterData("r5k6",2 ,2 , 1 ,1, "R5K6", 1.0f, UNIT_POWER_RATING.ENGINEER), 
            new CharacterData("superBattleDroid", 7, 7, 1, 10, "Super_Battle_Droid", 1.0f, UNIT_POWER_RATING.RATING_THREE),
			new CharacterData("watto", 10, 10, 5, 1, "Watto", 1.0f, UNIT_POWER_RATING.RATING_THREE),
			new CharacterData("jabbaDoor", 0, 0, 8, 1, "JabbaDoor", 1.0f, UNIT_POWER_RATING.INVALID_RATING),
			new CharacterData("obiWanCW", 0, 0, 5, 1 , "obiWanCW", 1.0f, UNIT_POWER_RATING.RATING_THREE),
			new CharacterData("battleDroidLight02", 3, 3, 1, 10, "battleDroidLight02", 1.0f, UNIT_POWER_RATING.RATING_ONE),
			new CharacterData("hh87Starhopper", 0, 0, 0 , 10, "Starhopper", 1.0f, UNIT_POWER_RATING.RATING_TWO),
			new CharacterData("jek14Astromech",2 ,2 , 1 ,10, "jek14Astromech", 1.0f, UNIT_POWER_RATING.ENGINEER),
			new CharacterData("jek14Starfighter", 45, 45, 8, 10, "jek14Starfighter", 1.0f, UNIT_POWER_RATING.RATING_THREE),
			new CharacterData("mandalorianSpeeder", 7, 7, 4, 10, "Mandalorian_Speeder", 1.0f, UNIT_POWER_RATING.RATING_ONE),
			new CharacterData("dummyXWing", 0, 0, 5, 1, "Dummy_XWing", 1.0f, UNIT_POWER_RATING.INVALID_RATING),
			new CharacterData("dummyTieFighter", 0, 0, 5, 1, "Dummy_TieFighter", 1.0f, UNIT_POWER_RATING.INVALID_RATING),
			new CharacterData("collateral02", 0, 0, 3, 25, "Collateral_02", 1.0f, UNIT_POWER_RATING.INVALID_RATING),
			new CharacterData("collateral03", 0, 0, 3, 25, "Collateral_03", 1.0f, UNIT_POWER_RATING.INVALID_RATING),
			new CharacterData("collateral04", 0, 0, 3, 25, "Collateral_04", 1.0f, UNIT_POWER_RATING.INVALID_RATING),
			new CharacterData("wallCannon", 0, 0, 0, 5, "EmptyCharacter", 1.0f, UNIT_POWER_RATING.RATING_TWO),
			new CharacterData("republicGunship", 0, 0, 0, 10, "Republic_Gunship", 1.0f, UNIT_POWER_RATING.RATING_TWO),
			new CharacterData("childCharacter", 0, 0, 0, 0, "EmptyCharacter", 1.0f, UNIT_POWER_RATING.INVALID_RATING),
         };
        #endregion CharacterData

        #region WeaponNames
        /// <summary>
        /// Listed in WEAPON order. GetWeaponNameFromType indexes this array by the enum value, and
        /// GetWeaponTypeFromName returns the position of the first equal string, or INVALID_WEAPON
        /// when none matches.
        /// </summary>
        public static readonly string[]_cWeaponNames =
        {
            "blasterHeavy01blue",
            "blasterHeavy01green",
            "blasterHeavy01red",
            "blasterLight01blue",
            "blasterLight01green",
            "blasterLight01red",
            "blasterAtSt",
            "blasterAtTe",
            "blasterBarcSpeedorGreen",
            "blasterBarcSpeedorBlue",
            "blasterDroidSpeedor",
            "blasterZ95Headhunter",
            "blasterAWing",
            "blasterXWing",
            "blasterTieFighter",
            "blasterGauntlet",
            "blasterDroidekaBlue",
            "blasterDroidekaRed",
            "blasterUmbranHeavyCannon",
            "blasterCorpAllDroid",
            "blasterHSD",
            "obiWanBlasterLight01green",
            "blaster501CloneTrooper",
            "blasterUmbaraanSoldier",
            "yodaBlasterLight01green",
            "maceBlasterLight01blue",
            "blasterCloneTrooper",
            "blasterWallCannon",
            "blasterAtTeChild",
            "blasterCadBane",
            "blasterJangoFett",
            "blasterjek14",
            "blasterDooku",
            "blasterStarhopper",
            "blasterJek14Starfighter",
            "blasterRepublicGunship",
            "forceWave",
            "forceWaveSith",
            "lightning01",
            "lightsabre01",
            "lightsabre02",
            "lightsabre03",
            "lightsabre04",
            "lightsabre05",
            "obiWanLightsabre01",
            "greviousLightsabre01",
            "greviousLightsabre03",
            "staff01",
            "staff02", 
            "rancorArm",
            "axe",
        };
        #endregion

        #region AmmoNames
        /// <summary>
        /// Listed in AMMO order, with the same rules as the weapon list. The name lookup returns
        /// INVALID_AMMO for text it does not find, and the type lookup throws for an enum value
        /// past the last entry.
        /// </summary>
        public static readonly string[]_cAmmoNames =
        {
            "blueLaser",
            "greenLaser",
            "redLaser",
            "blueLaserLarge",
            "greenLaserLarge",
            "redLaserLarge",
            "blueLaserMassive",
            "greenLaserMassive",
            "redLaserMassive",
            "jekLightning",
            "blueLaserStonking",
            "redLaserStonking",
            "greenLaserStonking",
            "waveBlast",
       };
        #endregion AmmoNames

        #region PlanetNames
        /// <summary>
        /// The names are upper case, so GetPlanetTypeFromName("Tatooine") finds nothing and returns
        /// INVALID_PLANET, while "TATOOINE", at position 1, returns (PLANET)1.
        /// </summary>
        public static readonly string[]_cPlanetNames =
        {
            "CORUSCANT",
            "TATOOINE",
            "GEONOSIS",
            "CORUSCANT2",
        };
        #endregion PlanetNames

        #region GroupNames
        /// <summary>
        /// Each name sits at its GROUP value. GetGroupTypeFromName accepts only these strings, so
        /// text such as GROUND_VEHICLE or AIR_SHIP finds nothing and yields INVALID_GROUP.
        /// </summary>
        public static readonly string[] _cGroupNames =
        {
            "troop",
            "vehicle",
            "ship",
            "static",
        };
        #endregion

        #region RankEffectName
        /// <summary>
        /// Listed in RANK_EFFECT order. GetRankEffrectNameFromType reads from this array and
        /// GetRankEffectTypeFromName scans it.
        /// </summary>
        public static readonly string[] _cRankEffectNames =
        {
            "health",
            "damage",
            "speed",
            "rate",
            "cone",
        };
        #endregion RankEffectName

        #region RankTextIdNames
        /// <summary>
        /// Holds nine text ids, one for each rank up to _cRankMax.
        /// </summary>
        public static readonly string[] _cRankTextIdNames =
        {
            "ONE",
            "TWO",
            "THREE",
            "FOUR",
            "FIVE",
            "SIX",
            "SEVEN",
            "EIGHT",
            "NINE"
        };
        #endregion

        #region MissionLevelNames
        /// <summary>
        /// Level names are listed in MISSION order. GetMissionNameFromType indexes this array and
        /// GetMissionTypeFromLevelName scans it, so names containing spaces and apostrophes, such
        /// as "Level 10 - Jabba's Palace Rancor Pit", must match character for character. The
        /// twenty entries match the first dimension of _cMovieNames.
        /// </summary>
        public static readonly string[]_cMissionLevelNames =
        {
            "LEGSWYC_Coruscant_Exterior_L01",
            "LEGSWYC_Coruscant_Exterior_L02",
            "LEGSWYC_Coruscant_Exterior_L03",
            "Level 1-5 Jedi Vaults",
            "Level 6 - Tatooine Desert 1",
            "Level 7 - Tatooine Desert to Wattos Junk Shop",
            "Level 9 - Tatooine Desert to Jabba's Palace",
            "Level 10 - Jabba's Palace Rancor Pit",
            "Geonosis_External_level01",
            "Geonosis_Passages",
            "Geonosis_Arena",
            "Level_12_Space_Battle_01",
            "Level_13_Capital_Ship_Battle",
            "Level_14_Space_Escort_Battle",
            "LEGSWYC_Coruscant_Exterior_FinalBattle",
            "Coruscant_Space_Mini_Battle",
            "LEGSWYC_Coruscant_Interior_Bonus",
            "Kamino_Space_Battle_Mini_Level_C",
            "Geonosis_Arena_Bonus",
            "Rancor_Bonus_Mission"
        };
        #endregion MissionLevelNames

        #region MovieNames
        /// <summary>
        /// The table is 20 by 2 by 4, and its first dimension lines up with the twenty
        /// _cMissionLevelNames entries. In the second dimension, block 0 holds names containing
        /// Intro and block 1 holds names containing Outro. In the third dimension, slots 0 and 3
        /// hold _cInvalidString in every block. Slots 1 and 2 carry the names, with _Jedi variants
        /// in slot 1 and _Sith variants in slot 2 where they differ. A rectangular array needs
        /// every block the same shape, so a new mission needs a full 2 by 4 block.
        /// </summary>
        public static readonly string[,,] _cMovieNames =
        {   //Coruscant
            { { _cInvalidString,   "Level_01_Intro_Jedi", "Level_01_Intro_Sith"     , _cInvalidString }
            , { _cInvalidString,   "Level_01_Outro"     , "Level_01_Outro"          , _cInvalidString }
            }
            //Tatooine
            , { { _cInvalidString,  "Level_02_Intro"    , "Level_02_Intro"          , _cInvalidString }
            , { _cInvalidString,    "Level_02_Outro_Jedi", _cInvalidString          , _cInvalidString }
            }
            , { { _cInvalidString,  "Level_03_Intro"    , "Level_03_Intro"          , _cInvalidString }
            , { _cInvalidString,    _cInvalidString     , _cInvalidString           , _cInvalidString }
            }
            , { { _cInvalidString,  "Level_04_Intro_Jedi", "Level_04_Intro_Sith"     , _cInvalidString }
            , { _cInvalidString,    "Level_04_Outro"    , "Level_04_Outro"          , _cInvalidString }
            }
            , { { _cInvalidString,  "Level_05_Intro_Jedi","Level_05_Intro_Sith"      , _cInvalidString }
            , { _cInvalidString,    _cInvalidString     , _cInvalidString           , _cInvalidString }
            }
            //Geonosis
            , { { _cInvalidString,  "Level_06_Intro"    , "Level_06_Intro"          , _cInvalidString }
            , { _cInvalidString,    _cInvalidString     , _cInvalidString           , _cInvalidString }
            }
            , { { _cInvalidString,  "Level_07_Intro"    , "Level_07_Intro"          , _cInvalidString }
            , { _cInvalidString,    _cInvalidString     , _cInvalidString           , _cInvalidString }
            }
            , { { _cInvalidString,  "Level_08_Intro"    , "Level_08_Intro"          , _cInvalidString }
            , { _cInvalidString,    "Level_08_Outro_Jedi","Level_08_Outro_Sith"      , _cInvalidString }
            }
            //Coruscant2
            , { { _cInvalidString,  "Level_09_Intro"    , "Level_09_Intro"          , _cInvalidString }
            , { _cInvalidString,    _cInvalidString     , _cInvalidString           , _cInvalidString }
            }
            , { { _cInvalidString,  "Level_10_Intro"    , "Level_10_Intro"          , _cInvalidString }
            , { _cInvalidString,    _cInvalidString     , _cInvalidString           , _cInvalidString }
            }
            , { { _cInvalidString,  "Level_11_Intro"    , "Level_11_Intro"          , _cInvalidString }
            , { _cInvalidString,    "Level_11_Outro"    , "Level_11_Outro"          , _cInvalidString }
            }
            , { { _cInvalidString,  "Level_12_Intro"    , "Level_12_Intro"          , _cInvalidString }
            , { _cInvalidString,    _cInvalidString     , _cInvalidString           , _cInvalidString }
            }
            , { { _cInvalidString,  "Level_13_Intro"    , "Level_13_Intro"          , _cInvalidString }
            , { _cInvalidString,    _cInvalidString     , _cInvalidString           , _cInvalidString }
            }
            , { { _cInvalidString,  "Level_14_Intro"    , "Level_14_Intro"          , _cInvalidString }
            , { _cInvalidString,    "Level_14_Outro"    , "Level_14_Outro"          , _cInvalidString }
            }
            , { { _cInvalidString,  "Level_15_Intro"    , "Level_15_Intro"          , _cInvalidString }
            , { _cInvalidString,    "Level_15_Outro"    , "Level_15_Outro"          , _cInvalidString }
            }
            //Bonus
            , { { _cInvalidString, _cInvalidString      , _cInvalidString           , _cInvalidString }
            , { _cInvalidString,    _cInvalidString     , _cInvalidString           , _cInvalidString }
            }
            , { { _cInvalidString, _cInvalidString      , _cInvalidString           , _cInvalidString }
            , { _cInvalidString,    _cInvalidString     , _cInvalidString           , _cInvalidString }
            }
            , { { _cInvalidString, _cInvalidString      , _cInvalidString           , _cInvalidString }
            , { _cInvalidString,    _cInvalidString     , _cInvalidString           , _cInvalidString }
            }
            , { { _cInvalidString, _cInvalidString      , _cInvalidString           , _cInvalidString }
            , { _cInvalidString,    _cInvalidString     , _cInvalidString           , _cInvalidString }
            }
            , { { _cInvalidString, _cInvalidString      , _cInvalidString           , _cInvalidString }
            , { _cInvalidString,    _cInvalidString     , _cInvalidString           , _cInvalidString }
            }
        };
        #endregion
        #region Lookups
        /// <summary>
        /// Look up the language code to use for a given device language string.
        /// This is required since the device strings don't exactly match
        /// the codes we use.
        /// </summary>
        /// <param name="languageString"></param>
        /// <returns></returns>
    	public static string LookUp_OUR_LocalisationLanguageCode( string languageString )
        {   
			// The game's own language codes are declared as locals here. The SystemLanguage
			// overload declares its own copies, so a new language must be added to both methods.
			const string EN_UK = "EN_UK";
			const string FR = "FR";
	        const string DE = "DE";
			const string IT = "IT";
			const string NL = "NL";
			const string ES = "ES";
			const string DA = "DA";
			const string CS = "CS";
			const string FI = "FI";
			const string HU = "HU";
			const string JP = "JP";
			const string KO = "KO";
			const string NO = "NO";
			const string PL = "PL";
			const string RU = "RU";
			const string SV = "SV";
			const string ZHSI = "ZHSI";
			
	        // Every case, default included, assigns lValue, so it is always set before it is
	        // logged and returned.
	        string lValue;
	
	        // A C# string switch is ordinal and case-sensitive. For example, "deu" gives "DE", but
	        // "DEU" or "De" matches no case, falls to default and gives "EN_UK". A null argument
	        // also reaches default rather than throwing.
	        switch( languageString )
	        {
	            //French
	            case "fre":
	            case "fra":
	            case "fr":
	                lValue = FR;
	                break;
	
	            //German
	            case "gsw":
	            case "ger":
	            case "deu":
	            case "de":
	            case "nds":
	            case "gmh":
	            case "goh":
	            case "gem":
	                lValue = DE;
	                break;
	
	            //Dutch
	            case "dut":
	            case "nld":
	            case "nl":
	            case "dum":
	            // Combined forms such as "dut/nld" are matched as whole strings; the slash is not
	            // split, so "dut/nld" and "dut" are separate cases.
	            case "dut/nld":
	                lValue = NL;
	                break;
	
	            //Italian
	            case "ita":
	            case "it":
	                lValue = IT;
	                break;
	
	            //Spanish
	            case "spa":
	            case "es":
	            case "lad":
	                lValue = ES;
	                break;
	
	            //Danish
	            case "dan":
	            case "da":
	                lValue = DA;
	                break;
	
	            //Czech
	            case "cs":
	            case "cze/ces":
	            case "cze":
	            case "ces":
	                lValue = CS;
	                break;
	
	            //Finnish
	            case "fi":
	            case "fin":
	                lValue = FI;
	                break;
	
	            //Hungarian
	            case "hu":
	            case "hun":
	                lValue = HU;
	                break;
	
	            //Japanese
	            case "ja":
	            case "jpn":
	                lValue = JP;
	                break;
	
	            //Korean
	            case "ko":
	            case "kor":
	                lValue = KO;
	                break;
	
	            //Norwegian
	            case "nb":
	            case "nob":
	            case "no":
	            case "nor":
	            case "nno":
	            case "nn":
	                lValue = NO;
	                break;
	
	            //Polish
	            case "pl":
	            case "pol":
	                lValue = PL;
	                break;
	
	            //Russian
	            case "ru":
	            case "rus":
	                lValue = RU;
	                break;
	
	            //Swedish
	            case "sv":
	            case "swe":
	                lValue = SV;
	                break;
	
	            //Chinese
	            case "zh":
	            case "zho":
	            case "chi":
	            case "chi/zho":
	            case "zhsi":
	            // Both zh-Hans and zh-Hant map to ZHSI, the only Chinese code this table returns.
	            case "zh-Hans":
	            case "zh-Hant":
	                lValue = ZHSI;
	                break;
	
	            //English (or default)
	            default:
	                // Anything unlisted, English codes included, ends here, so EN_UK is both the
	                // English result and the fallback for every unsupported string.
	                lValue = EN_UK;
	                break;
	        }

            // Logs on every call, showing both the input and the result; a null input appears as
            // empty text in the concatenation.
            Debug.Log("Localisation Lookup - Device String Passed: " + languageString + " Our String Returned: " + lValue);
	
	        return lValue;
    	}
    	
    	/// <summary>
    	/// Takes Unity's SystemLanguage enum, so there is one case per language rather than several
    	/// code spellings. Unlike the string overload, it does not log.
    	/// </summary>
    	public static string LookUp_OUR_LocalisationLanguageCode( SystemLanguage language )
        {          
		    const string FR = "FR";          
			const string EN_UK = "EN_UK";
			const string DE = "DE";
			const string IT = "IT";
			const string ES = "ES";
			const string CS = "CS";
			const string DA = "DA";
			const string FI = "FI";
			const string HU = "HU";
			const string JP = "JP";
			const string KO = "KO";
			const string NL = "NL";
			const string NO = "NO";
			const string PL = "PL";
			const string RU = "RU";
			const string SV = "SV";
			const string ZHSI = "ZHSI";
			
	        // The empty starting value never reaches the return, because every branch, default
	        // included, overwrites it.
	        string lValue = string.Empty;
	
	        switch( language )
	        {
	            //French
	            case SystemLanguage.French:
	                lValue = FR;
	                break;
	
	            //German
	            case SystemLanguage.German:
	                lValue = DE;
	                break;
	
	            //Dutch
	            case SystemLanguage.Dutch:
	                lValue = NL;
	                break;
	
	            //Italian
	            case SystemLanguage.Italian:
	                lValue= IT;
	                break;
	
	            //Spanish
	            case SystemLanguage.Spanish:
	                lValue = ES;
	                break;
	
	            //Danish
	            case SystemLanguage.Danish:
	                lValue = DA;
	                break;
	
	            //Czech
	            case SystemLanguage.Czech:
	                lValue = CS;
	                break;
	
	            //Finnish
	            case SystemLanguage.Finnish:
	                lValue = FI;
	                break;
	
	            //Hungarian
	            case SystemLanguage.Hungarian:
	                lValue = HU;
	                break;
	
	            //Japanese
	            case SystemLanguage.Japanese:
	                lValue = JP;
	                break;
	
	            //Korean
	            case SystemLanguage.Korean:
	                lValue = KO;
	                break;
	
	            //Norwegian
	            case SystemLanguage.Norwegian:
	                lValue = NO;
	                break;
	
	            //Polish
	            case SystemLanguage.Polish:
	                lValue = PL;
	                break;
	
	            //Russian
	            case SystemLanguage.Russian:
	                lValue = RU;
	                break;
	
	            //Swedish
	            case SystemLanguage.Swedish:
	                lValue = SV;
	                break;
	
	            //Chinese
	            case SystemLanguage.Chinese:
	                lValue = ZHSI;
	                break;
	
	            //English (or default)
	            default:
	                // Any SystemLanguage value without a case above, English included, returns
	                // EN_UK.
	                lValue = EN_UK;
	                break;
	        }
	
	        return lValue;
    	}
        #endregion Lookups
        #region EnumInterpreters
        /// <summary>
        /// Casts the enum to int and uses it as an index into _cCharacterData with no range check.
        /// Any value outside 0 to Length - 1 throws IndexOutOfRangeException rather than returning
        /// a fallback.
        /// </summary>
        public static string GetCharacterNameFromType(CHARACTER charType)
        {
            return GameDefines._cCharacterData[(int)charType].name;
        }
        //-------------------------------------------------
        public static CHARACTER GetCharacterTypeFromName(string charName)
        {
            // Scans the array in order, comparing with ==, which is ordinal and case-sensitive.
            // The first matching row's position is the result, so a duplicate name resolves to the
            // earlier row, and a null or unknown name gives INVALID_CHARACTER. For example,
            // "akbar" is at position 1 and returns (CHARACTER)1.
            int counter = 0;
            foreach (CharacterData charData in _cCharacterData)
            {
                if (charData.name == charName)
                { return (CHARACTER)counter; }
                ++counter;
            }
            return CHARACTER.INVALID_CHARACTER;
        }
        //-------------------------------------------------
        public static string GetClassNameFromType(CLASS classType)
        {
            // Indexes _cClassNames with no range check, like the other *FromType getters; any
            // value outside 0 to 5 throws.
            return GameDefines._cClassNames[(int)classType];
        }
        //-------------------------------------------------
        public static int GetCharacterDropCountFromType(CHARACTER charType)
        {
            // Reads one field of the CharacterData row at the enum's position. The drop, purchase
            // and sell getters share the indexing rule and the out-of-range failure of
            // GetCharacterNameFromType.
            return GameDefines._cCharacterData[(int)charType].currencyDropCount;
        }
        //-------------------------------------------------
        public static int GetCharacterPurchaseValueFromType(CHARACTER charType)
        {
            return GameDefines._cCharacterData[(int)charType].purchaseValue;
        }
        //-------------------------------------------------
        public static int GetCharacterSellValueFromType(CHARACTER charType)
        {
            return GameDefines._cCharacterData[(int)charType].sellValue;
        }
        //-------------------------------------------------
        public static CLASS GetClassTypeFromName(string className)
        {
            // Runs the same first-match scan over _cClassNames. For example, "ship" at position 2
            // returns (CLASS)2, and text with no match returns INVALID_CLASS.
            int counter = 0;
            foreach (string tempClassType in _cClassNames)
            {
                if (tempClassType == className)
                { return (CLASS)counter; }
                ++counter;
            }
            return CLASS.INVALID_CLASS;
        }
        //-------------------------------------------------
        public static GROUP GetGroupTypeFromCharacterType(CHARACTER characterType)
        {
            // Group comes from explicit case lists, kept apart from GetClassTypeFromCharacterType,
            // so the two results can differ. DROIDEKA and JABBA are TROOP here but VEHICLE there,
            // and BARC_SPEEDOR is GROUND_VEHICLE here but SHIP there. A CHARACTER with no case,
            // such as JEK_14_STARFIGHTER or DUMMY_XWING, logs an error and returns INVALID_GROUP.
            // A new character needs a case here to get a valid group.
            switch (characterType)
            {
                case CHARACTER._501ST_CLONE:
                case CHARACTER.AKBAR:
                case CHARACTER.ANAKIN:
                case CHARACTER.ANAKIN_CW:
                case CHARACTER.ARTOO:
                case CHARACTER.BATTLE_DROID_HEAVY:
                case CHARACTER.BATTLE_DROID_LIGHT:
                case CHARACTER.CAD_BANE:
                case CHARACTER.COMMANDO_DROID_HEAVY:
                case CHARACTER.COMMANDO_DROID_LIGHT:
                case CHARACTER.DOOKU:
                case CHARACTER.GAM_GUARD:
                case CHARACTER.JANGO_FETT:
                case CHARACTER.OBI_WAN:
                case CHARACTER.POGGLE:
                case CHARACTER.REX:
                case CHARACTER.THREEPIO:
                case CHARACTER.TIE_PILOT:
                case CHARACTER.UMBARAN_SOLDIER:
                case CHARACTER.YODA:
                case CHARACTER.Z95_PILOT:
                case CHARACTER.DROIDEKA:
                case CHARACTER.MACE_WINDU:
                case CHARACTER.CLONE_TROOPER:
                case CHARACTER.GREVIOUS:
                case CHARACTER.CLONE_TROOPER_OFFICER:
                case CHARACTER.JABBA:
                case CHARACTER.JEK_14:
                case CHARACTER.R5K6:
                case CHARACTER.SUPER_BATTLE_DROID:
                case CHARACTER.WATTO:
                case CHARACTER.WALL_CANNON:
                    {
                        //troops
                        return GROUP.TROOP;
                    }
                case CHARACTER.AT_ST:
                case CHARACTER.RANCOR:
                case CHARACTER.UMBRAN_HEAVY_CANNON:
                case CHARACTER.BARC_SPEEDOR:
                case CHARACTER.COMMANDO_DROID_SPEEDOR:
				case CHARACTER.AT_TE:
                case CHARACTER.CORP_ALLIANCE_DROID:
                case CHARACTER.HSD:
                case CHARACTER.MANDALORIAN_SPEEDER:
                    {
                        //ground based vehicles
                        return GROUP.GROUND_VEHICLE;
                    }
                case CHARACTER.Z95_HEADHUNTER:
                case CHARACTER.A_WING:
                case CHARACTER.X_WING:
                case CHARACTER.TIE_FIGHTER:
                case CHARACTER.GAUNTLET:
                case CHARACTER.HH87_STARHOPPER:
                case CHARACTER.REPUBLIC_GUNSHIP:
                    {
                        //air ships
                        return GROUP.AIR_SHIP;
                    }
                case CHARACTER.COLLATERAL_01:
                case CHARACTER.JABBA_DOOR:
                case CHARACTER.CHILD_CHAR:
                    {
                        //other in environment
                        return GROUP.STATIC;
                    }
                default:
                    {
                        UnityEngine.Debug.LogError("GameDefines::GetGroupTypeFromCharacterType - unknown character type, invalid result will be returned. Character: " + characterType.ToString());
                        return GROUP.INVALID_GROUP;
                    }
            }
        }
        //-------------------------------------------------
        public static CLASS GetClassTypeFromCharacterType(CHARACTER characterType)
        {
            // Every CHARACTER needs its own case here to get a valid class. COLLATERAL_01 to
            // COLLATERAL_04, DUMMY_XWING and DUMMY_TIE_FIGHTER return COLLATERAL, CHILD_CHAR alone
            // returns CHILD, and any unlisted value logs an error and returns INVALID_CLASS.
            switch (characterType)
            {
                case CHARACTER._501ST_CLONE:
                case CHARACTER.AKBAR:
                case CHARACTER.ANAKIN:
                case CHARACTER.ANAKIN_CW:
                case CHARACTER.ARTOO:
                case CHARACTER.BATTLE_DROID_HEAVY:
                case CHARACTER.BATTLE_DROID_LIGHT:
                case CHARACTER.CAD_BANE:
                case CHARACTER.COMMANDO_DROID_HEAVY:
                case CHARACTER.COMMANDO_DROID_LIGHT:
                case CHARACTER.DOOKU:
                case CHARACTER.GAM_GUARD:
                case CHARACTER.JANGO_FETT:
                case CHARACTER.OBI_WAN:
                case CHARACTER.POGGLE:
                case CHARACTER.REX:
                case CHARACTER.THREEPIO:
                case CHARACTER.TIE_PILOT:
                case CHARACTER.UMBARAN_SOLDIER:
                case CHARACTER.YODA:
                case CHARACTER.Z95_PILOT:
                case CHARACTER.MACE_WINDU:
                case CHARACTER.CLONE_TROOPER:
                case CHARACTER.GREVIOUS:
                case CHARACTER.CLONE_TROOPER_OFFICER:
                case CHARACTER.JEK_14:
                case CHARACTER.R5K6:
                case CHARACTER.SUPER_BATTLE_DROID:
                case CHARACTER.WATTO:
                case CHARACTER.WALL_CANNON:
                    {
                        //troops
                        return CLASS.TROOP;
                    }
                case CHARACTER.DROIDEKA:
                case CHARACTER.AT_ST:
                case CHARACTER.RANCOR:
                case CHARACTER.UMBRAN_HEAVY_CANNON:
                case CHARACTER.AT_TE:
                case CHARACTER.HSD:
                case CHARACTER.JABBA:
                    {
                        //vehicles
                        return CLASS.VEHICLE;
                    }
                case CHARACTER.BARC_SPEEDOR:
                case CHARACTER.COMMANDO_DROID_SPEEDOR:
                case CHARACTER.Z95_HEADHUNTER:
                case CHARACTER.A_WING:
                case CHARACTER.X_WING:
                case CHARACTER.TIE_FIGHTER:
                case CHARACTER.GAUNTLET:
                case CHARACTER.CORP_ALLIANCE_DROID:
                case CHARACTER.HH87_STARHOPPER:
                case CHARACTER.JEK_14_STARFIGHTER:
                case CHARACTER.MANDALORIAN_SPEEDER:
                case CHARACTER.REPUBLIC_GUNSHIP:
                    {
                        //ships
                        return CLASS.SHIP;
                    }
                case CHARACTER.COLLATERAL_01:
                case CHARACTER.DUMMY_XWING:
                case CHARACTER.DUMMY_TIE_FIGHTER:
                case CHARACTER.COLLATERAL_02:
                case CHARACTER.COLLATERAL_03:
                case CHARACTER.COLLATERAL_04:
                    {
                        //other objects
                        return CLASS.COLLATERAL;
                    }
			    case CHARACTER.CHILD_CHAR:
				    {
					    return CLASS.CHILD;
				    }
                default:
                    {
                        UnityEngine.Debug.LogError("GameDefines::GetClassTypeFromCharacterType - unknown character type, invalid result will be returned. Character: " + characterType.ToString());
                        return CLASS.INVALID_CLASS;
                    }
            }
        }
        //-------------------------------------------------
        public static string GetWeaponNameFromType(WEAPON weaponType)
        {
            // Indexes _cWeaponNames by the WEAPON value, so the array must keep enum order, and a
            // value past its end throws.
            return GameDefines._cWeaponNames[(int)weaponType];
        }
        //-------------------------------------------------
        public static WEAPON GetWeaponTypeFromName(string weaponName)
        {
            // For example, "blasterAtSt" is at position 6 and returns (WEAPON)6, and a misspelt or
            // wrongly cased name returns INVALID_WEAPON.
            int counter = 0;
            foreach (string tempWeaponType in _cWeaponNames)
            {
                if (tempWeaponType == weaponName)
                { return (WEAPON)counter; }
                ++counter;
            }
            return WEAPON.INVALID_WEAPON;
        }
        //-------------------------------------------------
        public static string GetAmmoNameFromType(AMMO ammoType)
        {
            // Indexes _cAmmoNames with no range check; only values 0 to 13 are inside the array.
            return GameDefines._cAmmoNames[(int)ammoType];
        }
        //-------------------------------------------------
        public static AMMO GetAmmoTypeFromName(string ammoName)
        {
            // For example, "redLaser" at position 2 returns (AMMO)2, and unknown or null text
            // returns INVALID_AMMO.
            int counter = 0;
            foreach (string tempAmmoType in _cAmmoNames)
            {
                if (tempAmmoType == ammoName)
                { return (AMMO)counter; }
                ++counter;
            }
            return AMMO.INVALID_AMMO;
        }
        //-------------------------------------------------
        public static string GetGroupNameFromType(GROUP groupType)
        {
            // There is no range check, and with four entries any GROUP value outside 0 to 3 throws
            // IndexOutOfRangeException.
            return _cGroupNames[(int)groupType];
        }
        //-------------------------------------------------
        public static GROUP GetGroupTypeFromName(string groupName)
        {
            // Returns the position of the first exact match, or INVALID_GROUP when there is none.
            int counter = 0;
            foreach (string tempGroupType in _cGroupNames)
            {
                if(tempGroupType == groupName)
                { return (GROUP) counter; }
                ++counter;
            }
            return GROUP.INVALID_GROUP;
        }
        //-------------------------------------------------
        public static bool CanGroupTypeAmmoBeReflected(GROUP group)
        {
            // Only AIR_SHIP blocks reflection. Troop, ground vehicle, static and every other
            // value, INVALID_GROUP included, break out of the switch and return true.
            switch (group)
            {                
                case GROUP.AIR_SHIP:
                    {
                        return false;
                    }                
                case GROUP.TROOP:
                case GROUP.GROUND_VEHICLE:
                case GROUP.STATIC:
                default:
                    {
                        break;
                    }                
            }

            return true;
        }
		//-------------------------------------------------
		public static string GetRankEffrectNameFromType( RANK_EFFECT rankEffect )
		{
		    // Indexes the five-entry _cRankEffectNames, so values outside 0 to 4 throw.
		    return _cRankEffectNames[(int)rankEffect];
		}
		//-------------------------------------------------
		public static RANK_EFFECT GetRankEffectTypeFromName( string rankEffectName )
		{
		    // For example, "cone" at position 4 returns (RANK_EFFECT)4, and unknown text returns
		    // INVALID_RANK_EFFECT.
		    int counter = 0;
		    foreach (string tempRankName in _cRankEffectNames)
		    {
		        if( tempRankName == rankEffectName )
		        { return (RANK_EFFECT)counter; }
		        ++counter;
		    }
		    return RANK_EFFECT.INVALID_RANK_EFFECT;
		}
        //-------------------------------------------------
        public static string GetPlanetNameFromType(PLANET planet)
        {
            // Only four names exist, so values outside 0 to 3 throw.
            return _cPlanetNames[(int)planet];
        }
        //-------------------------------------------------
        public static PLANET GetPlanetTypeFromName(string planetName)
        {
            int counter = 0;
            foreach (string tempPlanetName in _cPlanetNames)
            {
                if (tempPlanetName == planetName)
                { return (PLANET)counter; }
                ++counter;
            }
            return PLANET.INVALID_PLANET;
        }
        //-------------------------------------------------
        public static PLANET GetPlanetTypeFromMissionType(MISSION mission)
        {
            // Each bonus mission belongs to one planet: BONUS_1 and BONUS_2 to CORUSCANT, BONUS_3
            // to TATOOINE, BONUS_4 to GEONOSIS and BONUS_5 to CORUSCANT2. NO_MISSION and any
            // unlisted value give INVALID_PLANET.
            switch(mission)
            {
                case MISSION.CORUSCANT_1:
                case MISSION.CORUSCANT_2:
                case MISSION.CORUSCANT_3:
                case MISSION.CORUSCANT_4:
                case MISSION.BONUS_1:
                case MISSION.BONUS_2:
                    {
                        return PLANET.CORUSCANT;
                    }

                case MISSION.TATOOINE_1:
                case MISSION.TATOOINE_2:
                case MISSION.TATOOINE_3:
                case MISSION.TATOOINE_4:
                case MISSION.BONUS_3:
                    {
                        return PLANET.TATOOINE;
                    }

                case MISSION.GEONOSIS_1:
                case MISSION.GEONOSIS_2:
                case MISSION.GEONOSIS_3:
                case MISSION.BONUS_4:
                    {
                        return PLANET.GEONOSIS;
                    }
                case MISSION.CORUSCANT2_1:
                case MISSION.CORUSCANT2_2:
                case MISSION.CORUSCANT2_3:
                case MISSION.CORUSCANT2_4:
                case MISSION.BONUS_5:
                    {
                        return PLANET.CORUSCANT2;
                    }

                case MISSION.NO_MISSION:
                default:
                    {
                        return PLANET.INVALID_PLANET;
                    }
            }
        }
        //-------------------------------------------------
        public static bool IsPlanetImplemented(PLANET planet)
        {
            // The global flag is read on every call. When it is set, only CORUSCANT counts as
            // implemented; otherwise every value, INVALID_PLANET included, returns true.
            if (GlobalInGameData._pIsPartnerVersion)
            {
                return (planet == PLANET.CORUSCANT);                
            }
            else            
            {
                return true;
            }
        }
        //-------------------------------------------------
        public static bool IsPlanetNew(PLANET planet)        
        {
            // Only GEONOSIS and CORUSCANT2 can be new; every other planet returns false. For those
            // two, the method reads DATA_START_LEVELS for the planet's final mission, GEONOSIS_3
            // or CORUSCANT2_4, the same missions IsLastMissionOnPlanet lists. The planet counts as
            // new when that number is 0. If ManageLevelData returns false, the case breaks out and
            // the method returns false.
            switch (planet)
            {
                case PLANET.GEONOSIS:
                {
                    // The result is written into the shared static _globalDummyValue through ref
                    // and read straight back, so nothing must write that field between this call
                    // and getNumber.
                    if (GlobalInGameData._pGameDataFacade.ManageLevelData(false, GameDataFacade.DATA_PARAM.DATA_START_LEVELS, ref GameDefines._globalDummyValue, MISSION.GEONOSIS_3))
                    {
                        return (GameDefines._globalDummyValue.getNumber() == 0);
                    }
                    break;
                }
                case PLANET.CORUSCANT2:
                {
                    if (GlobalInGameData._pGameDataFacade.ManageLevelData(false, GameDataFacade.DATA_PARAM.DATA_START_LEVELS, ref GameDefines._globalDummyValue, MISSION.CORUSCANT2_4))
                    {
                        return (GameDefines._globalDummyValue.getNumber() == 0);
                    }
                    break;
                }
                default:
                {                                                        
                    return false;
                }
            }

            return false;
        }
        //-------------------------------------------------
        public static bool IsMissionImplemented(MISSION mission)
        {
            // Goes through the mission's planet. NO_MISSION maps to INVALID_PLANET, which is false
            // when the partner flag is set and true otherwise.
            PLANET planetType = GameDefines.GetPlanetTypeFromMissionType(mission);
            return GameDefines.IsPlanetImplemented(planetType);
        }
        //-------------------------------------------------
        public static bool IsMissionAvailableOnPlatform(MISSION mission)
        {
            // In the editor or web player every mission except BONUS_2 is available; on any other
            // platform every mission except BONUS_1 is. Each path hides exactly one bonus mission.
            if ((Application.isEditor == true) || (Application.isWebPlayer == true))
            {
                if (mission == MISSION.BONUS_2)
                {
                    return false;
                }
                return true;
            }

            //hide anakins challenge outside the editor and the web player
            if (mission == MISSION.BONUS_1)
            {
                return false;
            }

            return true;
        }
        //-------------------------------------------------
        public static string GetLetterIdentifierForMission(MISSION mission)
        {
            // The bonus missions get the letters A to E in order. Any other mission returns
            // _cInvalidString, "INVALID", not null.
            switch (mission)
            {
                case MISSION.BONUS_1:
                    {
                        return "A";
                    }
                case MISSION.BONUS_2:
                    {
                        return "B";
                    }
                case MISSION.BONUS_3:
                    {
                        return "C";
                    }
                case MISSION.BONUS_4:
                    {
                        return "D";
                    }
                case MISSION.BONUS_5:
                    {
                        return "E";
                    }
                default:
                    {
                        return GameDefines._cInvalidString;
                    }
            }
        }
        //-------------------------------------------------
        public static string GetMissionNameFromType(MISSION mission)
        {
            // Indexes the twenty _cMissionLevelNames entries, so only values 0 to 19 are inside
            // the array; any other value throws.
            return _cMissionLevelNames[(int)mission];
        }
        //-------------------------------------------------
        public static MISSION GetMissionTypeFromLevelName(string missionLevelName)
        {
            // The level name must match exactly. For example, "Geonosis_Arena" at position 10
            // returns (MISSION)10, and an unknown name returns NO_MISSION.
            int counter = 0;
            foreach (string tempMissonName in _cMissionLevelNames)
            {
                if (tempMissonName == missionLevelName)
                { return (MISSION)counter; }
                ++counter;
            }
            return MISSION.NO_MISSION;
        }
        //-------------------------------------------------
        public static MISSION GetMissionTypeFromMissionEnumName(string enumNameString)
        {            
            // Matches against enum member names, so "TATOOINE_2" returns MISSION.TATOOINE_2.
            // Unlike Enum.Parse it never throws, returning NO_MISSION for unknown text. Only
            // values below NUM_MISSIONS are tried, and each pass builds a new string with
            // ToString.
            for (int current = 0; current < (int)MISSION.NUM_MISSIONS; ++current)
            {
                string testString = ((MISSION)current).ToString();
                if (enumNameString == testString)
                {                    
                    return (MISSION)current;
                }
            }

            return MISSION.NO_MISSION;
        }
        //-------------------------------------------------
        public static bool IsFirstMissionOnPlanet(MISSION mission)
        {
            // Only the four *_1 missions count as first. Bonus missions return false here and also
            // in IsLastMissionOnPlanet.
            switch(mission)
            {
                case MISSION.GEONOSIS_1:
                case MISSION.CORUSCANT2_1:
                case MISSION.CORUSCANT_1:
                case MISSION.TATOOINE_1:
                {
                    return true;
                }

                default:
                {
                    return false;
                }
            }
        }
        //-------------------------------------------------
        public static bool IsLastMissionOnPlanet(MISSION mission)
        {
            // The last mission differs by planet: GEONOSIS_3 on Geonosis and a *_4 mission on the
            // others. IsPlanetNew checks GEONOSIS_3 and CORUSCANT2_4 for its two planets.
            switch (mission)
            {
                case MISSION.TATOOINE_4:
                case MISSION.GEONOSIS_3:
                case MISSION.CORUSCANT_4:
                case MISSION.CORUSCANT2_4:
                    {
                        return true;
                    }

                default:
                    {
                        return false;
                    }
            }
        }
        //-------------------------------------------------
        public static MISSION GetFirstMissionOnPlanet(PLANET planet)
        {
            // The default returns CORUSCANT_1, so INVALID_PLANET or any unlisted value yields a
            // real mission rather than NO_MISSION.
            switch(planet)
            {
                case PLANET.TATOOINE:
                {
                    return MISSION.TATOOINE_1;
                }

                case PLANET.GEONOSIS:
                {
                    return MISSION.GEONOSIS_1;
                }

                case PLANET.CORUSCANT:
                {
                    return MISSION.CORUSCANT_1;
                }
                case PLANET.CORUSCANT2:
                {
                    return MISSION.CORUSCANT2_1;
                }

                default:
                {
                    return MISSION.CORUSCANT_1;
                }
            }
        }
        #endregion Enum Interpreters     

        #region Utility
        //-------------------------------------------------
        public static bool IsApproximately(float a, float b, float tolerance)
        {
            // The comparison is strict less-than, so a tolerance of 0 returns false even when a
            // equals b. For example, a = 1.0, b = 1.05 and tolerance 0.1 give 0.05 < 0.1, which is
            // true.
            return (Mathf.Abs(a - b) < tolerance);
        }
        //-------------------------------------------------
        public static bool IsApproximately(Vector3 a, Vector3 b, float tolerance)
        {
            // Each axis is checked on its own rather than by distance. For example, (0,0,0)
            // against (0.09,0.09,0.09) with tolerance 0.1 is true, though the points are about
            // 0.156 apart. The && chain skips the later axes once one fails.
            bool isApprox = (Mathf.Abs(a.x - b.x) < tolerance);
            isApprox = isApprox && (Mathf.Abs (a.y - b.y) < tolerance);
            isApprox = isApprox && (Mathf.Abs (a.z - b.z) < tolerance);
            
            return (isApprox);
        }
        //-------------------------------------------------
        public static bool IsActorLayer(int layer)
        {
			// Five layers count as actors: 10, 12, 13, 15 and 19; any other number returns false.
			if ((layer == _cLayerActor) || (layer == _cLayerSith) || (layer == _cLayerJedi) || (layer == _cLayerUnitClickBox) || (layer == GameDefines._cLayerCollateral))
            { return true; }
            else
                return false;
        }
        //-------------------------------------------------
        public static int GetLayerForAllegiance(ALLEGIANCE allegiance)
        {
            // An unlisted allegiance falls back to the generic actor layer 10 rather than failing.
            switch(allegiance)
            {
                case ALLEGIANCE.JEDI:
                {
                    return _cLayerJedi;
                }
                case ALLEGIANCE.SITH:
                {
                    return _cLayerSith;
                }
                default:
                {
                    return _cLayerActor;
                }
            }
        }
        //-------------------------------------------------
        public static void SetLayerRecursively(GameObject obj, int newLayer)
        {
            // A null root returns at once without changing anything; the matching check inside the
            // loop skips null children.
            if (obj == null)
            { return; }

            obj.layer = newLayer;

            // Enumerating a Transform yields its direct children, inactive ones included, and the
            // recursive call covers deeper levels. The whole hierarchy therefore takes the new
            // layer, each parent before its children, with recursion as deep as the hierarchy.
            foreach (Transform child in obj.transform)
            {
                if (child == null)
                { continue; }

                SetLayerRecursively(child.gameObject, newLayer);
            }
        }
        #endregion
    }
}
