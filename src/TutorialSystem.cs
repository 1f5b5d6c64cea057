/*
 * Drives scripted tutorial and mission prompts as one state machine. Callers move it with
 * ChangeState, which runs the exit actions of the old STATE and then the entry actions of the new
 * one. Those actions mostly show a localised message in the HUD tutorial box and switch registered
 * TutorialObject markers or spawners on and off. A tap on the box, or a real-time timeout checked
 * in Update, goes through OnTutorialBoxTouch, which either picks the next state for a chained
 * prompt or hides the box. A message the HUD cannot show yet is held and retried every frame.
 * Completion and failure pause the game, award stars and stats, then fade the camera and follow a
 * screen link.
 */
using UnityEngine;
using System.Collections.Generic;
using GlobalDefines;
using GameDataTypes;

/// <summary>
/// Scene component published through the static Instance in Awake. Its public methods let other
/// components register objects, change state and ask whether the HUD may be used.
/// </summary>
public class TutorialSystem : MonoBehaviour
{

    

    /// <summary>
    /// Each value is one prompt or mission beat. No value has an explicit number, so values follow
    /// declaration order: UNSET is 0, which is also the default of _state before any ChangeState
    /// call. NUM_STATES stays last, so its value equals the count of states declared before it.
    /// </summary>
    public enum STATE
    {
        /// <summary>
        /// Neither OnEnterState nor OnExitState has a case for UNSET, so entering it shows nothing
        /// and leaves objects as they are. A touch in this state only hides the box.
        /// </summary>
        UNSET,
        TUTORIAL_WELCOME,
        TUTORIAL_LEARN_WITH_ME,
        TUTORIAL_MOVE,
        TUTORIAL_ATTACK,
        TUTORIAL_COLLECT,
        TUTORIAL_KEEP_MOVING,
        TUTORIAL_BUILD,
        TUTORIAL_BUILD_UNIT,
        TUTORIAL_FIND,
        TUTORIAL_ESCORT,
        MISSION_COMPLETE,
        MISSION5_INTRO,
        MISSION5_FIND_DROID,
        MISSION5_GET_TO_VAULT,
        MISSION5_UNDER_ATTACK,
        MISSION5_DEFEAT_ENEMY,
        MISSION_FAILED,
        MISSION10_RESCUED1,
        MISSION10_RESCUED2,
        MISSION10_RESCUED3,
        MISSION10_RESCUED4,
        MISSION10_RESCUED5,
        MISSION10_ESCAPE,
        MISSION9_RETREAT,
        MISSION9_GET_IN_PALACE,
        MISSION9_RETREAT2,
        MISSION9_GATE_OPEN,
        MISSION9_FIND_ME,
        MISSION9_TAKE_ME_TO_JABBA,
        MISSION2_CHASE,
        MISSION2_TRAP,
        MISSION2_RETREATING,
        MISSION2_END,
        MISSION6_CAP_THE_EAST,
        MISSION6_CAP_THE_WEST,
        MISSION6_CAP_THE_NORTH,
        MISSION6_EAST_POINT_CAPPED,
        MISSION6_NORTH_POINT_CAPPED,
        MISSION6_WEST_POINT_CAPPED,
        MISSION6_EAST_UNDER_ATTACK,
        MISSION6_WEST_UNDER_ATTACK,
        MISSION6_NORTH_UNDER_ATTACK,
        MISSION6_FIRSTCAP_EAST,
        MISSION6_FIRSTCAP_WEST,
        MISSION6_FIRSTCAP_NORTH,
        MISSION7_FIND_WATTO,
        MISSION7_DEFEND_WATTO,
        MISSION7_FOLLOW_WATTO,
        MISSION7_FIXED,
        MISSION7_BROKEN1,
        MISSION7_BROKEN2,
        TURN_BACK,
        MISSION8_ESCAPE,
        MISSION8_RESCUE,
        /// <summary>
        /// Has the same teardown as MISSION_FAILED but shows no box, so the screen fades out at
        /// once instead of waiting for a touch.
        /// </summary>
        MISSION_FAILED_NO_PROMPT,
        PILOT_RESCUED,
        THREEPIO_FOUND,
        MISSION10_RESCUEDALL,
        MISSION3_INTRO,
        MISSION3_HEALTH75,
        MISSION3_HEALTH50,
        MISSION3_HEALTH25,
        MISSION3_30LEFT,
        MISSION3_20LEFT,
        MISSION3_10LEFT,
        TUTORIAL_OPEN_THE_MAP,
        MISSION5_OPENED_VAULT,
        MISSION6_CAP_ALL_THE_POINTS,
        /// <summary>
        /// END_PROMPT1 to END_PROMPT3 form a chain that OnTutorialBoxTouch enters from
        /// MISSION_COMPLETE when the TATOOINE_4 test holds. Each touch advances one step.
        /// </summary>
        END_PROMPT1,
        END_PROMPT2,
        END_PROMPT3,
        MISSION_G3_WAVE1,
        MISSION_G3_WAVE2,
        MISSION_G3_WAVE3,
        MISSION_G3_WAVE4,
        MISSION_G3_WAVE5,
        MISSION_G3_WAVE6,
        MISSION_G3_INTRO,
        MISSION_G1_INTRO,
        MISSION_G1_CAPPED,
        MISSION_G1_CAPTURE,
        MISSION_G1_FIND_DROID,
        MISSION_G1_GATE_LOCKED,
        MISSION_G1_GET_TO_THE_GATE,
        MISSION_G1_LOST,
        MISSION_G1_POGGLE,
        MISSION_G1_REINFORCE,
        MISSION_G1_RETREAT,
        MISSION_SB2_INTRO,
        MISSION_SB4_INTRO,
        MISSION_SB4_CAPTURE,
        MISSION_SB4_CAPPED,
        MISSION_SB4_LOST,
        MISSION_SB3_INTRO,
        MISSION_G2_INTRO,        
        MISSION_G2_DROID_FOUND,
        MISSION_G2_FIND_HELP,
        MISSION_SB1_INTRO,
        MISSION_G1_RUN_DROIDS,
        MISSION_G1_BUILD_A_DROID,
        MISSION_G2_LOST_THE_DROID,

        MISSION_FINAL_DEFEAT_WAVES,
        NUM_STATES
    }

