/*
 * Manages a game unit that pairs a pooled Character model with a brain and a NavMeshAgent.
 * CreateActor takes an actor from ActorPool and positions it. Awake registers the actor in a
 * static list with a sequential id. Initialise pulls a Character from CharacterPool, reads tuning
 * values from the character-type data neuron in OnSetUpCharacter, and then builds the brain. Each
 * Update sets up the agent on first use, runs the brain and re-evaluates move permission, and each
 * FixedUpdate measures velocity and turns the facing. TakeDamage applies mission and cheat rules
 * and calls OnDeath at zero health, which notifies the squad, plays effects, returns the actor to
 * the pool and tells the spawn controller.
 */
using System.Collections.Generic;
using UnityEngine;

public class Actor : MonoBehaviour
{
    public enum melee { RANCOR_BITE = 2 } // melee attack ids requested of the brain
    /// <summary>
    /// Keys of child nodes looked up under the character-type data neuron, mostly in
    /// OnSetUpCharacter; the behaviour key is read in CreateAndInitialiseBrain.
    /// </summary>
    private static readonly string _cDataNodeName_Allegiance = "allegiance";
    private static readonly string _cDataNodeName_AngVelLook = "angVelLook";
    private static readonly string _cDataNodeName_ArrivalRange = "arrivalRange";
    private static readonly string _cDataNodeName_BehaveData = "behaviourData";
    private static readonly string _cDataNodeName_CameraTier = "cameraTier";
    private static readonly string _cDataNodeName_DeathEffectPrefab = "deathEffectPrefabName";
    private static readonly string _cDataNodeName_DeathSoundEffect = "deathSoundEffectNames";
    private static readonly string _cDataNodeName_Group = "group";
    private static readonly string _cDataNodeName_LifeMax = "lifeMax";
    private static readonly string _cDataNodeName_Scale = "scale";
    private static readonly string _cDataNodeName_Speed = "speed";
    private static readonly string _cDataNodeName_RankOffset = "rankOffset";
    private static readonly string _cDataNodeName_ReflectionChance_Lazer = "reflectionChanceLazer";
    private static readonly string _cDataNodeName_ReflectionAngle_Lazer = "reflectionAngleLazer";

    /// <summary>
    /// Source of _idActor values, handed out in Awake; it only ever increments, so an id is not
    /// reused when an actor is destroyed.
    /// </summary>
    private static int _nextIdActor = 0;
    /// <summary>
    /// Gizmo flag read in OnDrawGizmos: colours the actor green or red by partial camera
    /// visibility.
    /// </summary>
    private static bool _debugRenderVisibility = false;
    /// <summary>
    /// Gizmo flag read in OnDrawGizmos: draws a line to the brain's current target.
    /// </summary>
    private static bool _debugRenderTargets = true;
    protected static readonly float _cDebugSphereRadius = 0.2f;
    /// <summary>
    /// In up-scrolling shooter mode, _pSpeedMax returns this for player-squad actors in place of
    /// their data speed and rank multiplier.
    /// </summary>
    private const float _cUpScrollingShooterPlayerMaxSpeed = 12f;

    /// <summary>
    /// Inspector overrides: any of the three behaviours other than USE_DEFAULT is pushed onto the
    /// brain after it initialises, and a set group is handed to VogonConstructorScriptEnter.
    /// </summary>
    public bool _brainDebugRender = false;
    public BrainsAndBehaviours.BEHAVIOUR _behaviourMove = BrainsAndBehaviours.BEHAVIOUR.USE_DEFAULT;
    public BrainsAndBehaviours.BEHAVIOUR _behaviourAttack = BrainsAndBehaviours.BEHAVIOUR.USE_DEFAULT;
    public BrainsAndBehaviours.BEHAVIOUR _behaviourMisc = BrainsAndBehaviours.BEHAVIOUR.USE_DEFAULT;
    public PathNodeGroup _initialVcsGroup = null;

    /// <summary>
    /// Distance ahead of the look origin at which look-at points are placed; only the direction to
    /// the point is used, so the exact value just keeps the point clear of the origin.
    /// </summary>
    protected const float _cLookAtPosOffset = 5f;

    /// <summary>
    /// Every Actor that has run Awake. Entries leave only in OnDestroy, not in Shutdown, so pooled
    /// and inactive actors stay listed and callers must check _pIsAlive.
    /// </summary>
    private static List<Actor> _actors = new List<Actor>();
    public static List<Actor> _pListActors { get { return _actors; } }

    protected bool _alive = true;
    protected bool _createLifeBar = true;
    protected bool _isChildActor = false;
    protected bool _navMeshAgentSetUp = false;
    /// <summary>
    /// Written by UpdateInCameraView from the character's visibility test; the Part flag asks for
    /// partial visibility, the Full flag for full visibility.
    /// </summary>
    protected bool _isInCameraViewPart = false;
    protected bool _isInCameraViewFull = false;
    protected GlobalDefines.CLASS _class = GlobalDefines.CLASS.INVALID_CLASS;
    protected GlobalDefines.GROUP _group = GlobalDefines.GROUP.INVALID_GROUP;
    protected float _angVelLook = 0;
    /// <summary>
    /// Filled by the data lookups in SetUpCharacter and CreateAndInitialiseBrain; SetUpCharacter
    /// clears it again once OnSetUpCharacter has read it.
    /// </summary>
    protected DeepThought.Neuron _initDataNeuron = null;
    /// <summary>
    /// Position at the end of the previous FixedUpdate; used to derive velocity when there is no
    /// NavMeshAgent.
    /// </summary>
    protected Vector3 _actorLastForward = default(Vector3);
    protected Vector3 _actorLastPos = default(Vector3);
    protected Vector3 _actorVelocity = default(Vector3);
    /// <summary>
    /// The look-at point the actor actually faces; UpdateLookAtPos turns it toward
    /// _lookAtPosDesired at _angVelLook radians per second.
    /// </summary>
    protected Vector3 _lookAtPosActual = default(Vector3);
    protected Vector3 _lookAtPosDesired = default(Vector3);
    /// <summary>
    /// Local position the character is pinned back to on every FixedUpdate; SetUpCharacter resets
    /// it to zero.
    /// </summary>
    protected Vector3 _characterOffset = default(Vector3);
    /// <summary>
    /// Scratch vectors reused by UpdateLookAtPos for the desired and actual look directions.
    /// </summary>
    protected Vector3 _dummyVec1 = default(Vector3);
    protected Vector3 _dummyVec2 = default(Vector3);
    protected Character _character = null;
    protected Transform _lookOrigin = null;
    protected GameObject _dummyObj = null;
    protected NavMeshAgent _navMeshAgent = null;
    protected GameDataFacade _gameData = null;
    /// <summary>
    /// Created by CreateBrainForActorTypeClass, shut down and nulled in Shutdown, and killed in
    /// OnDestroy.
    /// </summary>
    protected BrainsAndBehaviours.BrainActorBase _brain = null;

    public int _pIdActor { get { return _idActor; } }
    /// <summary>
    /// -1 until Awake registers the actor.
    /// </summary>
    private int _idActor = -1;
    /// <summary>
    /// Index passed back to the spawn controller when the actor dies or despawns.
    /// </summary>
    private int _spawnPoint = -1;
    /// <summary>
    /// Read from data in OnSetUpCharacter; 1 when the data has no entry.
    /// </summary>
    private int _cameraTier = 1;
    /// <summary>
    /// True when a character type was already set before Awake; Start registers such actors with
    /// the pool as manually placed.
    /// </summary>
    private bool _manuallyPlaced = false;
    /// <summary>
    /// Movement state driven by UpdateMovePermisstions: permission to move, a queued order waiting
    /// for that permission, and whether the actor is within arrival range of its destination.
    /// </summary>
    private bool _isAllowedToMove = false;
    private bool _waitingToMove = false;
    private bool _isAtCurrentDestination = false;
    private bool _firstUpdate = true;
    private float _healthMaxBase = 0;
    private float _healthCurrent = 0;
    /// <summary>
    /// Multiplier on incoming damage in TakeDamage: 1 takes full damage, 0 takes none.
    /// OnSetUpCharacter resets it to 1.
    /// </summary>
    private float _damageReduction = 1;
    private float _speedBase = 0;
    private float _arrivalRange = 0;
    private float _scale = 0;
    private float _reflectChangeLazer = 0;
    private float _reflectAngleLazer = 0;
    private float _rankOffset = 0;
    /// <summary>
    /// Set to _cInvalidString when the data has no prefab name, which is what _pHasDeathEffects
    /// tests.
    /// </summary>
    private string _deathEffectPrefabName = null;
    private List<string> _deathSoundEffectNames = null;
    /// <summary>
    /// Destination of the last move order. Vector3.zero is read as unset by Start and CreateActor,
    /// which then use the actor's own position.
    /// </summary>
    private Vector3 _currentIssuedDestination = default(Vector3);
    private Lifebar _lifebar = null;
    /// <summary>
    /// The character's target transform; _pTargetPos falls back to the actor's position while this
    /// is null.
    /// </summary>
    private Transform _targetMarker = null;
    /// <summary>
    /// USE_DEFAULT lets OnSetUpCharacter apply the allegiance named in the character data.
    /// </summary>
    private GlobalDefines.ALLEGIANCE _allegiance = GlobalDefines.ALLEGIANCE.USE_DEFAULT;
    /// <summary>
    /// Triggers the actor is currently inside; each is told of the death when the spawn controller
    /// is notified.
    /// </summary>
    private List<TriggerBase> _inTriggers = new List<TriggerBase>();
    private SpawnController _spawnController = null;