    /// <summary>
    /// Message IDs passed to ShowMessage. Each is looked up as a localisation key, first with a
    /// GAME/ prefix and then as written, so plain IDs and IDs carrying a folder such as
    /// MISSIONBRIEF/ or END/ go through the same two lookups.
    /// </summary>
    const string _cWelcomeJedi = "TUTORIAL_WELCOME_JEDI";
    const string _cWelcomeSith = "TUTORIAL_WELCOME_SITH";
    const string _cLearnWithMe = "TUTORIAL_LEARN_WITH_ME";
    const string _cMoveMobile = "TUTORIAL_MOVE_MOBILE";
    const string _cMoveWeb = "TUTORIAL_MOVE_WEB";
    const string _cAttackMobile = "TUTORIAL_ATTACK_MOBILE";
    const string _cAttackWeb = "TUTORIAL_ATTACK_WEB";
    const string _cCollect = "TUTORIAL_COLLECT";
    const string _cKeepMoving = "TUTORIAL_KEEP_MOVING";
    const string _cBuildMobile = "TUTORIAL_BUILD_MOBILE";
    const string _cBuildWeb = "TUTORIAL_BUILD_WEB";
    const string _cBuildUnitJedi = "TUTORIAL_BUILD_UNIT_JEDI";
    const string _cBuildUnitSith = "TUTORIAL_BUILD_UNIT_SITH";
    const string _cEscortJedi = "TUTORIAL_ESCORT_JEDI";
    const string _cEscortSith = "TUTORIAL_ESCORT_SITH";
    const string _cFindJedi = "TUTORIAL_FIND_JEDI";
    const string _cFindSith = "TUTORIAL_FIND_SITH";
    const string _cMissionComplete = "MISSION_COMPLETE";
    const string _cMissionFailed = "MISSION_FAILED";
    const string _cOpenTheMap = "TUTORIAL_OPEN_THE_MAP";
    const string _cMission5DefeatJedi = "MISSION5_DEFEAT_JEDI";
    const string _cMission5DefeatSith = "MISSION5_DEFEAT_SITH";
    const string _cMission5FindDroid = "MISSION5_FIND_DROID";
    const string _cMission5GetToVault = "MISSION5_GET_TO_VAULT";
    const string _cMission5IntroJedi = "MISSION5_INTRO_JEDI";
    const string _cMission5IntroSith = "MISSION5_INTRO_SITH";
    const string _cMission5UnderAttack = "MISSION5_UNDER_ATTACK";
    const string _cMission5UseTheDroid = "MISSION5_USE_THE_DROID";
    const string _cMission5VaultOpen = "MISSION5_OPENED_THE_VAULT";
    const string _cMission10Rescued1 = "MISSION10_RESCUED1";
    const string _cMission10Rescued2 = "MISSION10_RESCUED2";
    const string _cMission10Rescued3 = "MISSION10_RESCUED3";
    const string _cMission10Rescued4 = "MISSION10_RESCUED4";
    const string _cMission10Rescued5 = "MISSION10_RESCUED5";
    const string _cMission10Escape = "MISSION10_ESCAPE";
    const string _cMission9Retreat = "MISSION9_RETREAT";
    const string _cMission9GetToPalace = "MISSION9_GET_IN_PALACE";
    const string _cMission9FindMe = "MISSION9_FIND_ME";
    const string _cMission9TakeMeToJabba = "MISSION9_TAKE_ME_TO_JABBA";
    const string _cMission9GateOpen = "MISSION9_GATE_OPEN";
    const string _cMission2ChaseJedi = "MISSION2_CHASE_JEDI";
    const string _cMission2ChaseSith = "MISSION2_CHASE_SITH";
    const string _cMission2Retreating = "MISSION2_RETREATING";
    const string _cMission2Trap = "MISSION2_ITS_A_TRAP";
    const string _cMission3Intro = "MISSION3_INTRO";
    const string _cMission3Health75 = "MISSION3_HEALTH75";
    const string _cMission3Health25 = "MISSION3_HEALTH25";
    const string _cMission3Health50 = "MISSION3_HEALTH50";
    const string _cMission3Left30 = "MISSION3_30LEFT";
    const string _cMission3Left20 = "MISSION3_20LEFT";
    const string _cMission3Left10 = "MISSION3_10LEFT";
    const string _cMission6WestAttack = "MISSION6_WEST";
    const string _cMission6EastAttack = "MISSION6_EAST";
    const string _cMission6NorthAttack = "MISSION6_NORTH";
    const string _cMission6CapWest = "MISSION6_CAP_WEST";
    const string _cMission6CapEast = "MISSION6_CAP_EAST";
    const string _cMission6CapNorth = "MISSION6_CAP_NORTH";
    const string _cMission6NorthCapped = "MISSION6_NORTH_CAPPED";
    const string _cMission6EastCapped = "MISSION6_EAST_CAPPED";
    const string _cMission6WestCapped = "MISSION6_WEST_CAPPED";
    const string _cMission6PointCapped = "MISSION6_POINT_CAPPED";
    const string _cMission6CapAll = "MISSION6_CAP_ALL_THE_POINTS";
    const string _cMission7FindWatto = "MISSION7_FIND_WATTO";
    const string _cMission7DefendWatto = "MISSION7_DEFEND_WATTO";
    const string _cMission7Broken1 = "MISSION7_BROKEN1";
    const string _cMission7Broken2 = "MISSION7_BROKEN2";
    const string _cMission7FollowWatto = "MISSION7_FOLLOW_WATTO";
    const string _cMission7Fixed = "MISSION7_FIXED";
    /// <summary>
    /// Mission 8 and the later intro states use mission brief keys. Because the GAME/ lookup comes
    /// first, the brief key as written is used only when GAME/ plus the key comes back empty.
    /// </summary>
    const string _cMission8EscapeJedi = "MISSIONBRIEF/JEDI_TATOOINE4_1";
    const string _cMission8RescueJedi = "MISSIONBRIEF/JEDI_TATOOINE4_2";
    const string _cMission8EscapeSith = "MISSIONBRIEF/SITH_TATOOINE4_1";
    const string _cMission8RescueSith = "MISSIONBRIEF/SITH_TATOOINE4_2";

    const string _cEndPrompt1 = "END/PROMPT_1";
    const string _cEndPrompt2 = "END/PROMPT_2";
    const string _cEndPrompt3 = "END/PROMPT_3";

    const string _cTurnBackJedi = "TURNBACK_JEDI";
    const string _cTurnBackSith = "TURNBACK_SITH";

    const string _cPilotRescued = "PILOT_RESCUED";
    const string _cThreepioFound = "THREEPIO_FOUND";

    const string _cMissionG3Wave1 = "MISSION_G3_WAVE1";
    const string _cMissionG3Wave2 = "MISSION_G3_WAVE2";
    const string _cMissionG3Wave3 = "MISSION_G3_WAVE3";
    const string _cMissionG3Wave4 = "MISSION_G3_WAVE4";
    const string _cMissionG3Wave5 = "MISSION_G3_WAVE5";
    const string _cMissionG3Wave6 = "MISSION_G3_WAVE6";
    const string _cMissionG3IntroJedi = "MISSIONBRIEF/JEDI_GEONOSIS3_1";
    const string _cMissionG3IntroSith = "MISSIONBRIEF/SITH_GEONOSIS3_1";

    const string _cMissionG1IntroJedi = "MISSIONBRIEF/JEDI_GEONOSIS1_1";
    const string _cMissionG1IntroSith = "MISSIONBRIEF/SITH_GEONOSIS1_1";
    const string _cMissionG1Locked = "MISSION_G1_GATE_LOCKED";
    const string _cMissionG1GetToGate = "MISSION_G1_GET_TO_THE_GATE";
    const string _cMissionG1FindDroid = "MISSION_G1_FIND_DROID";
    const string _cMissionG1Retreat = "MISSION_G1_RETREAT";
    const string _cMissionG1Poggle = "MISSION_G1_POGGLE";
    const string _cMissionG1RunDroids = "MISSION_G1_RUN_DROIDS";
    const string _cMissionG1BuildADroid = "MISSION_G1_BUILD_DROID";
    const string _cMissionG1Reinforce = "MISSION_G1_REINFORCE";
    const string _cMissionG1Capture = "MISSION_G1_CAPTURE";
    const string _cMissionG1Capped = "MISSION_G1_CAPPED";
    const string _cMissionG1Lost = "MISSION_G1_LOST";

    const string _cMissionG2IntroJedi = "MISSIONBRIEF/JEDI_GEONOSIS2_1";
    const string _cMissionG2IntroSith = "MISSIONBRIEF/SITH_GEONOSIS2_1";
    const string _cMissionG2Help = "MISSION_G2_FIND_HELP";
    const string _cMissionG2DroidFound = "MISSION_G2_GET_TO_GATE";
    const string _cMissionG2LostDroid = "MISSION_G2_LOST_THE_DROID";


    /// <summary>
    /// The SB1 to SB4 intro states use these Mission12 to Mission15 pairs, chosen by allegiance.
    /// </summary>
    const string _cMission12IntroSith = "MISSIONBRIEF/SITH_CORUSCANT21_1";
    const string _cMission12IntroJedi = "MISSIONBRIEF/JEDI_CORUSCANT21_1";

    const string _cMission13IntroSith = "MISSIONBRIEF/SITH_CORUSCANT22_1";
    const string _cMission13IntroJedi = "MISSIONBRIEF/JEDI_CORUSCANT22_1";

    const string _cMission14IntroJedi = "MISSIONBRIEF/JEDI_CORUSCANT23_1";
    const string _cMission14IntroSith = "MISSIONBRIEF/SITH_CORUSCANT23_1";

    const string _cMission15IntroJedi = "MISSIONBRIEF/JEDI_CORUSCANT24_1";
    const string _cMission15IntroSith = "MISSIONBRIEF/SITH_CORUSCANT24_1";
    const string _cMission15Capture = "MISSION_FINAL_CAPTURE";
    const string _cMissionFinalDefeatWaves = "MISSION_FINAL_DEFEAT_WAVES";
    // OBJECTIVE GLOB NAMES
	const string _cObjMoveArrow = "TUTORIAL_MOVE_ARROW";
    /// <summary>
    /// Object IDs are keys into tutorialObjects, matched against each TutorialObject's objectID
    /// when it registers. _cObjKeepMovingArrow has the same text as the message ID _cKeepMoving.
    /// The two never collide, because message IDs go to the localisation lookup and object IDs go
    /// to the dictionary.
    /// </summary>
    const string _cObjAttackTarget = "TUTORIAL_ATTACK_TARGET";
    const string _cObjKeepMovingArrow = "TUTORIAL_KEEP_MOVING";
    const string _cObjBuildPoint = "TUTORIAL_BUILDPOINT";
    /// <summary>
    /// Mission 9 retreat markers. OnExitState disables the 1A to 1C set when MISSION9_RETREAT is
    /// left. The 2A to 2E set is enabled on entering MISSION9_RETREAT2 and disabled on leaving it.
    /// </summary>
    const string _cObjM9Retreat1a = "LEVEL_9_RETREAT_1A";
    const string _cObjM9Retreat1b = "LEVEL_9_RETREAT_1B";
    const string _cObjM9Retreat1c = "LEVEL_9_RETREAT_1C";
    const string _cObjM9GoToPalace = "LEVEL_9_GO_TO_PALACE";
    const string _cObjM9Retreat2a = "LEVEL_9_RETREAT_2A";
    const string _cObjM9Retreat2b = "LEVEL_9_RETREAT_2B";
    const string _cObjM9Retreat2c = "LEVEL_9_RETREAT_2C";
    const string _cObjM9Retreat2d = "LEVEL_9_RETREAT_2D";
    const string _cObjM9Retreat2e = "LEVEL_9_RETREAT_2E";
    const string _cObjM9TakeToTrig = "LEVEL9_TAKE_ME_TO_JABBA_TRIG";
    const string _cObjM5RouteToVault = "LEVEL_5_ROUTE_TO_VAULT";
    const string _cObjM6HelperWest = "LEVEL_6_HELPER_WEST";
    const string _cObjM6HelperEast = "LEVEL_6_HELPER_EAST";
    const string _cObjM6HelperNorth = "LEVEL_6_HELPER_NORTH";
    const string _cObjM7MakeWattoMove = "LEVEL_7_MAKE_WATTO_MOVE";
    const string _cObjM7MakeWattoMoveObjChange = "LEVEL_7_OBJECTIVE_CHANGE";
    /// <summary>
    /// G3 wave spawners come in Jedi and Sith sets. The two-ID StartSpawnOnObject picks one by the
    /// player's allegiance, and wave 6 starts three spawners at once.
    /// </summary>
    const string _cObjG3JediWave1 = "G3_JEDI_WAVE1";
    const string _cObjG3JediWave2 = "G3_JEDI_WAVE2";
    const string _cObjG3JediWave3 = "G3_JEDI_WAVE3";
    const string _cObjG3JediWave4 = "G3_JEDI_WAVE4";
    const string _cObjG3JediWave5 = "G3_JEDI_WAVE5";
    const string _cObjG3JediWave6A = "G3_JEDI_WAVE6A";
    const string _cObjG3JediWave6B = "G3_JEDI_WAVE6B";
    const string _cObjG3JediWave6C = "G3_JEDI_WAVE6C";

    const string _cObjG3SithWave1 = "G3_SITH_WAVE1";
    const string _cObjG3SithWave2 = "G3_SITH_WAVE2";
    const string _cObjG3SithWave3 = "G3_SITH_WAVE3";
    const string _cObjG3SithWave4 = "G3_SITH_WAVE4";
    const string _cObjG3SithWave5 = "G3_SITH_WAVE5";
    const string _cObjG3SithWave6A = "G3_SITH_WAVE6A";
    const string _cObjG3SithWave6B = "G3_SITH_WAVE6B";
    const string _cObjG3SithWave6C = "G3_SITH_WAVE6C";

    /// <summary>
    /// G1 markers are toggled by the gate states. MISSION_G1_GATE_LOCKED turns the build marker on.
    /// Either MISSION_G1_GET_TO_THE_GATE or MISSION_G1_CAPTURE turns it off again.
    /// </summary>
    const string _cObjG1ToExit = "G1_EXIT";
    const string _cObjG1Retreat = "G1_FLEE";
    const string _cObjG1ToBuild = "G1_TOBUILD";
    /// <summary>
    /// Started on MISSION_G3_WAVE1 for both allegiances through the single-ID overload.
    /// </summary>
    const string _cObjG3Rancor = "G3_RANCOR";

    /// <summary>
    /// Assigned in Awake. If two of these components wake, the later one replaces the earlier.
    /// </summary>
    public static TutorialSystem Instance = null;
	/// <summary>
	/// Inside this class it is written only by ChangeState and Flush. It starts as UNSET, the enum
	/// default.
	/// </summary>
	STATE _state;	// current state
    /// <summary>
    /// Real-time moment at which Update auto-closes the box through OnTutorialBoxTouch; -1 means no
    /// timer is armed. ShowMessage arms it for 20 seconds, or for 2 seconds for the complete and
    /// failed messages.
    /// </summary>
    float _tutorialBoxCloseTime = -1f;


    /// <summary>
    /// Registered markers and spawners, keyed by objectID. The dictionary is created in Awake, so a
    /// RegisterTutorialObject call that arrives before Awake would index a null reference.
    /// </summary>
    Dictionary<string, TutorialObject> tutorialObjects;

    /// <summary>
    /// Read-only view of the current state for other components. It changes only through
    /// ChangeState or Flush.
    /// </summary>
    public STATE _pState
    {
        get
        {
            return _state;
        }
    }


    

    /// <summary>
    /// A message held back because the HUD was missing, was tweening, or the unit build screen was
    /// open. Update re-sends it each frame until ShowMessage gets it through and clears it. Only
    /// one message is kept, so a second blocked message overwrites the first along with its
    /// options.
    /// </summary>
    string _waitingMessage = null;
    string _waitingOverride = null;
    bool _waitingUseAckbar = false;
    bool _waitingUsePoggle = false;

    /// <summary>
    /// The last message shown and its options, kept so ShowLastMessage can re-open the box.
    /// ClearLastMessage, Flush and OnMissionFinished reset the ID and override.
    /// </summary>
    string _lastMessageSent = null;
    string _lastOverrideSent = null;
    /// <summary>
    /// Real time of the last successful ShowMessage, returned by GetLastMessageTime. Flush resets
    /// it to 0.
    /// </summary>
    float _lastMessageTime = 0f;
    /// <summary>
    /// Real time of the last accepted box touch. Touches within 0.2 seconds of it are ignored.
    /// </summary>
    float _lastBoxCloseTime = 0f;
    bool _lastBoxAckbar = false;
    bool _lastBoxPoggle = false;

    /// <summary>
    /// Creates the dictionary before anything can register, then hides any box left in the HUD.
    /// HideMessage returns quietly if the HUD is not up yet.
    /// </summary>
    void Awake()
    {
        Instance = this;
        tutorialObjects = new Dictionary<string, TutorialObject>();
        HideMessage();
    }

    /// <summary>
    /// Returns to UNSET without calling OnExitState, so objects the current state enabled stay as
    /// they are. It also disarms the auto-close timer and drops both the pending and the last
    /// message. The debounce time and the stored box flags are left unchanged.
    /// </summary>
    public void Flush()
    {
        _state = STATE.UNSET;
        _tutorialBoxCloseTime = -1f;
        _lastMessageTime = 0f;
        _lastMessageSent = null;
        _lastOverrideSent = null;
        _waitingMessage = null;
        _waitingOverride = null;
    }

    /// <summary>
    /// The old state's exit actions run before _state changes, then the new state's entry actions
    /// run. Passing the current state again re-runs both, for example re-showing its message and
    /// re-enabling its objects.
    /// </summary>
    public void ChangeState(STATE newState)
    {
        OnExitState(_state);
        _state = newState;
        OnEnterState(_state);
    }

    // what to do when they touch the box
    public void OnTutorialBoxTouch()
    {

        // Debounce on real time, which keeps counting while Time.timeScale is 0. If a touch was
        // accepted at 10.0, one at 10.1 is ignored and one at 10.25 is accepted. The auto-close
        // call from Update goes through the same check.
        if (Time.realtimeSinceStartup < _lastBoxCloseTime + 0.2f)
        {
            return;
        }

        _lastBoxCloseTime = Time.realtimeSinceStartup;

        // States listed here chain to a follow-up state. Any other state only hides the box and
        // stays where it is.
        switch (_state)
        {
            case STATE.TUTORIAL_WELCOME:
                ChangeState(STATE.TUTORIAL_LEARN_WITH_ME);
                break;
            case STATE.TUTORIAL_LEARN_WITH_ME:
                ChangeState(STATE.TUTORIAL_MOVE);
                break;
            case STATE.TUTORIAL_COLLECT:
                ChangeState(STATE.TUTORIAL_KEEP_MOVING);
                break;
            case STATE.TUTORIAL_ESCORT:
                ChangeState(STATE.TUTORIAL_OPEN_THE_MAP);
                break;
            case STATE.MISSION5_UNDER_ATTACK:
                ChangeState(STATE.MISSION5_DEFEAT_ENEMY);
                break;
            case STATE.MISSION9_GATE_OPEN:
                ChangeState(STATE.MISSION_COMPLETE);
                break;
            case STATE.MISSION6_FIRSTCAP_EAST:
                ChangeState(STATE.MISSION6_CAP_THE_EAST);
                break;
            case STATE.MISSION6_FIRSTCAP_WEST:
                ChangeState(STATE.MISSION6_CAP_THE_WEST);
                break;
            case STATE.MISSION6_FIRSTCAP_NORTH:
                ChangeState(STATE.MISSION6_CAP_THE_NORTH);
                break;
            case STATE.MISSION7_BROKEN1:
                ChangeState(STATE.MISSION7_BROKEN2);
                break;
            case STATE.MISSION8_ESCAPE:
                ChangeState(STATE.MISSION8_RESCUE);
                break;
            case STATE.MISSION10_RESCUED5:
                ChangeState(STATE.MISSION10_RESCUEDALL);
                break;            
            case STATE.MISSION_G1_GATE_LOCKED:
                ChangeState(STATE.MISSION_G1_FIND_DROID);
                break;
            case STATE.MISSION_SB4_INTRO:
                ChangeState(STATE.MISSION_SB4_CAPTURE);
                break;
            // Failure ends the mission. ScreenOut(false) leads to mission select or the ranked
            // result screen, and the state drops to UNSET, which has no entry actions.
            case STATE.MISSION_FAILED:
                {
                    HideMessage();
                    ScreenOut(false);
                    ChangeState(TutorialSystem.STATE.UNSET);
                    break;
                }
            case STATE.MISSION_COMPLETE:
                {
                    // Runs the same test as on entry. On the prompt branch
                    // EvaluateMissionCompleteRequirements has not run yet, so both level8 stats
                    // still read false, the test passes again, and the chain goes to END_PROMPT1.
                    // On the other branch for TATOOINE_4 it has just set level8CompleteJedi or
                    // level8CompleteSith (heroicOrder 8), so this test fails and the mission fades
                    // out as a win.
                    bool beatMission1 = (AchievementSystem.Instance.stats.GetStatBoolean("level8CompleteJedi") || AchievementSystem.Instance.stats.GetStatBoolean("level8CompleteSith"));
                    if ((GlobalInGameData._pCurrentMission == MISSION.TATOOINE_4) && !beatMission1 && !GameDefines.IsPlanetImplemented(PLANET.GEONOSIS))
                    {
                        ChangeState(STATE.END_PROMPT1);
                    }
                    else
                    {
                        HideMessage();
                        ScreenOut(true);

                    }
                    break;                   

                }
            // Each end prompt advances on touch. END_PROMPT3 awards stars on entry, and its touch
            // hides the box and fades out as a win.
            case STATE.END_PROMPT1:
                    Debug.Log("P1");
                    ChangeState(STATE.END_PROMPT2);
                    break;
            case STATE.END_PROMPT2:
                    Debug.Log("P2");
                    ChangeState(STATE.END_PROMPT3);
                    break;
            case STATE.END_PROMPT3:
                    Debug.Log("P3");
                    HideMessage();
                    ScreenOut(true);
                    break;
            // Losing the droid shows its own paused message first; a touch then turns it into the
            // ordinary failure, with its star reset and fade.
            case STATE.MISSION_G2_LOST_THE_DROID:
                    ChangeState(STATE.MISSION_FAILED);
                    break;
            default:
                HideMessage();
                break;

        }                
    }