    [SerializeField]
    private GlobalDefines.CHARACTER _characterType = GlobalDefines.CHARACTER.INVALID_CHARACTER; // use as flag for dynamically spawned too
    /// <summary>
    /// Character type held before the latest change; written by FreeCharacter and SetUpCharacter.
    /// </summary>
    private GlobalDefines.CHARACTER _characterTypeLast = GlobalDefines.CHARACTER.INVALID_CHARACTER;
    
    /// <summary>
    /// Child actors registered with RegisterChildActor; OnDeath kills each one and clears the list.
    /// </summary>
    private List<ActorChildChar> _childrenActors = null;
    
    public GlobalDefines.CLASS _pClass { get { return _class; } }
    public GlobalDefines.GROUP _pGroup { get { return _group; } }
    public int _pCameraTier { get { return _cameraTier; } }
    public float _pScale { get { return _scale; } }
    /// <summary>
    /// AI-squad actors reflect less often: a data chance of 0.4 becomes 0.3.
    /// </summary>
    public float _pReflectChanceLazer { get { return ActorAllegiance.IsUsingAiSquad(_pAllegiance) ? _reflectChangeLazer * 0.75f : _reflectChangeLazer; } }
    public float _pReflectAngleLazer { get { return _reflectAngleLazer; } }
    public float _pArrivalRange { get { return _arrivalRange; } }
    /// <summary>
    /// Requires the GameObject to be active as well, so a pooled, deactivated actor reads as not
    /// alive even while _alive is still true.
    /// </summary>
    public virtual bool _pIsAlive { get { return _alive && gameObject.activeInHierarchy; } }
    /// <summary>
    /// Compares velocity with zero using a tolerance of 1e-5 through IsApproximately.
    /// </summary>
    public bool _pIsMoving { get { return !GlobalDefines.GameDefines.IsApproximately(_actorVelocity, Vector3.zero, 1e-5f); } }
    public bool _pIsInCameraViewPart { get { return _isInCameraViewPart; } }
    public bool _pIsInCameraViewFull { get { return _isInCameraViewFull; } }
    public bool _pIsAtCurrentDestination { get { return _isAtCurrentDestination; } }
    public bool _pIsChildActor { get { return _isChildActor; } }
    public bool _pHasChildrenActors { get { return _childrenActors != null && _childrenActors.Count > 0; } }
    public Vector3 _pVelocity { get { return _actorVelocity; } }
    /// <summary>
    /// Current health over _pHealthMax, for example 30 of 120 gives 0.25. With a max of 0 the float
    /// division gives NaN or infinity.
    /// </summary>
    public float _pHealthNormalised { get { return _pHealth / _pHealthMax; } }
    public float _pSquadRankOffset { get { return _rankOffset; } }
    public float _pDamageReduction { get { return _damageReduction; } set { _damageReduction = value; } }
    
    /// <summary>
    /// Player-squad actors get three times their data health, then the rank health multiplier for
    /// their group: a base of 100 with a multiplier of 1.5 gives 450. Other actors get the base
    /// unchanged.
    /// </summary>
    public float _pHealthMax
    {
        get {
            float hp = _healthMaxBase;
            if(ActorAllegiance.IsUsingPlayerSquad(_pAllegiance))
            {
                hp *= 3;
                hp *= GlobalInGameData.GetRankMultiplier(GlobalDefines.RANK_EFFECT.HEALTH, _pGroup);
            }

            return hp;
        }
    }

    public float _pHealth
    {
        get { return _healthCurrent; }
        // Clamps negative values to zero and pushes the new ratio to the lifebar, so each health
        // change updates the bar.
        set {
            _healthCurrent = value < 0 ? 0 : value;
            if(_lifebar != null) { _lifebar.SetHealth(_pHealthNormalised); }
        }
    }

    /// <summary>
    /// Only player-squad actors are changed. In shooter mode they get the fixed 12; otherwise the
    /// data speed is scaled by the rank speed multiplier, so a base of 5 with a multiplier of 1.2
    /// gives 6.
    /// </summary>
    public float _pSpeedMax
    {
        get {
            if (GlobalInGameData._pUpScrollingShooter)
            {
                return ActorAllegiance.IsUsingPlayerSquad(_pAllegiance) ? _cUpScrollingShooterPlayerMaxSpeed : _speedBase;
            }
            else
            {
                return ActorAllegiance.IsUsingPlayerSquad(_pAllegiance) ? _speedBase * GlobalInGameData.GetRankMultiplier(GlobalDefines.RANK_EFFECT.SPEED, _pGroup) : _speedBase;
            }
        }
    }

    /// <summary>
    /// Ratio of squared speeds, not of speeds: moving at 3 with a max of 6 gives 9 / 36 = 0.25, not
    /// 0.5. It returns 0 whenever _pIsMoving is false.
    /// </summary>
    public float _pSpeedNormalised
    {
        get {
            if (!_pIsMoving) { return 0; }
            return _pVelocity.sqrMagnitude / (_pSpeedMax * _pSpeedMax);
        }
    }

    public Character _pCharacter { get { return _character; } }
    public BrainsAndBehaviours.BrainActorBase _pBrain { get { return _brain; } }
    public NavMeshAgent _pNavMeshAgent { get { return _navMeshAgent; } }
    /// <summary>
    /// Uses the animated look origin when one was set from the character, otherwise the target
    /// position.
    /// </summary>
    public virtual Vector3 _pLookOrigin { get { return _lookOrigin != null ? _lookOrigin.position : _pTargetPos; } }
    public bool _pHasTarget { get { return _brain == null ? false : _brain._pHasTarget; } }
    public bool _pHasTargetValid { get { return _brain == null ? false : _brain._pHasTargetValid; } }
    /// <summary>
    /// The getter measures from the look origin to the actual look-at point. The setter places a
    /// desired point 5 units along the normalised direction, so the actor turns to it over later
    /// frames.
    /// </summary>
    public virtual Vector3 _pLookAtDir { get { return (_pLookAtPos - _pLookOrigin).normalized; } set { _pLookAtPos = _pLookOrigin + value.normalized * _cLookAtPosOffset; } }
    /// <summary>
    /// The getter and setter use different fields: reading gives where the actor faces now, writing
    /// only sets where it should turn to.
    /// </summary>
    public Vector3 _pLookAtPos { get { return _lookAtPosActual; } set { _lookAtPosDesired = value; } }
    public Vector3 _pTargetPos { get { return _targetMarker != null ? _targetMarker.position : transform.position; } }
    /// <summary>
    /// FreeCharacter returns the current character under the old type before the new type is
    /// stored, and Initialise then rebuilds character, brain and health for the new type.
    /// </summary>
    public GlobalDefines.CHARACTER _pCharacterType { get {return _characterType; } set { FreeCharacter(); _characterType = value; Initialise(); } }
    