    /// <summary>
    /// Removes markers the leaving state put up, so the next state does not start with its
    /// predecessor's arrows. States without a case here leave whatever they enabled in place.
    /// </summary>
    void OnExitState(STATE oldState)
    {
        switch (oldState)
        {
            case STATE.TUTORIAL_MOVE:
                // The literal equals _cObjMoveArrow, so this undoes the EnableObject call made on
                // entering TUTORIAL_MOVE.
                DisableObject("TUTORIAL_MOVE_ARROW");
                break;
            case STATE.MISSION9_RETREAT:
                // Leaving the first retreat hands guidance to the palace marker.
                // MISSION9_GET_IN_PALACE disables that marker when it is left in turn.
                DisableObject(_cObjM9Retreat1a);
                DisableObject(_cObjM9Retreat1b);
                DisableObject(_cObjM9Retreat1c);
                EnableObject(_cObjM9GoToPalace);
                break;
            case STATE.MISSION9_RETREAT2:
                DisableObject(_cObjM9Retreat2a);
                DisableObject(_cObjM9Retreat2b);
                DisableObject(_cObjM9Retreat2c);
                DisableObject(_cObjM9Retreat2d);
                DisableObject(_cObjM9Retreat2e);
                break;
            case STATE.MISSION9_GET_IN_PALACE:
                DisableObject(_cObjM9GoToPalace);
                break;
            case STATE.TUTORIAL_ATTACK:
                DisableObject(_cObjAttackTarget);
                break;
            case STATE.TUTORIAL_KEEP_MOVING:
                DisableObject(_cObjKeepMovingArrow);
                break;
            case STATE.TUTORIAL_BUILD:
                DisableObject(_cObjBuildPoint);
                break;
        }
    }

    /// <summary>
    /// Most cases show one message and may toggle objects. The result cases also block movement and
    /// set Time.timeScale to 0. The box still auto-closes during the pause because its timer runs
    /// on real time.
    /// </summary>
    void OnEnterState(STATE newState)
    {               
        switch (newState)
        {
            case STATE.MISSION_COMPLETE:
                {
                    // Prompt branch, taken only for TATOOINE_4 when neither level8 completion stat
                    // is set and GEONOSIS is not implemented. Stars are not evaluated and the last
                    // message is kept; END_PROMPT3 does the evaluation later.
                    bool beatMission1 = (AchievementSystem.Instance.stats.GetStatBoolean("level8CompleteJedi") || AchievementSystem.Instance.stats.GetStatBoolean("level8CompleteSith"));
                    if ((GlobalInGameData._pCurrentMission == MISSION.TATOOINE_4) && !beatMission1 && !GameDefines.IsPlanetImplemented(PLANET.GEONOSIS))
                    {
                        ShowMessage(_cMissionComplete, null, false, false);                        
                        AllowMove(false);
                        Time.timeScale = 0f;
                        SoundManager.Instance.PlayOneShotSoundHud("hu_mission_complete");
                        
                    }
                    else
                    {
                        // Normal completion writes stars and stats now. It then clears the last
                        // message so ShowLastMessage cannot replay the result.
                        ShowMessage(_cMissionComplete, null, false, false);
                        AllowMove(false);
                        EvaluateMissionCompleteRequirements();
                        Time.timeScale = 0f;
                        SoundManager.Instance.PlayOneShotSoundHud("hu_mission_complete");
                        ClearLastMessage();
                    }
                    break;
                }

            case STATE.MISSION_FAILED_NO_PROMPT:
                {
                    // Clears all three star flags so a failed run awards nothing. ScreenOut(false)
                    // runs at once because there is no box to tap.
                    GlobalInGameData._pThisMissionStar1 = GlobalInGameData._pThisMissionStar2 = GlobalInGameData._pThisMissionStar3 = false;
                    AllowMove(false);
                    Time.timeScale = 0f;
                    ScreenOut(false);
                    SoundManager.Instance.PlayOneShotSoundHud("hu_mission_fail");
                    ClearLastMessage();
                }
                break;

            case STATE.MISSION_FAILED:
                {
                    // Stars are cleared here too, but the fade waits for a touch on the failure
                    // box or for its 2-second auto-close.
                    GlobalInGameData._pThisMissionStar1 = GlobalInGameData._pThisMissionStar2 = GlobalInGameData._pThisMissionStar3 = false;
                    ShowMessage(_cMissionFailed, null, false, false);                    
                    AllowMove(false);
                    Time.timeScale = 0f;
                    SoundManager.Instance.PlayOneShotSoundHud("hu_mission_fail");
                    ClearLastMessage();
                    break;
                }

            case STATE.TUTORIAL_WELCOME:
                // Movement stays blocked through the welcome and learn-with-me prompts until
                // TUTORIAL_MOVE turns it back on.
                ShowMessageAllegiance(_cWelcomeJedi, _cWelcomeSith, null);
				AllowMove( false );
				break;
			case STATE.TUTORIAL_LEARN_WITH_ME:                
				ShowMessage( _cLearnWithMe, null, false, false);
				break;
			case STATE.TUTORIAL_MOVE:
                ShowMessageDevice(_cMoveWeb, _cMoveMobile);
                AllowMove(true);		        
                EnableObject(_cObjMoveArrow);
				break;
			case STATE.TUTORIAL_ATTACK:
                ShowMessageDevice(_cAttackWeb, _cAttackMobile);
                EnableObject( _cObjAttackTarget );
				break;
			case STATE.TUTORIAL_COLLECT:
                ShowMessage(_cCollect, null, false, false);
				break;
			case STATE.TUTORIAL_KEEP_MOVING:
				ShowMessage( _cKeepMoving, null, false, false);
				EnableObject( _cObjKeepMovingArrow );
				break;
			case STATE.TUTORIAL_BUILD:
				ShowMessageDevice( _cBuildWeb, _cBuildMobile);
				EnableObject( _cObjBuildPoint );
				break;
			case STATE.TUTORIAL_FIND:
                ShowMessageAllegiance(_cFindJedi, _cFindSith, null);
				break;
			case STATE.TUTORIAL_ESCORT:
                ShowMessageAllegiance(_cEscortJedi, _cEscortSith, null);
				break;
			case STATE.TUTORIAL_OPEN_THE_MAP:
				ShowMessage( _cOpenTheMap, null, false, false);
                // Asks the HUD to flash its map button alongside the prompt.
                ScreenControllerHud.Instance._pMakeMapButtonFlash = true;
				break;
			case STATE.MISSION5_INTRO:
                ShowMessageAllegiance(_cMission5IntroJedi, _cMission5IntroSith, null);
				break;
			case STATE.MISSION5_FIND_DROID:
				ShowMessage( _cMission5FindDroid, null, false, false);
				break;
			case STATE.MISSION5_GET_TO_VAULT:
                ShowMessage(_cMission5UseTheDroid, null, false, false);
                EnableObject(_cObjM5RouteToVault);                
				break;
			case STATE.MISSION5_UNDER_ATTACK:
                ShowMessage(_cMission5UnderAttack, null, false, false);
				break;
			case STATE.MISSION5_DEFEAT_ENEMY:
                ShowMessageAllegiance(_cMission5DefeatJedi, _cMission5DefeatSith, null);
				break;
			case STATE.MISSION5_OPENED_VAULT:
				ShowMessage( _cMission5VaultOpen, null, false, false);
				break;
			case STATE.MISSION8_ESCAPE:
                ShowMessageAllegiance(_cMission8EscapeJedi, _cMission8EscapeSith, null);
				break;
			case STATE.MISSION8_RESCUE:
                ShowMessageAllegiance(_cMission8RescueJedi, _cMission8RescueSith, null);
				break;
			case STATE.MISSION10_ESCAPE:
				ShowMessage( _cMission10Escape, null, false, false);
				break;
			case STATE.MISSION10_RESCUED1:
				ShowMessage( _cMission10Rescued1, null, false, false);
				break;
			case STATE.MISSION10_RESCUED2:
				ShowMessage( _cMission10Rescued2, null, false, false);
				break;
			case STATE.MISSION10_RESCUED3:
				ShowMessage( _cMission10Rescued3, null, false, false);
				break;
			case STATE.MISSION10_RESCUED4:
				ShowMessage( _cMission10Rescued4, null, false, false);
				break;
			case STATE.MISSION10_RESCUED5:
				ShowMessage( _cMission10Rescued5, null, false, false);
                {
                    // Speed rescue test: scaled game time since level start, compared with the
                    // PLANET2_RESCUE_TIME stat. With a start of 30 and a limit of 400, reaching
                    // this state at 420 gives 390, which qualifies. Time.time stops while
                    // Time.timeScale is 0, so paused time is not counted.
                    float time = AchievementSystem.Instance.stats.GetStatFloat("PLANET2_RESCUE_TIME");
                    if ((Time.time - GlobalInGameData._pLevelStartTime) <= time)
                    {
                        AchievementSystem.Instance.stats.SetStatBoolean("planet2SpeedRescue", true);
                    }
                }
				break;
			case STATE.MISSION10_RESCUEDALL:
                // go to 8
                ShowMessageAllegiance(_cMission8EscapeJedi, _cMission8EscapeSith, null);				
				break;
			case STATE.MISSION6_CAP_THE_EAST:
                ShowMessage(_cMission6CapEast, null, false, false);
				break;
			case STATE.MISSION6_CAP_THE_WEST:
				ShowMessage( _cMission6CapWest, null, false, false);
				break;
			case STATE.MISSION6_CAP_THE_NORTH:
				ShowMessage( _cMission6CapNorth, null, false, false);
				break;
			case STATE.MISSION6_EAST_POINT_CAPPED:
                ShowMessage(_cMission6EastCapped, null, false, false);
                // Once a point is captured, its helper marker is turned off.
                DisableObject(_cObjM6HelperEast);
				break;
			case STATE.MISSION6_WEST_POINT_CAPPED:
                ShowMessage(_cMission6WestCapped, null, false, false);
                DisableObject(_cObjM6HelperWest);
				break;
			case STATE.MISSION6_NORTH_POINT_CAPPED:
				ShowMessage( _cMission6NorthCapped, null, false, false);
                DisableObject(_cObjM6HelperNorth);
				break;
			case STATE.MISSION6_EAST_UNDER_ATTACK:
				ShowMessage( _cMission6EastAttack, null, false, false);
				break;
			case STATE.MISSION6_WEST_UNDER_ATTACK:
				ShowMessage( _cMission6WestAttack, null, false, false);
				break;
			case STATE.MISSION6_NORTH_UNDER_ATTACK:
				ShowMessage( _cMission6NorthAttack, null, false, false);
				break;
            case STATE.MISSION6_CAP_ALL_THE_POINTS:
                ShowMessage(_cMission6CapAll, null, false, false);
                break;
			case STATE.MISSION6_FIRSTCAP_EAST:
				// The first capture shows the shared capture message and leaves only this
				// direction's helper on. A touch then moves to the matching CAP_THE_ state.
				ShowMessage( _cMission6PointCapped, null, false, false);
                EnableObject(_cObjM6HelperEast);
                DisableObject(_cObjM6HelperWest);
                DisableObject(_cObjM6HelperNorth);
				break;
			case STATE.MISSION6_FIRSTCAP_NORTH:
				ShowMessage( _cMission6PointCapped, null, false, false);
                EnableObject(_cObjM6HelperNorth);
                DisableObject(_cObjM6HelperEast);
                DisableObject(_cObjM6HelperWest);
				break;
			case STATE.MISSION6_FIRSTCAP_WEST:
				ShowMessage( _cMission6PointCapped, null, false, false);
                EnableObject(_cObjM6HelperWest);
                DisableObject(_cObjM6HelperEast);
                DisableObject(_cObjM6HelperNorth);
				break;
			case STATE.MISSION2_CHASE:
				ShowMessageAllegiance( _cMission2ChaseJedi, _cMission2ChaseSith, null);
				break;
			case STATE.MISSION2_RETREATING:
				ShowMessage( _cMission2Retreating, null, false, false);
				break;
			case STATE.MISSION2_TRAP:
                // Passes useAckbar as true, the only entry case in this method that does.
                ShowMessage(_cMission2Trap, null, true, false);
				break;
			case STATE.MISSION3_INTRO:
				 ShowMessage( _cMission3Intro, null, false, false);
				break;
			case STATE.MISSION3_HEALTH75:
				ShowMessage( _cMission3Health75, null, false, false);
				break;
			case STATE.MISSION3_HEALTH50:
				ShowMessage( _cMission3Health50, null, false, false);
				break;
			case STATE.MISSION3_HEALTH25:
                ShowMessage(_cMission3Health25, null, false, false);
				break;
			case STATE.MISSION3_10LEFT:
                ShowMessage(_cMission3Left10, null, false, false);
				break;
			case STATE.MISSION3_20LEFT:
				ShowMessage( _cMission3Left20, null, false, false);
				break;
			case STATE.MISSION3_30LEFT:
				ShowMessage( _cMission3Left30, null, false, false);
				break;
			case STATE.MISSION9_GATE_OPEN:
                ShowMessage(_cMission9GateOpen, null, false, false);
                // The achievement stat is set as soon as the gate-open prompt appears. A touch on
                // the prompt completes the mission.
                AchievementSystem.Instance.stats.SetStatBoolean("planet2Shortcut", true);
				break;
            case STATE.MISSION9_FIND_ME:
                ShowMessage(_cMission9FindMe, null, false, false);
                // Turns on the trigger used to take the character to the palace.
                EnableObject(_cObjM9TakeToTrig);
                break;
            case STATE.MISSION9_TAKE_ME_TO_JABBA:
				ShowMessage( _cMission9TakeMeToJabba, null, false, false);
				EnableObject( _cObjM9GoToPalace );
				break;
			case STATE.MISSION9_RETREAT:
				ShowMessage( _cMission9Retreat, null, false, false);				
				break;
			case STATE.MISSION9_RETREAT2:
				ShowMessage( _cMission9Retreat, null, false, false);
				EnableObject(_cObjM9Retreat2a);
				EnableObject(_cObjM9Retreat2b);
				EnableObject(_cObjM9Retreat2c);
				EnableObject(_cObjM9Retreat2d);
				EnableObject(_cObjM9Retreat2e);
				break;
			case STATE.MISSION9_GET_IN_PALACE:
				ShowMessage( _cMission9GetToPalace, null, false, false);
	            break;
			case STATE.MISSION7_FIND_WATTO:
				ShowMessage( _cMission7FindWatto, null, false, false);
				break;
			case STATE.MISSION7_DEFEND_WATTO:
				ShowMessage( _cMission7DefendWatto, null, false, false);
				break;
			case STATE.MISSION7_FOLLOW_WATTO:
				ShowMessage( _cMission7FollowWatto, null, false, false);
				// Both commands go out as ExecuteObjectOrder messages to the registered objects.
				// IDs that are not registered are skipped.
				IssueCommandToObject( _cObjM7MakeWattoMove );
				IssueCommandToObject( _cObjM7MakeWattoMoveObjChange );
				break;
			case STATE.MISSION7_FIXED:
				ShowMessage( _cMission7Fixed, null, false, false);	
				break;
			case STATE.MISSION7_BROKEN1:
				ShowMessage( _cMission7Broken1, null, false, false);
				break;
			case STATE.MISSION7_BROKEN2:
				ShowMessage( _cMission7Broken2, null, false, false);
				break;
			case STATE.TURN_BACK:
                ShowMessageAllegiance(_cTurnBackJedi, _cTurnBackSith, null);
				break;
			case STATE.THREEPIO_FOUND:
                ShowMessage(_cThreepioFound, null, false, false);
				break;
			case STATE.PILOT_RESCUED:
				ShowMessage( _cPilotRescued, null, false, false);
				break;

            case STATE.END_PROMPT1:
                ShowMessage(_cEndPrompt1, null, false, false);
                break;

            case STATE.END_PROMPT2:
                ShowMessage(_cEndPrompt2, null, false, false);
                break;

            case STATE.END_PROMPT3:
                ShowMessage(_cEndPrompt3, null, false, false);
                // On the prompt path, stars are evaluated here after the end prompts instead of on
                // entering MISSION_COMPLETE. The game is already paused, so elapsed time is
                // measured up to the pause.
                EvaluateMissionCompleteRequirements();
                ClearLastMessage();
                break;
            case STATE.MISSION_G3_WAVE1:
				// Wave prompts pass usePoggle as true, which ShowTutorialBox receives as its
				// second flag.
				ShowMessage( _cMissionG3Wave1, null, false, true);
				StartSpawnOnObject( _cObjG3JediWave1, _cObjG3SithWave1 );
				// The rancor spawner has a single ID for both sides, so it uses the single-ID
				// overload.
				StartSpawnOnObject( _cObjG3Rancor );
				break;
			case STATE.MISSION_G3_INTRO:
				ShowMessageAllegiance( _cMissionG3IntroJedi, _cMissionG3IntroSith, null);
				break;
			case STATE.MISSION_G3_WAVE2:
				ShowMessage( _cMissionG3Wave2, null, false, true);
				StartSpawnOnObject( _cObjG3JediWave2, _cObjG3SithWave2 );
				break;
			case STATE.MISSION_G3_WAVE3:
				ShowMessage( _cMissionG3Wave3, null, false, true);
				StartSpawnOnObject( _cObjG3JediWave3, _cObjG3SithWave3 );
				break;
			case STATE.MISSION_G3_WAVE4:
				ShowMessage( _cMissionG3Wave4, null, false, true);
				StartSpawnOnObject( _cObjG3JediWave4, _cObjG3SithWave4 );
				break;
			case STATE.MISSION_G3_WAVE5:
				ShowMessage( _cMissionG3Wave5, null, false, true);
				StartSpawnOnObject( _cObjG3JediWave5, _cObjG3SithWave5 );
				break;
			case STATE.MISSION_G3_WAVE6:
				ShowMessage( _cMissionG3Wave6, null, false, true);
				// The final wave starts three spawners together, each chosen by allegiance.
				StartSpawnOnObject( _cObjG3JediWave6A, _cObjG3SithWave6A );
				StartSpawnOnObject( _cObjG3JediWave6B, _cObjG3SithWave6B );
				StartSpawnOnObject( _cObjG3JediWave6C, _cObjG3SithWave6C );
				break;
			case STATE.MISSION_G1_INTRO:
				ShowMessageAllegiance( _cMissionG1IntroJedi, _cMissionG1IntroSith, null);
				break;
			case STATE.MISSION_G1_CAPPED:
				ShowMessage( _cMissionG1Capped, null, false, false);
				break;
			case STATE.MISSION_G1_CAPTURE:
				ShowMessage( _cMissionG1Capture, null, false, false);
				DisableObject( _cObjG1ToBuild );
				break;
			case STATE.MISSION_G1_FIND_DROID:
				ShowMessage( _cMissionG1FindDroid, null, false, false);
				break;
			case STATE.MISSION_G1_GATE_LOCKED:
				ShowMessage( _cMissionG1Locked, null, false, false);
				// A locked gate clears the retreat and exit markers and points the player at the
				// build marker instead.
				DisableObject( _cObjG1Retreat );
				DisableObject( _cObjG1ToExit );
				EnableObject( _cObjG1ToBuild );
				break;
			case STATE.MISSION_G1_GET_TO_THE_GATE:
				ShowMessage( _cMissionG1GetToGate, null, false, false);
				EnableObject( _cObjG1ToExit );
				DisableObject( _cObjG1ToBuild );
				break;
			case STATE.MISSION_G1_LOST:
				ShowMessage( _cMissionG1Lost, null, false, false);
				break;
			case STATE.MISSION_G1_POGGLE:
				ShowMessage( _cMissionG1Poggle, null, false, false);
				break;
			case STATE.MISSION_G1_REINFORCE:
				ShowMessage( _cMissionG1Reinforce, null, false, false);
				break;
			case STATE.MISSION_G1_RETREAT:
				ShowMessage( _cMissionG1Retreat, null, false, false);
				EnableObject( _cObjG1Retreat );
				break;
			case STATE.MISSION_SB1_INTRO:
				ShowMessageAllegiance( _cMission12IntroJedi, _cMission12IntroSith, null);
				break;			
			case STATE.MISSION_SB2_INTRO:
				ShowMessageAllegiance( _cMission13IntroJedi, _cMission13IntroSith, null);
				break;
			case STATE.MISSION_SB3_INTRO:
				ShowMessageAllegiance( _cMission14IntroJedi, _cMission14IntroSith, null);
				break;	
			case STATE.MISSION_SB4_INTRO:
				ShowMessageAllegiance( _cMission15IntroJedi, _cMission15IntroSith, null);
				break;
			case STATE.MISSION_SB4_CAPTURE:
				ShowMessage( _cMission15Capture, null, false, false);
				break;
			case STATE.MISSION_SB4_CAPPED:
				// SB4 capture and loss reuse the G1 message IDs.
				ShowMessage( _cMissionG1Capped, null, false, false);
				break;
			case STATE.MISSION_SB4_LOST:
				ShowMessage( _cMissionG1Lost, null, false, false);
				break;
			case STATE.MISSION_G2_INTRO:
				ShowMessageAllegiance( _cMissionG2IntroJedi, _cMissionG2IntroSith, null);
				break;
			case STATE.MISSION_G2_FIND_HELP:
				ShowMessage( _cMissionG2Help, null, false, false);
				break;
			case STATE.MISSION_G2_DROID_FOUND:
				ShowMessage( _cMissionG2DroidFound, null, false, false);
				break;
			case STATE.MISSION_G1_RUN_DROIDS:
				ShowMessage( _cMissionG1RunDroids, null, false, false);
				break;
			case STATE.MISSION_G1_BUILD_A_DROID:
				ShowMessage( _cMissionG1BuildADroid, null, false, false);
				break;
			case STATE.MISSION_G2_LOST_THE_DROID:
				ShowMessage( _cMissionG2LostDroid, null, false, false);
				// Pauses and blocks movement like the other result states, but stars are kept
				// until the follow-up failure clears them.
				AllowMove( false );
				Time.timeScale = 0f;
				break;

            case STATE.MISSION_FINAL_DEFEAT_WAVES:
                ShowMessage(_cMissionFinalDefeatWaves, null, false, false);
                break;
        }

    }