    /// <summary>
    /// Derived from allegiance on every access, so it changes as soon as _allegiance changes.
    /// </summary>
    public SquadBase _pSquad
    {
        get
        {
            if(ActorAllegiance.IsUsingPlayerSquad(_pAllegiance)) { return SquadPlayer._pInstance; }
            else if(ActorAllegiance.IsUsingAiSquad(_pAllegiance)) { return SquadAi._pInstance; }
            return null;
        }
    }

    public virtual GlobalDefines.ALLEGIANCE _pAllegiance
    {
        get { return _allegiance; }
        // The old squad must be left before _allegiance changes, because _pSquad is worked out
        // from it; the new squad is joined afterwards. Health is then reset to the max for the new
        // allegiance, since _pHealthMax depends on the squad.
        set {
            if(_pSquad != null) { _pSquad.RemoveMember(_pIdActor); } // leave old squad
            _allegiance = value;
            if(_pSquad != null) { _pSquad.AddMember(this); } // join new squad

            _pHealth = _pHealthMax;
            if (_lifebar != null)
            {
                // && binds tighter than ||, so each mission or allegiance condition applies only
                // to the character type on its own line. The bar is shown for the player's
                // allegiance and for the listed types when their conditions hold, and hidden for
                // all others.
                if (_allegiance == ActorAllegiance._pPlayerAllegiance ||
                    _pCharacterType == GlobalDefines.CHARACTER.DUMMY_XWING ||
                    _pCharacterType == GlobalDefines.CHARACTER.DUMMY_TIE_FIGHTER ||
                    _pCharacterType == GlobalDefines.CHARACTER.GREVIOUS && _pAllegiance != GlobalDefines.ALLEGIANCE.NEUTRAL ||
                    _pCharacterType == GlobalDefines.CHARACTER.OBI_WAN && _pAllegiance != GlobalDefines.ALLEGIANCE.NEUTRAL ||
                    _pCharacterType == GlobalDefines.CHARACTER.JEK_14_STARFIGHTER && _pAllegiance != GlobalDefines.ALLEGIANCE.NEUTRAL ||
                    _pCharacterType == GlobalDefines.CHARACTER.JEK_14 && _pAllegiance != GlobalDefines.ALLEGIANCE.NEUTRAL && GlobalInGameData._pCurrentMission != GlobalDefines.MISSION.CORUSCANT2_4 ||
                    _pCharacterType == GlobalDefines.CHARACTER.YODA && _pAllegiance != GlobalDefines.ALLEGIANCE.NEUTRAL ||
                    _pCharacterType == GlobalDefines.CHARACTER.ANAKIN_CW && _pAllegiance != GlobalDefines.ALLEGIANCE.NEUTRAL ||
                    _pCharacterType == GlobalDefines.CHARACTER.CAD_BANE && _pAllegiance != GlobalDefines.ALLEGIANCE.NEUTRAL ||
                    _pCharacterType == GlobalDefines.CHARACTER.JANGO_FETT && _pAllegiance != GlobalDefines.ALLEGIANCE.NEUTRAL ||
                    _pCharacterType == GlobalDefines.CHARACTER.DOOKU && _pAllegiance != GlobalDefines.ALLEGIANCE.NEUTRAL ||
                    _pCharacterType == GlobalDefines.CHARACTER.MACE_WINDU && _pAllegiance != GlobalDefines.ALLEGIANCE.NEUTRAL ||
                    _pCharacterType == GlobalDefines.CHARACTER.ARTOO && _pAllegiance == GlobalDefines.ALLEGIANCE.NEUTRAL && GlobalInGameData._pCurrentMission == GlobalDefines.MISSION.GEONOSIS_2 ||
                    _pCharacterType == GlobalDefines.CHARACTER.R5K6 && _pAllegiance == GlobalDefines.ALLEGIANCE.NEUTRAL && GlobalInGameData._pCurrentMission == GlobalDefines.MISSION.GEONOSIS_2 ||
                    _pCharacterType == GlobalDefines.CHARACTER.JABBA_DOOR)
                {
                    _lifebar.SetEnabled(true);
                    _lifebar.health = _pHealthNormalised;
                    
                    // Without a lifebar anchor, the height is 1 plus the vertical half-size of the
                    // first mesh and skinned renderers found: half-sizes of 0.8 and 0.5 place the
                    // bar 2.3 units up.
                    if (_character.lifebarPosition == null)
                    {
                        float offset = 0;
                        MeshRenderer meshRenderer = _character.GetComponentInChildren<MeshRenderer>();
                        if (meshRenderer) { offset += meshRenderer.bounds.extents.y; }

                        SkinnedMeshRenderer skinnedRenderer = _character.GetComponentInChildren<SkinnedMeshRenderer>();
                        if (skinnedRenderer) { offset += skinnedRenderer.bounds.extents.y; }

                        _lifebar.transform.localPosition = Vector3.up * (1f + offset);
                    }
                    else
                    {
                        _lifebar.transform.localPosition = LifebarLocalPosition();
                    }
                }
                else
                {
                    _lifebar.SetEnabled(false);
                }
            }

            // Tells the character about the new allegiance, and turns its click collider off only
            // for actors on the player's own allegiance.
            if(_pCharacter != null)
            {
                _pCharacter.OnAllegianceChange(_allegiance);

                if(_pCharacter.clickCollider != null)
                {
                    _pCharacter.clickCollider.enabled = !(_allegiance == ActorAllegiance._pPlayerAllegiance);
                }
            }
        }
    }

    /// <summary>
    /// Death effects exist unless OnSetUpCharacter stored the invalid-string marker because the
    /// data had no prefab name.
    /// </summary>
    protected bool _pHasDeathEffects { get { return _deathEffectPrefabName != GlobalDefines.GameDefines._cInvalidString; } }

    /// <summary>
    /// Spawns at the given position with identity rotation, no spawn controller and no allegiance
    /// overrides.
    /// </summary>
    static public Actor CreateActor(GlobalDefines.CHARACTER charType, Vector3 position)
    {
        return CreateActor(charType, position, Quaternion.identity, null, 0, false, false, false);
    }

    /// <summary>
    /// ActorPool supplies the actor for the class that maps to the character type. When the pool
    /// yields nothing, the method returns null before any field is touched.
    /// </summary>
    static public Actor CreateActor(GlobalDefines.CHARACTER charType, Vector3 position, Quaternion rotation, SpawnController spawnController, int spawnPoint, bool makeNeutral, bool forceOppositeAllegiance, bool forcePlayerAllegiance)
    {
        Actor actor = null;
        ActorPool._pInstance.GetActorOfType(GlobalDefines.GameDefines.GetClassTypeFromCharacterType(charType), charType, ref actor);
        if(actor == null) { return null; }

        actor.transform.position = position;
        actor._actorLastPos = position;
        actor.transform.forward = rotation * Vector3.forward;
        // The setter only sets the desired point; the actual point is set directly on the next
        // line so the actor does not turn from a stale direction on its first frame.
        actor._pLookAtDir = actor.transform.forward;
        actor._lookAtPosActual = actor._pLookOrigin + (actor.transform.forward * _cLookAtPosOffset);
        actor._spawnController = spawnController;
        actor._spawnPoint = spawnPoint;
        // The allegiance flags are applied in order, so later ones win: with both makeNeutral and
        // forcePlayerAllegiance set, the actor ends on the player's side. Each assignment moves
        // squads and resets health.
        if(makeNeutral) { actor._pAllegiance = GlobalDefines.ALLEGIANCE.NEUTRAL; }
        if(forceOppositeAllegiance)
        {
            // Picks the side opposite the player: JEDI when the player is SITH or any other value,
            // SITH when the player is JEDI.
            if(ActorAllegiance._pPlayerAllegiance == GlobalDefines.ALLEGIANCE.JEDI) { actor._pAllegiance = GlobalDefines.ALLEGIANCE.SITH; }
            else { actor._pAllegiance = GlobalDefines.ALLEGIANCE.JEDI; }
        }
        if(forcePlayerAllegiance) { actor._pAllegiance = ActorAllegiance._pPlayerAllegiance;  actor._pHealth = actor._pHealthMax; }
        // Neutral actors and actors without a stored destination start with their spawn position
        // as destination, so UpdateMovePermisstions does not send them toward the world origin.
        if(makeNeutral || actor._currentIssuedDestination == Vector3.zero) {actor._currentIssuedDestination = actor.transform.position; }
        if(actor._pBrain != null) {actor._pBrain._pHomePosition = position;}
        // Activated last, after position, look and allegiance are in place, so _pIsAlive turns
        // true only on a fully placed actor.
        actor.gameObject.SetActive(true);

        return actor;
    }

    /// <summary>
    /// Linear search of the registry that skips destroyed entries. When no id matches it returns
    /// false and leaves foundActor unchanged.
    /// </summary>
    static public bool FindActor(int idActor, ref Actor foundActor)
    {
        foreach(Actor curActor in _pListActors)
        {
            if(curActor == null) { continue; }
            if(curActor._idActor == idActor)
            {
                foundActor = curActor;
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Only actors that are alive and active go back to the pool; inactive ones are assumed to be
    /// pooled already.
    /// </summary>
    static public void FreeAllActors()
    {
        foreach(Actor curActor in _pListActors)
        {
            if(curActor == null) { continue; }
            if(curActor._pIsAlive)
            {
                ActorPool._pInstance.FreeActorOfType(curActor._class, curActor._pIdActor);
            } 
        }
    }

    protected virtual void Awake()
    {
        // Dummy targets drop any inspector character type so that they are not counted as manually
        // placed.
        if(_class == GlobalDefines.CLASS.DUMMY_TARGET)
        {
            _characterType = GlobalDefines.CHARACTER.INVALID_CHARACTER;
        }

        _manuallyPlaced = _characterType != GlobalDefines.CHARACTER.INVALID_CHARACTER;
        // The Contains guard ensures an actor gets only one id even if Awake runs again.
        if(!_actors.Contains(this)) { _actors.Add(this); _idActor = _nextIdActor++; }
        
        // Loads the Lifebar resource once and parents it at the actor's origin; Initialise and the
        // allegiance setter move it later.
        if(_createLifeBar && _lifebar == null)
        {
            GameObject newLifebar = Instantiate(Resources.Load("Lifebar")) as GameObject;
            _lifebar = newLifebar.GetComponent<Lifebar>();
            _lifebar.transform.parent = transform;
            _lifebar.transform.localPosition = Vector3.zero;
        }
    }

    protected virtual void Start()
    {
        // Falls back to the placed position when no destination was issued before Start.
        if(_currentIssuedDestination == Vector3.zero) { _currentIssuedDestination = transform.position; }
        // Manually placed, non-child actors are handed to the pool along with whether they are
        // currently alive.
        if(_manuallyPlaced && !_pIsChildActor) { ActorPool._pInstance.AddManuallyPlacedActor(this, _pIsAlive); }
    }

    /// <summary>
    /// Order matters: the character comes first because OnSetUpCharacter loads the data the brain
    /// and health depend on, and health is set after that, once _healthMaxBase is known.
    /// </summary>
    public virtual void Initialise()
    {
        _gameData = Facades<GameDataFacade>.Instance;
        _alive = true;
        _firstUpdate = true;
        _navMeshAgentSetUp = false;
        _isAllowedToMove = false;
        
        SetUpCharacter(_characterType, true); // using supplied custom char type or debug one if debugging
        CreateAndInitialiseBrain();

        _pHealth = _pHealthMax;
        _actorLastForward = gameObject.transform.forward;

        if(_character != null)
        {
            _character.transform.position = transform.position;

            if(_character.lifebarPosition != null && _lifebar != null)
            {
                _lifebar.transform.localPosition = LifebarLocalPosition();
            }
        }
    }

    /// <summary>
    /// Movement is stopped while _alive is still true, because StopAllMovement returns early for
    /// actors that are not alive. Resetting allegiance to USE_DEFAULT removes the actor from its
    /// squad and lets the next setup apply the data allegiance.
    /// </summary>
    public virtual void Shutdown()
    {
        if(_brain != null)
        {
            _brain.ShutDown();
            _brain = null;
        }
        StopAllMovement(true);
        _alive = false;
        _isInCameraViewPart = false;
        _navMeshAgentSetUp = false;
        FreeCharacter();
        _pAllegiance = GlobalDefines.ALLEGIANCE.USE_DEFAULT;
        _currentIssuedDestination = Vector3.zero;

        if (transform.childCount > 0)
        {
            Actor actor = null;
            Transform t = null;

            // Iterates backwards because clearing a child's parent removes it from the child list
            // and shifts the indices that come after it.
            for (int i = transform.childCount - 1; i >= 0; i--)
            {
                t = transform.GetChild(i);
                if(t == null) { continue; }
                if(t.gameObject == null) { continue; }
                // The lifebar is matched by name and kept under the actor; every other child is
                // detached.
                if(_lifebar != null && _lifebar.gameObject.name == t.gameObject.name) { continue; } // dont let the lifebar become a parentless orphan heh

                t.parent = null; // maintain proper world-space position LOL 

                actor = t.gameObject.GetComponent<Actor>();
                if(actor != null)
                {
                    Debug.Log("Actor:Shutdown - Actor we are freeing has Actor child, Name: " + t.gameObject.name + "  Class: " + actor._pClass.ToString());
                    // Child actors are returned to their pool, while other children are only
                    // detached and logged.
                    ActorPool._pInstance.FreeActorOfType(actor._pClass, actor._pIdActor);
                }
                else
                {
                    Debug.Log("Actor:Shutdown - Actor we are freeing has child, freeing them now too. Parent: " + gameObject.name + " Child: " + t.gameObject.name);
                }

            }
            actor = null;
            t = null;
        }
    }

    // The character's offset plus the lifebar point's offset from the character, turned into the actor's axes.
    private Vector3 LifebarLocalPosition()
    {
        Vector3 characterToLifebar = _character.lifebarPosition.position - _character.transform.position;
        // Only rotation is undone: InverseTransformDirection ignores the actor's scale, so the
        // offset keeps its world length.
        return _characterOffset + transform.InverseTransformDirection(characterToLifebar);
    }

    /// <summary>
    /// Called by Initialise after the character is set up. It reads the behaviourData child into
    /// the brain before Initialise, then pushes inspector behaviour overrides and the initial group
    /// on top of the data behaviours.
    /// </summary>
    private void CreateAndInitialiseBrain()
    {
        CreateBrainForActorTypeClass();
        if(_brain != null)
        {
            if(_gameData.LookUpCharacterTypeDataNeuron(_characterType, out _initDataNeuron))
            {
                GlobalDefines.GameDefines._globalDummyNeuron = _initDataNeuron.tryGetChild(_cDataNodeName_BehaveData);

                if (GlobalDefines.GameDefines._globalDummyNeuron != null) { _brain._pBehaveDataNeuron = GlobalDefines.GameDefines._globalDummyNeuron; }
                else { Debug.LogWarning("Actor::CreateAndInitialiseBrain - could not find behaviour child in character type neuron. Type: " + _characterType); }
            }

            _brain.Initialise();

            if(_behaviourMove != BrainsAndBehaviours.BEHAVIOUR.USE_DEFAULT) { _brain.PushBehaviour(_behaviourMove, BrainsAndBehaviours.BTYPE.MOVE); }
            if(_behaviourAttack != BrainsAndBehaviours.BEHAVIOUR.USE_DEFAULT) { _brain.PushBehaviour(_behaviourAttack, BrainsAndBehaviours.BTYPE.ATTACK); }
            if(_behaviourMisc != BrainsAndBehaviours.BEHAVIOUR.USE_DEFAULT) { _brain.PushBehaviour(_behaviourMisc, BrainsAndBehaviours.BTYPE.MISC); }
            if(_initialVcsGroup != null) { _brain.VogonConstructorScriptEnter(ref _initialVcsGroup); }
        }
    }

    /// <summary>
    /// Virtual: a subclass can create a specialised brain here, and the base only creates one when
    /// none exists yet.
    /// </summary>
    protected virtual void CreateBrainForActorTypeClass()
    {
        if(_brain == null) { _brain = new BrainsAndBehaviours.BrainActorBase(this); }
    }
    
    // call on despawn or death, but not on point change
    public void NotifySpawnControllerOfDeathOrDespawn()
    {
        // Both the spawn point and the triggers are notified only when a spawn controller is set;
        // clearing it afterwards makes a second call do nothing.
        if(_spawnController != null)
        {
            _spawnController.NotifyOfDeath(_spawnPoint);
            for (int i = 0; i < _inTriggers.Count; i++)
            {
                _inTriggers[i].NotifyOfDeath(_idActor);
            }
            _inTriggers.Clear();
            _spawnController = null;
        }
    }

    /// <summary>
    /// Order matters: the squad and brain hear of the death before the actor is returned to the
    /// pool, and the spawn controller is notified last.
    /// </summary>
    protected virtual void OnDeath()
    {
        if(_pSquad != null) { _pSquad.OnSquadMemberDeath(_pIdActor); }
        // Counts a kill only for AI-squad actors that are not child actors, so parts of a larger
        // unit do not add extra kills.
        if(ActorAllegiance.IsUsingAiSquad(_pAllegiance) && !_pIsChildActor) { GlobalInGameData._pKillCount += 1; } // count kills
        
        if(_brain != null) { _brain.OnOwnerDeath(); }

        if(_character != null)
        {
            // AI-squad and collateral actors drop pickups; all other characters drop duds and mark
            // the player as killed this mission.
            if(ActorAllegiance.IsUsingAiSquad(_pAllegiance) || _pClass == GlobalDefines.CLASS.COLLATERAL) { _character.SpawnPickups(); }
            else { _character.SpawnDuds(); GlobalInGameData._pPlayerWasKilledThisMission = true; }
        }

        if(_pHasDeathEffects) { PrefabPool.Instance.GetObject(_deathEffectPrefabName, _pTargetPos, Quaternion.identity); }
        if(_deathSoundEffectNames != null)
        {
            int numSounds = _deathSoundEffectNames.Count;
            if(numSounds > 0)
            {
                // Picks one name uniformly; Random.Range with int bounds excludes the upper bound,
                // so the index stays within the list.
                int randomIndex = UnityEngine.Random.Range(0, numSounds);
                SoundManager.Instance.PlayOneShot3DSound(_deathSoundEffectNames[randomIndex], transform.position);
            }
        }
        
        // Child-class actors are not freed here; their parent's death handles them.
        if(_pClass != GlobalDefines.CLASS.CHILD) { ActorPool._pInstance.FreeActorOfType(_class, _idActor); }

        if(_pHasChildrenActors)
        {
            foreach(ActorChildChar child in _childrenActors)
            {
                if(child == null) { continue; }
                child.OnDeath(); // care infinite recursion
            }
            _childrenActors.Clear();
        }

        NotifySpawnControllerOfDeathOrDespawn();
    }

    protected virtual void OnDestroy()
    {
        if(_brain != null) { _brain.Kill(); }
        ActorPool._pInstance.FreeActorOfType(_class, _idActor); // just in case we are being removed prematurely
        _actors.Remove(this);
    }

    /// <summary>
    /// Returns at once for inactive or dead actors. The agent is set up on the first living frame,
    /// and the brain runs before permissions are updated.
    /// </summary>
    protected virtual void Update()
    {
        if(!_pIsAlive) { return; }

        if(_firstUpdate) { _firstUpdate = false; }
        if(!_navMeshAgentSetUp) { SetUpNavMeshAgent(); }

        if(_brain != null) { _brain.Update(); }

        UpdateMovePermisstions(); // after brain update so that destinations issued this frame are taken into account
        UpdateInCameraView();
    } 

    protected virtual void FixedUpdate()
    {
        if(!_pIsAlive) { return; }

        if(_character != null)
        {
            // Keeps the character at its offset with no local rotation, so the actor transform
            // alone sets position and facing.
            if(_character.transform.localPosition != _characterOffset) { _character.transform.localPosition = _characterOffset; }
            _character.transform.localRotation = Quaternion.Euler(Vector3.zero);
        }

        if(_navMeshAgent != null) { _actorVelocity = _navMeshAgent.velocity; }
        else
        {
            // Without an agent, velocity comes from the position change over the fixed step:
            // moving 0.1 units with a fixed step of 0.02 s gives 5 units per second.
            _actorVelocity = transform.position - _actorLastPos;
            _actorVelocity *= 1/Time.fixedDeltaTime;
        }

        UpdateOrientation();
        UpdateLookAtPos();

        if(_brain != null) { _brain.FixedUpdate(); }

        // Stored after the brain's FixedUpdate so the next step measures from this step's final
        // position.
        _actorLastPos = transform.position;
        _actorLastForward = transform.forward;
    }

    /// <summary>
    /// Turns the actual look direction toward the desired one by at most _angVelLook × deltaTime
    /// radians per call. The default of 3.15 rad/s at 60 frames per second gives about 0.0525 rad,
    /// roughly 3°, per call.
    /// </summary>
    protected virtual void UpdateLookAtPos()
    {
        _dummyVec1 = (_lookAtPosDesired - _pLookOrigin).normalized;
        _dummyVec2 = (_lookAtPosActual - _pLookOrigin).normalized;

        if(_dummyVec1 != _dummyVec2)
        {
            _dummyVec2 = Vector3.RotateTowards(_dummyVec2, _dummyVec1, _angVelLook*Time.deltaTime, 0);
        }

        // Flattens the direction to the horizontal plane so the actor only yaws. A desired point
        // straight above or below the origin leaves a zero vector here.
        _dummyVec2.y = 0;
        _dummyVec2.Normalize();
        _lookAtPosActual = _pLookOrigin + (_dummyVec2 * _cLookAtPosOffset);
        _lookAtPosActual.y = _pLookOrigin.y;
        if(_dummyVec2 != Vector3.zero) { transform.forward = _dummyVec2; } // gotta be careful for 0 vectors as unity actually normalises these (ie it makes them a 1 for some reason)
    }

    /// <summary>
    /// Empty hook for subclasses, called in FixedUpdate before the look-at update.
    /// </summary>
    protected virtual void UpdateOrientation()
    {
    }

    /// <summary>
    /// Handles three transitions. A queued order is sent once moving is allowed. Losing permission
    /// while the agent still wants to move stops it and re-targets its current spot. Regaining
    /// permission away from the destination re-sends the order.
    /// </summary>
    protected virtual void UpdateMovePermisstions()
    {
        bool wasAllowedToMove = _isAllowedToMove;
        // Movement needs the character's permission (assumed when there is no character), a set-up
        // agent and a living actor.
        _isAllowedToMove = (_character != null ? _character._pIsAllowedToMove : true) && _navMeshAgentSetUp && _pIsAlive;
        // Arrival checks only x and z, each within _arrivalRange, so height differences do not
        // matter.
        _isAtCurrentDestination = GlobalDefines.GameDefines.IsApproximately(transform.position.x, _currentIssuedDestination.x, _arrivalRange) && 
            GlobalDefines.GameDefines.IsApproximately(transform.position.z, _currentIssuedDestination.z, _arrivalRange);

        if(_navMeshAgent == null) { return; }

        if(_waitingToMove && _isAllowedToMove) { _waitingToMove = false; GiveMoveOrder(); } 
        else if(wasAllowedToMove && !_isAllowedToMove) { if(_navMeshAgent.desiredVelocity != Vector3.zero) { _navMeshAgent.Stop(); _currentIssuedDestination = transform.position; GiveMoveOrder(); } }
        else if(!wasAllowedToMove && _isAllowedToMove && !_isAtCurrentDestination) { GiveMoveOrder(); } // re-route
    }

    protected virtual void UpdateInCameraView()
    {
        if(_pCharacter != null)
        {
            _isInCameraViewPart = _pCharacter.IsCharacterVisible(false);
            _isInCameraViewFull = _pCharacter.IsCharacterVisible(true);
        }
    }

    /// <summary>
    /// Damage is first adjusted by mission and cheat rules, then scaled by _pDamageReduction. The
    /// actor dies when health reaches 0.
    /// </summary>
    public virtual void TakeDamage(float amount, GlobalDefines.DAMAGE_TYPE type, Vector3 pos, Vector3 dir)
    {
        float actualDamageTakenBeforeNonInvincibilityModifiers = amount;

        // double damage taken if own ship on jek 14 mission
        if(_pCharacterType == GlobalDefines.CHARACTER.JEK_14_STARFIGHTER)
        {
            // On these two missions, when the player is SITH, hits on this starfighter count
            // double.
            if(GlobalInGameData._pCurrentMission == GlobalDefines.MISSION.CORUSCANT2_3 || GlobalInGameData._pCurrentMission == GlobalDefines.MISSION.CORUSCANT2_2)
            {
                if(ActorAllegiance._pPlayerAllegiance == GlobalDefines.ALLEGIANCE.SITH) { actualDamageTakenBeforeNonInvincibilityModifiers *= 2; }
            }
        }
        
        // cheat/debug invincibility
        if(GlobalInGameData._pGodModeAll || (_pAllegiance == ActorAllegiance._pPlayerAllegiance && CheatMonitor._pInstance.HasCheatBeenActivated(CheatMonitor.CHEAT.INVINCIBLE) && !GlobalInGameData._pIsMonitoringRank))
        {
            // Global god mode, or the invincibility cheat for the player's own allegiance while
            // rank is not being monitored, cancels the damage.
            actualDamageTakenBeforeNonInvincibilityModifiers = 0;
        }
        
        // Actors take no damage while the game is at a build point.
        if(GlobalInGameData._pInBuildPoint) { actualDamageTakenBeforeNonInvincibilityModifiers = 0; }

        if(GlobalInGameData._pCurrentMission != GlobalDefines.MISSION.GEONOSIS_2)
        {
            // Neutral actors other than collateral and dummy targets get a reduction of 0 and take
            // no damage; this stays until OnSetUpCharacter resets it to 1.
            if (_pAllegiance == GlobalDefines.ALLEGIANCE.NEUTRAL &&
                _pClass != GlobalDefines.CLASS.COLLATERAL &&
                _pClass != GlobalDefines.CLASS.DUMMY_TARGET)
            {
                _pDamageReduction = 0.0f; //So other missions can escort various characters to safety.
            }
        }
        else
        {
            // On this mission the two droid types are left out of that rule, so they can still
            // take damage while neutral.
            if (_pAllegiance == GlobalDefines.ALLEGIANCE.NEUTRAL &&
                _pClass != GlobalDefines.CLASS.COLLATERAL &&
                _pClass != GlobalDefines.CLASS.DUMMY_TARGET &&
                _pCharacterType != GlobalDefines.CHARACTER.ARTOO &&
                _pCharacterType != GlobalDefines.CHARACTER.R5K6
                )
            {
                _pDamageReduction = 0.0f; //So other missions can escort various characters to safety.
            }
        }

        //cannot destroy jek 14 on mission either
        if (GlobalInGameData._pCurrentMission == GlobalDefines.MISSION.CORUSCANT2_2 && _pCharacterType == GlobalDefines.CHARACTER.JEK_14_STARFIGHTER)
        {
            // Drops any hit that would take health below 0 on this mission. A hit that lands
            // exactly on 0 still passes through and reaches OnDeath below.
            if ((_pHealth - actualDamageTakenBeforeNonInvincibilityModifiers * _pDamageReduction) < 0)
            {
                return;
            }
        }
        else if (GlobalInGameData._pCurrentMission == GlobalDefines.MISSION.CORUSCANT2_1 && _pCharacterType == GlobalDefines.CHARACTER.JEK_14_STARFIGHTER)
        {
            // On this mission, damage to the starfighter sets an achievement stat before the
            // damage is applied.
            AchievementSystem.Instance.stats.SetStatBoolean("planet4DamageJek14", true);
        }


        if(type == GlobalDefines.DAMAGE_TYPE.ELECTRICITY && GlobalInGameData._pUpScrollingShooter) { GlobalInGameData._pTookElectricDamageInUpscrollingShooter = true; }
        // Goes through the _pHealth setter, which clamps the result at zero and refreshes the
        // lifebar.
        _pHealth -= actualDamageTakenBeforeNonInvincibilityModifiers * _pDamageReduction;
        
        if (_pHealth <= 0)
        {
            OnDeath();
        }
        else
        {
            // Only a hit the actor survives fires the health tutorial trigger on the character,
            // when the character has one.
            UnitHealthTutorialTrigger healthTrigger = _pCharacter.GetComponent<UnitHealthTutorialTrigger>();
            if (healthTrigger != null)
            {
                healthTrigger.TriggerOnHealthLoss(_pCharacter);
            }
        }
    }

    /// <summary>
    /// Ignores duplicates, so a trigger is notified of the death only once.
    /// </summary>
    public void OnEnterTrigger(TriggerBase trig)
    {
        if(!_inTriggers.Contains(trig)) { _inTriggers.Add(trig); }
    }

    public void OnExitTrigger(TriggerBase trig)
    {
        if(_inTriggers.Contains(trig)) { _inTriggers.Remove(trig); }
    }

    /// <summary>
    /// Only laser and force-wave ammo can be reflected, and only when the chance is non-zero, the
    /// brain allows it, the character has a reflecting weapon and no one-shot animation is playing.
    /// </summary>
    public virtual bool ShouldActorReflectAmmo(Ammo ammo)
    {
        if(_pCharacter == null) { return false; }
        if(ammo._pDamageType != GlobalDefines.DAMAGE_TYPE.LAZER && ammo._pDamageType != GlobalDefines.DAMAGE_TYPE.FORCE_WAVE) { return false; }
        if(_pReflectChanceLazer == 0) { return false; }
        if(!_pBrain._pAllowAmmoReflection) { return false; }
        if(!_pCharacter._pHasWeaponToReflectLazers) { return false; }
        if(_pCharacter._pAnimIsPlayingOneShot) { return false; }
        // Rolls against the chance, then requires the actor to face into the shot. With a chance
        // of 0.3 and an angle of 45, a roll of 0.2 reflects only if the actor faces within 45° of
        // the direction the ammo came from.
        if(UnityEngine.Random.Range(0, 1.0f) <= _pReflectChanceLazer) { return Vector3.Angle(transform.forward, -ammo.transform.forward) <= _pReflectAngleLazer; } // fire in opposite direction
        return false;
    }

    /// <summary>
    /// Stores the destination at once. When the actor cannot move yet, the order is queued and
    /// UpdateMovePermisstions sends it once movement is allowed.
    /// </summary>
    public void IssueMoveOrder(ref Vector3 dest)
    {
        _currentIssuedDestination = dest;
        if(_isAllowedToMove && _navMeshAgentSetUp) { GiveMoveOrder(); }
        else { _waitingToMove = true; } 
    }

    /// <summary>
    /// Sends the stored destination to the agent; returns without effect for dead actors or those
    /// missing an agent or character.
    /// </summary>
    private void GiveMoveOrder()
    {
        if(!_pIsAlive) { return; }
        if(_navMeshAgent == null) { return; }
        if(_character == null) { return; }

        _navMeshAgent.SetDestination(_currentIssuedDestination);
    }

    /// <summary>
    /// Returns the agent's current destination, or the actor's own position when it is dead or has
    /// no agent or character.
    /// </summary>
    public Vector3 GetCurrentPathEndPos()
    {
        if(!_pIsAlive) { return transform.position; }
        if(_navMeshAgent == null) { return transform.position; }
        if(_character == null) { return transform.position; }

        return _navMeshAgent.destination;
    }

    public void StopAllMovement(bool force=false) // reset path too
    {
        if(!_pIsAlive) { return; }
        if(_navMeshAgent == null) { return; }
        if(!_navMeshAgentSetUp) { return; } // may be called on actors that havent been fully set up yet
        
        // The stored destination becomes the current spot, so UpdateMovePermisstions treats the
        // actor as arrived and does not re-route it.
        _currentIssuedDestination = transform.position;
        if(_navMeshAgent.hasPath) { _navMeshAgent.ResetPath(); }
    }

    /// <summary>
    /// The flag is set first, so Update does not call this again even if the agent cannot be added.
    /// Acceleration is twice the max speed, so the agent reaches full speed in about half a second.
    /// </summary>
    protected virtual void SetUpNavMeshAgent()
    {
        _navMeshAgentSetUp = true;

        if(_navMeshAgent == null) { _navMeshAgent = gameObject.AddComponent<NavMeshAgent>(); }
        if(_navMeshAgent != null)
        {
            _navMeshAgent.ResetPath();
            _navMeshAgent.speed = _pSpeedMax;
            _navMeshAgent.acceleration = _pSpeedMax*2;
            // The agent does not turn the actor; UpdateLookAtPos handles facing. The look rate is
            // converted from radians to the degrees the agent expects.
            _navMeshAgent.updateRotation = false;
            _navMeshAgent.stoppingDistance = _arrivalRange;
            _navMeshAgent.angularSpeed = _angVelLook*Mathf.Rad2Deg;
            _navMeshAgent.radius = 0.001f; // i would have liked no radius at all, but to get actors to fire at each others heads (not do that myself), actors need to be a certain distance from each other otherwise theyll soon attack the same target
        }
    }

    /// <summary>
    /// Returns the character under its current type and this actor's id, then marks the actor as
    /// having no character type.
    /// </summary>
    protected void FreeCharacter()
    {
        if(_character == null) { return; }

        _characterTypeLast = _characterType;
        // The owner link is cleared before the character goes back to the pool, since the
        // character can call back into its owner.
        _character._pOwnerActor = null; // do this first as capable of calling into us via callbacks
        _character = null;
        _targetMarker = null;
        CharacterPool._pInstance.FreeCharacterOfType(_characterType, _idActor);
        _characterType = GlobalDefines.CHARACTER.INVALID_CHARACTER;
        if(Application.isEditor)
        {
            // In the editor, strips the character-name suffix that SetUpCharacter appends after
            // '-'.
            gameObject.name = gameObject.name.Split('-')[0];
        }
    }

    /// <summary>
    /// Unless forced, asking for the type already held does nothing. The new character is attached
    /// only when the game data has an entry for the type; otherwise it logs a warning and leaves
    /// the current character in place.
    /// </summary>
    private void SetUpCharacter(GlobalDefines.CHARACTER charType, bool force = false)
    {
        if(!force && _characterType == charType) { return; } // do nothing
        _lookOrigin = null;
        _characterOffset = Vector3.zero;

        if (_gameData != null)
        {
            if (_gameData.LookUpCharacterTypeDataNeuron(charType, out _initDataNeuron))
            {
                if (_character != null) { FreeCharacter(); }
                if(_characterTypeLast != _characterType) {_characterTypeLast = _characterType;}
                _characterType = charType; // this cant just be at the end, because OnSetUpCharacter depends on character type

                // The character is fetched under this actor's id, matching the id FreeCharacter
                // passes when returning it.
                CharacterPool._pInstance.GetCharacterOfType(_characterType, _idActor, ref _character);
                OnSetUpCharacter();

                // Cleared after OnSetUpCharacter has read it, so the neuron is held only for the
                // duration of setup.
                _initDataNeuron = null;
                if (_character != null)
                {
                    _character._pOwnerActor = this;
                }
                else
                {
                    Debug.LogWarning("Actor::SetUpCharacterFromData - character setup failed for some reason., Actor: " + gameObject.name + ", Character Type: " + _characterType + ", Character Name: " + GlobalDefines.GameDefines.GetCharacterNameFromType(_characterType));
                }
            }
            else
            {
                Debug.LogWarning("Actor::SetUpCharacterFromData - the Character Type was not found in the game data, Actor: " + gameObject.name + ", Character Type: " + _characterType + ", Character Name: " + GlobalDefines.GameDefines.GetCharacterNameFromType(_characterType));
            }
        }
        else
        {
            Debug.LogWarning("Actor::SetUpCharacterFromData - cant set up actor character as we dont have a game data instance. Actor: " + gameObject.name);
        }

        if(Application.isEditor)
        {
            // In the editor, appends "-" and the character name so actors can be told apart in the
            // hierarchy; FreeCharacter strips it again.
            gameObject.name += "-" + GlobalDefines.GameDefines.GetCharacterNameFromType(charType);
        }
    }

    /// <summary>
    /// Each tuning value comes from a child of the data neuron, with a fallback and a warning when
    /// it is missing: camera tier 1, group TROOP, speed 5, arrival range 1, look rate 3.15 rad/s,
    /// scale 1, reflection chance 0, rank offset 5. Max health has no fallback and keeps its
    /// previous value.
    /// </summary>
    protected virtual void OnSetUpCharacter()
    {
        _damageReduction = 1;

        if (_initDataNeuron != null)
        {
            GlobalDefines.GameDefines._globalDummyNeuron = _initDataNeuron.tryGetChild(_cDataNodeName_LifeMax);
            if (GlobalDefines.GameDefines._globalDummyNeuron != null)
            {
                _healthMaxBase = GlobalDefines.GameDefines._globalDummyNeuron.Number;
            }
            else
            {
                Debug.LogWarning("Actor::OnSetUpCharacter - could not find data child in Init Data Neuron. Actor: " + gameObject.name + ", data child looked for: " + _cDataNodeName_LifeMax);
            }

            GlobalDefines.GameDefines._globalDummyNeuron = _initDataNeuron.tryGetChild(_cDataNodeName_CameraTier);
            if (GlobalDefines.GameDefines._globalDummyNeuron != null)
            {
                _cameraTier = (int)GlobalDefines.GameDefines._globalDummyNeuron.Number;
            }
            else
            {
                _cameraTier = 1;
                Debug.LogWarning("Actor::OnSetUpCharacter - could not find data child in Init Data Neuron. Actor: " + gameObject.name + ", data child looked for: " + _cDataNodeName_CameraTier);
            }

            GlobalDefines.GameDefines._globalDummyNeuron = _initDataNeuron.tryGetChild(_cDataNodeName_Group); //this _cDataNodeName_Group is the name of the string in the xml
            if (GlobalDefines.GameDefines._globalDummyNeuron != null)
            {
                _group = (GlobalDefines.GROUP)(int)GlobalDefines.GameDefines._globalDummyNeuron.Number; //casting enum to int
            }
            else
            {
                _group = GlobalDefines.GROUP.TROOP; //make sure they're set to TROOP if they don't have a character XML with "group" data!
                Debug.LogWarning("Actor::OnSetUpCharacter - could not find data child in Init Data Neuron. Actor: " + gameObject.name + ", data child looked for: " + _cDataNodeName_Group);
            }

            GlobalDefines.GameDefines._globalDummyNeuron = _initDataNeuron.tryGetChild(_cDataNodeName_Speed);
            if (GlobalDefines.GameDefines._globalDummyNeuron != null)
            {
                _speedBase = GlobalDefines.GameDefines._globalDummyNeuron.Number;
            }
            else
            {
                _speedBase = 5;
                Debug.LogWarning("Actor::OnSetUpCharacter - could not find data child in Init Data Neuron. Actor: " + gameObject.name + ", data child looked for: " + _cDataNodeName_Speed);
            }

            GlobalDefines.GameDefines._globalDummyNeuron = _initDataNeuron.tryGetChild(_cDataNodeName_ArrivalRange);
            if (GlobalDefines.GameDefines._globalDummyNeuron != null)
            {
                _arrivalRange = GlobalDefines.GameDefines._globalDummyNeuron.Number;
            }
            else
            {
                _arrivalRange = 1f;
                Debug.LogWarning("Actor::OnSetUpCharacter - could not find data child in Init Data Neuron. Actor: " + gameObject.name + ", data child looked for: " + _cDataNodeName_ArrivalRange);
            }

            GlobalDefines.GameDefines._globalDummyNeuron = _initDataNeuron.tryGetChild(_cDataNodeName_AngVelLook);
            if (GlobalDefines.GameDefines._globalDummyNeuron != null)
            {
                _angVelLook = GlobalDefines.GameDefines._globalDummyNeuron.Number;
                // Data stores the look rate in degrees per second; 180 becomes about 3.14 rad/s.
                // The fallback below is already in radians.
                _angVelLook *= Mathf.Deg2Rad;
            }
            else
            {
                _angVelLook = 3.15f;
                Debug.LogWarning("Actor::OnSetUpCharacter - could not find data child in Init Data Neuron. Actor: " + gameObject.name + ", data child looked for: " + _cDataNodeName_AngVelLook);
            }

            GlobalDefines.GameDefines._globalDummyNeuron = _initDataNeuron.tryGetChild(_cDataNodeName_Scale);
            if (GlobalDefines.GameDefines._globalDummyNeuron != null)
            {
                _scale = GlobalDefines.GameDefines._globalDummyNeuron.Number;
            }
            else
            {
                _scale = 1;
                Debug.LogWarning("Actor::OnSetUpCharacter - could not find data child in Init Data Neuron. Actor: " + gameObject.name + ", data child looked for: " + _cDataNodeName_Scale);
            }

             // The reflection angle is read only when a chance exists; otherwise the angle keeps
             // whatever value it had before.
             GlobalDefines.GameDefines._globalDummyNeuron = _initDataNeuron.tryGetChild(_cDataNodeName_ReflectionChance_Lazer);
            if (GlobalDefines.GameDefines._globalDummyNeuron != null)
            {
                _reflectChangeLazer = GlobalDefines.GameDefines._globalDummyNeuron.Number;
                GlobalDefines.GameDefines._globalDummyNeuron = _initDataNeuron.tryGetChild(_cDataNodeName_ReflectionAngle_Lazer);
                if (GlobalDefines.GameDefines._globalDummyNeuron != null)
                {
                    _reflectAngleLazer = GlobalDefines.GameDefines._globalDummyNeuron.Number;
                }
            }
            else
            {
                _reflectChangeLazer = 0;
                Debug.LogWarning("Actor::OnSetUpCharacter - could not find data child in Init Data Neuron. Actor: " + gameObject.name + ", data child looked for: " + _cDataNodeName_ReflectionChance_Lazer);
            }

            GlobalDefines.GameDefines._globalDummyNeuron = _initDataNeuron.tryGetChild(_cDataNodeName_RankOffset);
            if (GlobalDefines.GameDefines._globalDummyNeuron != null)
            {
                _rankOffset = GlobalDefines.GameDefines._globalDummyNeuron.Number;
            }
            else
            {
                _rankOffset = 5;
                Debug.LogWarning("Actor::OnSetUpCharacter - could not find data child in Init Data Neuron. Actor: " + gameObject.name + ", data child looked for: " + _cDataNodeName_RankOffset);
            }

            GlobalDefines.GameDefines._globalDummyNeuron = _initDataNeuron.tryGetChild(_cDataNodeName_DeathEffectPrefab);
            if (GlobalDefines.GameDefines._globalDummyNeuron != null)
            {
                _deathEffectPrefabName = GlobalDefines.GameDefines._globalDummyNeuron.Text;
            }
            else
            {
                _deathEffectPrefabName = GlobalDefines.GameDefines._cInvalidString;
            }

            // Death sound names are the names of the child nodes under the sound entry. When the
            // entry is missing, the names from any earlier setup remain.
            List<DeepThought.Neuron> soundNames = new List<DeepThought.Neuron>();
            GlobalDefines.GameDefines._globalDummyNeuron = _initDataNeuron.tryGetChild(_cDataNodeName_DeathSoundEffect);
            if (GlobalDefines.GameDefines._globalDummyNeuron != null)
            {
                GlobalDefines.GameDefines._globalDummyNeuron.getChildren(soundNames);
                SetUpDeathSoundsFromData(ref soundNames);
                soundNames.Clear();
            }

            GlobalDefines.GameDefines._globalDummyNeuron = _initDataNeuron.tryGetChild(_cDataNodeName_Allegiance);
            // Data allegiance is applied only while allegiance is still USE_DEFAULT, so allegiance
            // set earlier is kept. Any text other than JEDI or SITH maps to NEUTRAL.
            if (GlobalDefines.GameDefines._globalDummyNeuron != null && _pAllegiance == GlobalDefines.ALLEGIANCE.USE_DEFAULT)
            {
                if (GlobalDefines.GameDefines._globalDummyNeuron.Value.String == GlobalDefines.ALLEGIANCE.JEDI.ToString()) { _pAllegiance = GlobalDefines.ALLEGIANCE.JEDI; }
                else if (GlobalDefines.GameDefines._globalDummyNeuron.Value.String == GlobalDefines.ALLEGIANCE.SITH.ToString()) { _pAllegiance = GlobalDefines.ALLEGIANCE.SITH; }
                else { _pAllegiance = GlobalDefines.ALLEGIANCE.NEUTRAL; }
            }
            else if (_pAllegiance == GlobalDefines.ALLEGIANCE.USE_DEFAULT)
            {
                Debug.LogWarning("Actor::OnSetUpCharacter - could not find data child in Init Data Neuron. Actor: " + gameObject.name + ", data child looked for: " + _cDataNodeName_Allegiance);
            }

            if (_character != null)
            {
                _character._type = _characterType;
                _character.transform.localScale = new Vector3(_scale, _scale, _scale);
                // The character is scaled, parented to the actor and turned to face the actor's
                // forward direction.
                _character.transform.parent = transform;
                _character.transform.forward = gameObject.transform.forward;
                _targetMarker = _character._pTargetTransform;

                // Removes any NavMeshAgent on the character, so only the actor's own agent moves
                // it.
                if (_character.GetComponent<NavMeshAgent>() != null) { GameObject.Destroy(_character.GetComponent<NavMeshAgent>()); } // avoid collision when host actors use it too
                _character.SetUpWeaponsFromData(ref _initDataNeuron, _scale);

                _character.SetUpMovementSoundsFromData(ref _initDataNeuron);
                _character.gameObject.SetActive(true);

                // Characters driven by a controllable animation transform supply their own look
                // origin.
                if (_pCharacter._pAnimsUseControllableTranform) { _lookOrigin = _pCharacter._pAnimLookOrigin; }
            }
        }
    }

    /// <summary>
    /// Only player-squad actors react to a rank increase: health refills to the new max, and an
    /// agent that is already set up takes the new speed and acceleration.
    /// </summary>
    public void OnRankIncrease()
    {
        if(!ActorAllegiance.IsUsingPlayerSquad(_pAllegiance)) { return; }

        _pHealth = _pHealthMax;
        if(_navMeshAgentSetUp && _navMeshAgent != null)
        {
            _navMeshAgent.speed = _pSpeedMax;
            _navMeshAgent.acceleration = _pSpeedMax*2;
        }
    }

    /// <summary>
    /// Replaces the stored names with the name of each non-null neuron; a null or empty list leaves
    /// existing names as they are.
    /// </summary>
    private void SetUpDeathSoundsFromData(ref List<DeepThought.Neuron> soundList)
    {
        if(soundList == null) { return; }
        if(soundList.Count == 0) { return; }

        if(_deathSoundEffectNames == null) { _deathSoundEffectNames = new List<string>(soundList.Count); }
        _deathSoundEffectNames.Clear();

        foreach(DeepThought.Neuron sound in soundList)
        {
            if(sound == null) { continue; }
            _deathSoundEffectNames.Add(sound.getName());
        }
    }

    /// <summary>
    /// Duplicates are ignored, but each call still re-initialises the child and copies this actor's
    /// current allegiance to it.
    /// </summary>
    internal void RegisterChildActor(ActorChildChar child)
    {
        if(child == null) { return; }
        if(_childrenActors == null) { _childrenActors = new List<ActorChildChar>(6); }
        if(!_childrenActors.Contains(child)) { _childrenActors.Add(child); }

        child.Initialise();
        child._pAllegiance = _pAllegiance; // clone alliegance
    }

    /// <summary>
    /// Draws the agent's destination. In play mode in the editor it can also draw visibility
    /// spheres and bounds, and lines to targets for actors that are not neutral.
    /// </summary>
    private void OnDrawGizmos()
    {
        if(!_pIsAlive) { return; }

        if(_navMeshAgent != null) { Gizmos.DrawSphere(_navMeshAgent.destination, _cDebugSphereRadius); }

        if (Application.isEditor && !Application.isPlaying)
        {
        }
        else if (Application.isEditor && Application.isPlaying)
        {
            if(_debugRenderVisibility)
            {
                Gizmos.color = _isInCameraViewPart ? Color.green : Color.red;

                if(_pCharacter != null && _pCharacter.collider != null)
                {
                    Gizmos.DrawSphere(_pCharacter.collider.bounds.center, _cDebugSphereRadius);
                    GizmosPlus.DrawBoundingBox(Vector3.zero, Quaternion.identity, _pCharacter.collider.bounds);
                }
                else
                {
                    Gizmos.DrawSphere(transform.position, _cDebugSphereRadius);
                }
            }

            if(_debugRenderTargets)
            {
                if(_pAllegiance != GlobalDefines.ALLEGIANCE.NEUTRAL && _pHasTarget && _pBrain != null)
                {
                    Gizmos.color = _pAllegiance == GlobalDefines.ALLEGIANCE.JEDI ? Color.green : Color.red;
                    Gizmos.DrawLine(transform.position, _pBrain._pTargetInfo._positionTarget);
                }
            }
        }
    }
}