    /// <summary>
    /// Allow the player to do things that aren't moving - building widgets, upgrading characters, etc...
    /// </summary>
    public bool StateAllowsHudInteraction() 
    {
        // Logs the current state on every call.
        Debug.Log("StateAllowsHudInteraction = "+  _state);

        // HUD use needs an active camera. If that camera has a fade, the fade must not be running
        // and its visibility must be exactly 1; a camera without a fade passes this check.
        if (GlobalInGameData._pActiveCamera == null || GlobalInGameData._pActiveCamera._pCameraFade != null) 
        {

            if  (GlobalInGameData._pActiveCamera == null)
            {
                return false;
            }
            else if (GlobalInGameData._pActiveCamera._pCameraFade.IsFading())
            {
                return false;
            }
            else if (GlobalInGameData._pActiveCamera._pCameraFade.visibility != 1)
            {
                return false;
            }
        }

        // The end prompts and the result states refuse interaction; every other state, UNSET
        // included, allows it.
        switch(_state)
		{
		case STATE.END_PROMPT1:
		case STATE.END_PROMPT2:
		case STATE.END_PROMPT3:
        case STATE.MISSION_COMPLETE:
        case STATE.MISSION_FAILED:
        case STATE.MISSION_FAILED_NO_PROMPT:
            Debug.Log("No interraction allowed");           
            return false;
            
        default:
            return true;
        }
    }

    /// <summary>
    /// Writes the shared movement flag. OnMissionFinished turns it back on.
    /// </summary>
    void AllowMove(bool allow)
    {
        GlobalInGameData._pCanMove = allow;
    }

	/// <summary>
	/// Returns quietly when the HUD does not exist yet, as can happen during Awake.
	/// </summary>
	void HideMessage()
    {
        if (ScreenControllerHud.Instance == null)
        {
            return;
        }
        ScreenControllerHud.Instance.HideTutorialBox();
	}

    /// <summary>
    /// Picks the Jedi or Sith ID by player allegiance; any other allegiance value shows nothing.
    /// Both paths use the default box flags.
    /// </summary>
    void ShowMessageAllegiance(string messageIDJedi, string messageIDSith, string rootOverride = null)
    {
        switch(ActorAllegiance._pPlayerAllegiance)
        {
            case ALLEGIANCE.JEDI:
                ShowMessage(messageIDJedi, rootOverride);
                break;
            case ALLEGIANCE.SITH:
                ShowMessage(messageIDSith, rootOverride);
                break;
        }
    }
    
    void ShowMessageDevice(string messageIDWeb, string messageIDMobile)
    {
        ShowMessage(messageIDMobile);
    }

	/// <summary>
	/// Ends the mission. It stops sound effects, then fades the active camera out and runs the win
	/// or fail continuation from the fade callback, or calls that continuation directly when the
	/// camera has no fade. With no active camera it returns before stopping sounds or changing
	/// screens.
	/// </summary>
	void ScreenOut( bool won )
	{
        if (GlobalInGameData._pActiveCamera == null)
        {
            return;
        }

        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.StopAllSFX();
        }

        if (GlobalInGameData._pActiveCamera._pCameraFade != null)
        {

            if (won)
            {
                GlobalInGameData._pActiveCamera._pCameraFade.FadeOut(0, WaitForFlowChangeWin);
            }
            else
            {
                GlobalInGameData._pActiveCamera._pCameraFade.FadeOut(0, WaitForFlowChangeFail);
            }
        }
        else
        {
            if (won)
            {
                WaitForFlowChangeWin();
            }
            else
            {
                WaitForFlowChangeFail();
            }
 
        }
	}

	/// <summary>
	/// Both continuations first tidy up through OnMissionFinished. A ranked run goes to
	/// MiniLevel_Result for either outcome; otherwise a win goes to GameResults_Win.
	/// </summary>
	void WaitForFlowChangeWin()
	{
        OnMissionFinished();

        if (GlobalInGameData._pIsMonitoringRank)
        {
            ScreenController.CheckAndFollowLink("MiniLevel_Result");
        }
        else
        {
		    ScreenController.CheckAndFollowLink( "GameResults_Win" );
        }
	}

	/// <summary>
	/// A failure outside ranked play returns to MissionSelect.
	/// </summary>
	void WaitForFlowChangeFail()
	{
        OnMissionFinished();

        if (GlobalInGameData._pIsMonitoringRank)
        {
            ScreenController.CheckAndFollowLink("MiniLevel_Result");
        }
        else
        {
            ScreenController.CheckAndFollowLink("MissionSelect");
	    }
	}

	#region MONO
	
    void Update( )
	{
        // Retries a held message every frame. ShowMessage either shows it and clears
        // _waitingMessage, or stores it again.
        if (_waitingMessage != null)
        {
            ShowMessage(_waitingMessage, _waitingOverride, _waitingUseAckbar, _waitingUsePoggle);
        }

        // Once real time passes the armed moment, the timer is disarmed first and the box is then
        // treated as touched, so chained prompts advance by themselves. Disarming comes first
        // because the touch can reach ShowMessage and arm a new timer that must survive. A message
        // shown at real time 50 closes after 70; MISSION_COMPLETE shown at 50 closes after 52.
        if (_tutorialBoxCloseTime != -1f && Time.realtimeSinceStartup > _tutorialBoxCloseTime)
        {
            _tutorialBoxCloseTime = -1f;
            OnTutorialBoxTouch();
        }
	}
	#endregion
	
	#region TUTORIAL_INTERFACE

    /// <summary>
    /// Re-opens the box with the last message and its options; after ClearLastMessage or Flush it
    /// does nothing. Showing re-arms the 20-second timer, so a re-shown chained prompt can advance
    /// on its own again.
    /// </summary>
    public void ShowLastMessage()
    {
        if (_lastMessageSent == null)
        {
            return;
        }
        Debug.Log("Re-showing message: " + _lastMessageSent);

        ShowMessage(_lastMessageSent, _lastOverrideSent, _lastBoxAckbar, _lastBoxPoggle);
    }

    /// <summary>
    /// Only the ID and override are cleared. The stored box flags are overwritten by the next
    /// successful ShowMessage.
    /// </summary>
    public void ClearLastMessage()
    {
        _lastMessageSent = null;
        _lastOverrideSent = null;
    }

    void ShowMessage(string messageID, string rootOverride = null, bool useAckbar = false, bool usePoggle = false)
    {
        // Holds the message instead of showing it while the HUD is absent or mid-tween. The held
        // message's options are stored with it so the retry from Update matches the original call.
        if (ScreenControllerHud.Instance == null || ScreenControllerHud.Instance.gameObject == null || ScreenControllerHud.Instance.IsTweening())
        {
            _waitingMessage = messageID;
            _waitingOverride = rootOverride;
            _waitingUseAckbar = useAckbar;
            _waitingUsePoggle = usePoggle;
            return;
        }

        // Also holds the message while the flow is on UnitBuildScreen, so the prompt appears after
        // that screen is left.
        if (Facades<FlowFacade>.Instance.CurrentLocation == "UnitBuildScreen")
        {
            _waitingMessage = messageID;
            _waitingOverride = rootOverride;
            _waitingUseAckbar = useAckbar;
            _waitingUsePoggle = usePoggle;
            return;
        }

        // Clearing the pending message here stops Update from showing it again next frame.
        _waitingMessage = null;
		ScreenControllerHud.Instance.ShowTutorialBox(useAckbar, usePoggle);
        // Tries GAME/ plus the ID first, then the bare ID. TUTORIAL_COLLECT is looked up as
        // GAME/TUTORIAL_COLLECT and, if that yields nothing, as TUTORIAL_COLLECT. If both lookups
        // are empty, the box is shown with empty text.
        string localisedMessage = Facades<LocalisationFacade>.Instance.GetStringOrEmpty("GAME/" + messageID);
        if (string.IsNullOrEmpty(localisedMessage))
        {
            localisedMessage = Facades<LocalisationFacade>.Instance.GetStringOrEmpty(messageID);
        }

        ScreenControllerHud.Instance.SetTutorialText(localisedMessage, rootOverride);
        // Remembered only after a successful show, so a held message is never replayed by
        // ShowLastMessage before it has appeared.
        _lastMessageSent = messageID;
        _lastOverrideSent = rootOverride;
        _lastBoxAckbar = useAckbar;
        _lastBoxPoggle = usePoggle;

        // Every shown message arms the auto-close timer: 20 seconds of real time by default.
        _tutorialBoxCloseTime = Time.realtimeSinceStartup + 20f;

        // The comparison is on the ID, so any state showing MISSION_COMPLETE or MISSION_FAILED
        // gets the 2-second timer. The touch handling that fades out then runs 2 seconds after the
        // result appears.
        if (messageID == _cMissionComplete || messageID == _cMissionFailed)
        {
            _tutorialBoxCloseTime = Time.realtimeSinceStartup + 2f;
        }

        _lastMessageTime = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Real time of the last message that reached the HUD; 0 after Flush or before any message.
    /// </summary>
    public float GetLastMessageTime()
    {
        return _lastMessageTime;
    }

    public void RegisterTutorialObject(TutorialObject other)
    {
        // A later object with the same objectID replaces the earlier one. Awake must already have
        // created the dictionary.
        tutorialObjects[other.objectID] = other;
    }

    public void EnableObject(string objectID)
    {
        // Unregistered IDs are ignored, so states can name objects that a scene does not contain.
        // DisableObject and StartSpawnOnObject follow the same rule.
        if (tutorialObjects.ContainsKey(objectID))
        {
            tutorialObjects[objectID].Enable(true);
        }
    }

    public void StartSpawnOnObject(string objectIDJedi, string objectIDSith)
    {
        // Chooses the Jedi or Sith spawner by allegiance; any other allegiance starts nothing.
        switch(ActorAllegiance._pPlayerAllegiance)
        {
            case ALLEGIANCE.JEDI:
                StartSpawnOnObject(objectIDJedi);
                break;
            case ALLEGIANCE.SITH:
                StartSpawnOnObject(objectIDSith);
                break;
        }
    }

    public void StartSpawnOnObject(string objectID)
    {
        if (tutorialObjects.ContainsKey(objectID))
        {
            // The SpawnController must sit on the same GameObject as the registered
            // TutorialObject; otherwise a warning is logged and nothing spawns.
            SpawnController spawner = tutorialObjects[objectID].GetComponent<SpawnController>();
            if (spawner != null)
            {
                spawner.BeginSpawning();
            }
            else
            {
                Debug.LogWarning("TutorialSystem::StartSpawnOnObject - Couldn't Spawn: " + objectID);
            }
        }
    }

    public void IssueCommandToObject(string objectID)
    {
        if (tutorialObjects.ContainsKey(objectID))
        {
            // DontRequireReceiver means no error is raised when no component on the object handles
            // ExecuteObjectOrder.
            tutorialObjects[objectID].gameObject.SendMessage("ExecuteObjectOrder", SendMessageOptions.DontRequireReceiver);
        }
    }

    public void DisableObject(string objectID)
    {
        if (tutorialObjects.ContainsKey(objectID))
        {
            tutorialObjects[objectID].Enable(false);
        }
    }

    /// <summary>
    /// Sets this run's star flags per mission, then writes completion and star stats under keys
    /// built from heroicOrder and allegiance. It never sets a star flag to false; the failure
    /// states are where the flags are cleared.
    /// </summary>
    void EvaluateMissionCompleteRequirements()
    {
        Debug.Log("EVALUATE MISSION COMPLETE REQS!");

        string completeName = null;
        string star1Name = null;
        string star2Name = null;
        string star3Name = null;
        int heroicOrder = 0;
        switch (GlobalInGameData._pCurrentMission)
        {
            // Time-limited stars compare scaled game time since level start with a stat limit.
            // With a start of 12, a current time of 200 and a limit of 240, the elapsed 188 is at
            // most 240, so star 3 is earned.
            case MISSION.CORUSCANT_1:
                
                heroicOrder = 1;
                GlobalInGameData._pThisMissionStar1 = true;
                GlobalInGameData._pThisMissionStar2 = true;
                {
                    float time = AchievementSystem.Instance.stats.GetStatFloat("PLANET1_TUTORIAL_STAR_TIME");
                    if ((Time.time - GlobalInGameData._pLevelStartTime) <= time)
                    {
                        GlobalInGameData._pThisMissionStar3 = true;
                    }
                }
                break;
            case MISSION.CORUSCANT_2:
               
                heroicOrder = 2;
                GlobalInGameData._pThisMissionStar1 = true;
                {
                    float time = AchievementSystem.Instance.stats.GetStatFloat("PLANET1_MISSION2_STAR_TIME");
                    if ((Time.time - GlobalInGameData._pLevelStartTime) <= time)
                    {
                        GlobalInGameData._pThisMissionStar3 = true;
                    }
                }
                break;
            case MISSION.CORUSCANT_3:
                
                heroicOrder = 3;
                GlobalInGameData._pThisMissionStar1 = true;
                {
                    // Star 3 needs currency at least equal to the stat value; an equal amount
                    // counts.
                    int value = AchievementSystem.Instance.stats.GetStatInteger("PLANET1_MISSION3_STAR_STUD_NUM");
                   
                    if (GlobalInGameData._pCurrency >= value)
                    {
                        GlobalInGameData._pThisMissionStar3 = true;
                    }
                }
                break;
            case MISSION.CORUSCANT_4:
                
                heroicOrder = 4;
                GlobalInGameData._pThisMissionStar1 = true;
                break;
            case MISSION.TATOOINE_1:
                
                heroicOrder = 5;
                GlobalInGameData._pThisMissionStar1 = true;
                {
                    float time = AchievementSystem.Instance.stats.GetStatFloat("PLANET2_MISSION1_STAR_TIME");
                    if ((Time.time - GlobalInGameData._pLevelStartTime) <= time)
                    {
                        GlobalInGameData._pThisMissionStar3 = true;
                    }
                }                
                break;
            case MISSION.TATOOINE_2:
                
                heroicOrder = 6;
                GlobalInGameData._pThisMissionStar1 = true;
                break;
            case MISSION.TATOOINE_3:
                
                heroicOrder = 7;
                GlobalInGameData._pThisMissionStar1 = true;
                {
                    float time = AchievementSystem.Instance.stats.GetStatFloat("PLANET2_DOOR_TIME");
                    if ((Time.time - GlobalInGameData._pLevelStartTime) <= time)
                    {
                        GlobalInGameData._pThisMissionStar3 = true;
                    }
                }
                break;
			case MISSION.TATOOINE_4:
                
                heroicOrder = 8;
                GlobalInGameData._pThisMissionStar1 = true;
                // Star 2 needs exactly 5 hostages saved this mission.
                if (GlobalInGameData._pHostagesSavedThisMission == 5)
                {
                    GlobalInGameData._pThisMissionStar2 = true;
                }
                break;
            case MISSION.GEONOSIS_1:
                
                heroicOrder = 9;
                GlobalInGameData._pThisMissionStar1 = true;
                {
                    float time = AchievementSystem.Instance.stats.GetStatFloat("PLANET3_MISSION1_STAR_TIME");
                    if ((Time.time - GlobalInGameData._pLevelStartTime) <= time)
                    {
                        GlobalInGameData._pThisMissionStar3 = true;
                    }
                }
                break;
            case MISSION.GEONOSIS_2:
                
                heroicOrder = 10;
                GlobalInGameData._pThisMissionStar1 = true;
                {
                    float time = AchievementSystem.Instance.stats.GetStatFloat("PLANET3_MISSION2_STAR_TIME");
                    if ((Time.time - GlobalInGameData._pLevelStartTime) <= time)
                    {
                        GlobalInGameData._pThisMissionStar3 = true;
                    }
                }
                break;
            case MISSION.GEONOSIS_3:
                
                heroicOrder = 11;
                GlobalInGameData._pThisMissionStar1 = true;

                // Star 2 here needs the player never to have built during the mission.
                if (!GlobalInGameData._pHasBuilt)
                {
                    GlobalInGameData._pThisMissionStar2 = true;
                }

                {
                    float time = AchievementSystem.Instance.stats.GetStatFloat("PLANET3_MISSION3_STAR_TIME");

                    if ((Time.time - GlobalInGameData._pLevelStartTime) <= time)
                    {
                        GlobalInGameData._pThisMissionStar3 = true;
                    }
                }

                // Planet 3 achievements
                if (!GlobalInGameData._pPlayerWasKilledThisMission)
                {
                    AchievementSystem.Instance.stats.SetStatBoolean("planet3ArenaSurvivor", true);
                }

                if (!GlobalInGameData._pPlayerUsedBuildPointToHeal)
                {
                    AchievementSystem.Instance.stats.SetStatBoolean("planet3ArenaHeal", true);
                }

                break;
            case MISSION.CORUSCANT2_1:
                
                heroicOrder = 12;
                GlobalInGameData._pThisMissionStar1 = true;
                // Star 2 needs no mines tripped this mission.
                if (GlobalInGameData._pMinesTrippedThisMission == 0)
                {
                    GlobalInGameData._pThisMissionStar2 = true;
                }
                break;
            case MISSION.CORUSCANT2_2:
                
                heroicOrder = 13;
                GlobalInGameData._pThisMissionStar1 = true;
                break;
            case MISSION.CORUSCANT2_3:
                
                heroicOrder = 14;
                GlobalInGameData._pThisMissionStar1 = true;
                {
                    // In CORUSCANT2_3 and CORUSCANT2_4 the time limit awards star 2, not star 3.
                    float time = AchievementSystem.Instance.stats.GetStatFloat("PLANET4_MISSION3_STAR_TIME");
                    if ((Time.time - GlobalInGameData._pLevelStartTime) <= time)
                    {
                        GlobalInGameData._pThisMissionStar2 = true;
                    }
                }

                if (!GlobalInGameData._pTookElectricDamageInUpscrollingShooter)
                {
                    AchievementSystem.Instance.stats.SetStatBoolean("planet4Jek14NoDamage", true);
                }
                break;
            case MISSION.CORUSCANT2_4:
                
                heroicOrder = 15;
                GlobalInGameData._pThisMissionStar1 = true;
                {
                    float time = AchievementSystem.Instance.stats.GetStatFloat("PLANET4_MISSION4_STAR_TIME");
                    if ((Time.time - GlobalInGameData._pLevelStartTime) <= time)
                    {
                        GlobalInGameData._pThisMissionStar2 = true;
                    }
                }

                // The no-wipe achievement needs a wipe count of zero.
                if (GlobalInGameData._pNumWipesThisMission == 0)
                {
                    AchievementSystem.Instance.stats.SetStatBoolean("planet4FinalNoWipe", true);
                }
                break;
            // Unlisted missions earn no stars here and keep heroicOrder 0, so the keys below
            // become level0CompleteJedi and so on.
            default:
                Debug.Log("No win conditions specified for mission: " + GlobalInGameData._pCurrentMission);
                break;
        }

        Debug.Log("Mission Index: " + GlobalInGameData._pCurrentMission);
        // Key example: TATOOINE_4 played as Sith gives level8CompleteSith, and level8Star1Sith to
        // level8Star3Sith. Any allegiance other than JEDI takes the Sith names.
        completeName = ActorAllegiance._pPlayerAllegiance == ALLEGIANCE.JEDI ? "level" + heroicOrder + "CompleteJedi" : "level" + heroicOrder + "CompleteSith";
        star1Name = ActorAllegiance._pPlayerAllegiance == ALLEGIANCE.JEDI ? "level" + heroicOrder + "Star1Jedi" : "level" + heroicOrder + "Star1Sith";
        star2Name = ActorAllegiance._pPlayerAllegiance == ALLEGIANCE.JEDI ? "level" + heroicOrder + "Star2Jedi" : "level" + heroicOrder + "Star2Sith";
        star3Name = ActorAllegiance._pPlayerAllegiance == ALLEGIANCE.JEDI ? "level" + heroicOrder + "Star3Jedi" : "level" + heroicOrder + "Star3Sith";

        Debug.Log("Level Complete Name: " + completeName);
        Debug.Log("Star 1: " + star1Name);
        Debug.Log("Star 2: " + star2Name);
        Debug.Log("Star 3: " + star3Name);

        // Completion is stored on every call, whether or not any star was earned.
        AchievementSystem.Instance.stats.SetStatBoolean(completeName, true);

        if (GlobalInGameData._pThisMissionStar1)
        {
            // The tracking metric fires only when the star stat was not set before, so a repeat
            // run logs nothing new. The stat is then set either way.
            if (!AchievementSystem.Instance.stats.GetStatBoolean(star1Name))
            {
                Facades<TrackingFacade>.Instance.setMetricData("objective", star1Name);
                Facades<TrackingFacade>.Instance.LogCustomMetric("UnlockObjective");
            }
            AchievementSystem.Instance.stats.SetStatBoolean(star1Name, true);
        }
        
        if (GlobalInGameData._pThisMissionStar2)
        {
            if (!AchievementSystem.Instance.stats.GetStatBoolean(star2Name))
            {
                Facades<TrackingFacade>.Instance.setMetricData("objective", star2Name);
                Facades<TrackingFacade>.Instance.LogCustomMetric("UnlockObjective");
            }
            AchievementSystem.Instance.stats.SetStatBoolean(star2Name, true);
        }

        if (GlobalInGameData._pThisMissionStar3)
        {
            if (!AchievementSystem.Instance.stats.GetStatBoolean(star3Name))
            {
                Facades<TrackingFacade>.Instance.setMetricData("objective", star3Name);
                Facades<TrackingFacade>.Instance.LogCustomMetric("UnlockObjective");
            }
            AchievementSystem.Instance.stats.SetStatBoolean(star3Name, true);
        }
    }

    /// <summary>
    /// Runs from both fade continuations. It restores movement, forgets the last message, and tells
    /// a ScriptCoreController found by its defined object name that the level ended, passing false.
    /// If that object or component is missing, nothing more happens.
    /// </summary>
    void OnMissionFinished()
    {
        AllowMove(true);
        _lastMessageSent = null;
        _lastOverrideSent = null;

        // inform the combat system in this level, if there is one
        GameObject firstCombat = GameObject.Find(GlobalDefines.GameDefines._cNameScriptCoreController);
        if (firstCombat != null)
        {
            ScriptCoreController sc = firstCombat.GetComponent<ScriptCoreController>();
            if (sc != null)
            {
                sc.OnLevelFinish(false);
            }
            firstCombat = null;
            sc = null;

        }
    }


	#endregion
}
