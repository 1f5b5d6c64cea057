/*
 * Drives spacecraft actors. Each ship is registered in a static list with its own ship id. Every
 * physics step it eases the model's height offset toward a target. It also rolls the visible model
 * to bank while turning. Banking compares the actor's forward with a hidden tracking object that
 * holds the pose from the last orientation update, and the tracker is snapped to the current pose
 * after each comparison, so every lean is measured over a single update. In scrolling-shooter
 * missions, player ships and ships flagged to orient are pinned to face +z or -z and lean from
 * sideways movement instead. Height and lean tuning come from the init data node during character
 * setup, which must run before height offsets mean anything.
 */
using UnityEngine;
using System.Collections.Generic;

// Derived Actor class that is specific to ships (spacecraft)
public class ActorShip : Actor
{
    // Instance data

    private int _idActorShip;
    /// <summary>
    /// Extra height added on top of the setup offset; the model eases toward the sum, and death
    /// resets it to zero.
    /// </summary>
    private float _heightOffsetFromBase;
    /// <summary>
    /// Current roll of the model in degrees, eased toward each update's target so banking never
    /// snaps.
    /// </summary>
    private float _leanAmountLast;
    /// <summary>
    /// Copy of _characterOffset taken at the end of OnSetUpCharacter; it is zero until then, so
    /// _pHeightOffsetBase and height targets read zero before setup.
    /// </summary>
    private Vector3 _characterOffsetOriginal;

    private Vector3 _moveDirLast;
    private Vector3 _leanAxisLast;
    /// <summary>
    /// Unparented, hidden object holding the pose from the previous orientation update; it is not a
    /// child of the ship, so OnDestroy must destroy it explicitly or it would outlive the ship.
    /// </summary>
    private GameObject _oriObj;

    /// <summary>
    /// Also read by UpdateOrientation, where it enables upscroll leaning whether or not the ship is
    /// reversed.
    /// </summary>
    private bool _orientForUpScroll; // orient ship to face forward (+z axis) 
    private bool _reverseUpscroll; // orient ship to face backwards (-z axis)

    // Angle, in degrees, relative to -any- forward direction that we lean
    // the ship's model when we turn by at least an angle equal to _leanStart. If the angle between actor's
    // -_oriObj's- forward direction and the new forward direction (using turn tracking _oriObj) exceeds this
    // angle, the actor's model gets rotated by this amount. We exacerbate this amount by a fractional amount
    // if the change in turning direction below is between _leanStart and _leanMax, rotating by this amount 
    // at any direction change above _leanMax and giving us our full lean. We lean toward the left of our
    // forward direction if we turn clockwise, and the right if we turn counter-clockwise, relative to this forward axis.

    // This lean script only effects that actor model, so the effect it has will only appear in-game

    private float _leanStart = 15.0f;
    /// <summary>
    /// Defaults used only when the init data lacks the matching node; OnSetUpCharacter overwrites
    /// them otherwise.
    /// </summary>
    private float _leanMax = 90.0f;

    // The rate, in degrees / s, at which we interp our actual lean to our target lean
    private float _leanInterpSpeed = 60.0f;

    // Properties

    public static List<ActorShip> _pListActorShips { get { return _actorShips; } }
    /// <summary>
    /// Numbered from a separate ship-only counter, independent of the actor id, and used in the
    /// GameObject name.
    /// </summary>
    public int _pIdActorShip { get { return _idActorShip; } }

    public float _pHeightOffsetBase
    { 
        get 
        {
            // Base height is the y of the saved setup offset, without _heightOffsetFromBase added.
            return _characterOffsetOriginal.y;
        }
    }
    /// <summary>
    /// Write-only; UpdateShipHeightOffset then eases the model toward base plus this value at
    /// _cHeightChangeSpeed units per second.
    /// </summary>
    public float _pHeightOffsetFromBaseOffset { set { _heightOffsetFromBase = value; } }

    /// <summary>
    /// Direct cast, so it throws InvalidCastException when _brain is not a BrainActorShip.
    /// </summary>
    public BrainActorShip _pBrainShip { get { return (BrainActorShip)_brain; } }

    public bool _pOrientForUpScroll
    {
        get
        {
            return _orientForUpScroll;
        }
        set
        {
            _orientForUpScroll = value;
        }
    }

    public bool _pReverseUpscroll
    {
        get
        {
            return _reverseUpscroll;
        }
        set
        {
            _reverseUpscroll = value;
            // Reapplies facing at once, so flipping between +z and -z takes effect without waiting
            // for the next look update.
            UpdateLookAtPos();
        }
    }

    // Static data

    static int _nextIdActorShip = 0;
    
    /// <summary>
    /// Shared by all ships; entries are added in Awake and removed in OnDestroy.
    /// </summary>
    static List<ActorShip> _actorShips = new List<ActorShip>(); // list of all current instances of this actor type

    #region XML_stuff
    // Strings below are the value of attributes found on this class' data node, which differ from
    // those on the same node in the parent, Actor class' file
    static readonly string _cDataNodeName_ShipHeightOffset          = "ship_HeightOffset";

    static readonly string _cDataNodeName_ShipLeanStart             = "ship_LeanStart";
    static readonly string _cDataNodeName_ShipLeanMax               = "ship_LeanMax";
    static readonly string _cDataNodeName_ShipLeanInterpSpeed       = "ship_LeanInterpSpeed";
    #endregion

    // Static functions

    // Find an ActorShip from its actor ID, and store in 'foundActorShip'. 
    // Return true if found, with 'foundActorShip' set, and false otherwise.
    public static bool FindActorShip( int idActor, ref ActorShip foundActorShip )
    {
        // Linear scan over all live ships; returns the first whose actor id matches and leaves
        // foundActorShip unchanged when none does.
        foreach ( ActorShip actor in _pListActorShips )
        {
            if ( actor == null ) continue;

            if ( actor._pIdActor == idActor )
            {
                foundActorShip = actor;
                return true;
            }
        }
        return false; // not found
    }

    // Base class override functions

    protected override void Awake()
    {
        // Need this set early
        _class = GlobalDefines.CLASS.SHIP;

        base.Awake();
            
        // Want to set this early
        _leanAmountLast = 0.00f;
        
        // create 'ori obj' which faces the same way as us, and whose orientation is used to find
        // the difference in pitch between our character forward direction and our orientation change, every frame.
        _oriObj = new GameObject(); _oriObj.hideFlags = HideFlags.HideInHierarchy;
        
        // The tracker starts matching our pose, so the first orientation update sees no turn and
        // gives no lean.
        _oriObj.transform.position = transform.position;
        _oriObj.transform.rotation = transform.rotation;

        // Guards against registering the same ship twice, which would also use up a second ship
        // id.
        if ( !_actorShips.Contains( this ) )
        {
            _actorShips.Add( this );
            // Post-increment: the first ship gets id 0, the next 1, and ids are never reused after
            // removal.
            _idActorShip = _nextIdActorShip++;
            gameObject.name = "Actor" + _pIdActor.ToString() + "_Ship" + _pIdActorShip.ToString();
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if ( _oriObj != null )
        {
            Destroy( _oriObj );
            _oriObj = null;
        }

        // Removing from the static list keeps FindActorShip and _pListActorShips from handing out
        // destroyed ships.
        _actorShips.Remove( this );
    }

    protected override void OnDeath()
    {
        // Zeroing the extra height before base death handling makes the model ease back down to
        // its base height afterwards.
        _heightOffsetFromBase = 0.00f;
        base.OnDeath();
    }

    protected override void SetUpNavMeshAgent()
    {
        base.SetUpNavMeshAgent();

        // Tiny agent radius, so the agent's stopping distance doesn't make it oscillate between
        // finished and not finished around its destination.
        if ( _navMeshAgent != null )
        {
            _navMeshAgent.radius = 0.001f;

            // Increase accel / angular speed on ships during upscroll shooter missions for responsive steering.
            if ( GlobalInGameData._pUpScrollingShooter && !GlobalInGameData._pIsMonitoringRank && 
                 ActorAllegiance.IsUsingPlayerSquad( _pAllegiance )  )
            {              
                // Scales whatever values the base setup assigned; only player-squad ships in
                // upscroll missions that aren't monitoring rank get this boost.
                _navMeshAgent.acceleration *= 10.0f;
                _navMeshAgent.angularSpeed *= 10.0f;                
            }
        }
    }

    protected override void Update()
    {
        // Do class specific stuff
        
        // Update base class
        base.Update();

        if ( !_pIsAlive ) return;
    }
    
    /// <summary>
    /// Height is eased before the base update and before the alive check, so it keeps moving after
    /// death.
    /// </summary>
    protected override void FixedUpdate()
    {
        // Do class specific stuff
        
        // Update height offset, since NavMeshAgent doesn't.
        UpdateShipHeightOffset();
        
        // Update base class
        base.FixedUpdate();
        
        if ( !_pIsAlive ) return;        
    }

    // Update ships height offset
    private void UpdateShipHeightOffset()
    {
        // Move towards the target height offset
        if ( _characterOffset.y != ( _characterOffsetOriginal.y + _heightOffsetFromBase ) )
        {
            // Example: base y 2 and extra 3 give a target of 5; at 5 units/s and a 0.02 s fixed
            // step the model climbs 0.1 per step and arrives after 30 steps, and MoveTowards lands
            // exactly on the target, so the inequality check then stops further changes.
            _characterOffset.y = Mathf.MoveTowards( _characterOffset.y, 
                                                    _characterOffsetOriginal.y + _heightOffsetFromBase, 
                                                    _cHeightChangeSpeed * Time.fixedDeltaTime );
        }
    }

    // Base class override functions

    protected override void CreateBrainForActorTypeClass()
    {
        if ( _brain == null )
        {
            // Corporate droid ships get their own brain and every other ship gets BrainActorShip;
            // an existing brain is never replaced.
            if ( _pCharacterType == GlobalDefines.CHARACTER.CORP_ALLIANCE_DROID )
                _brain = new BrainActorCorporateDroid( this );
            else
                _brain = new BrainActorShip( this );
        }
    }

    protected override void UpdateLookAtPos()
    {
        // Ships / vehicles use base class' method to update look at pos for turret animations, fire at things, etc.

        // If we're a player squad ship on upscroll missions, we want our turret (etc) to track the player. We
        // don't, however, want to maneouvre back into position every time. So we basically ignore tracking lookat
        // stuff.

        if ( GlobalInGameData._pUpScrollingShooter )
        {
            // Set us to face 'upwards', either +z or -z, and don't let our look position track.

            if ( _pAllegiance == ActorAllegiance._pPlayerAllegiance || 
                 ( _pOrientForUpScroll && !_pReverseUpscroll) )
            {
                // Both look positions get the same value, so nothing is left to rotate toward, and
                // the base turning below is skipped.
                _lookAtPosActual = Vector3.forward;
                _lookAtPosDesired = _lookAtPosActual;

                transform.forward = _lookAtPosActual;
                return; // skip base update for this actor
            }
            else if ( _pOrientForUpScroll && _pReverseUpscroll )
            {
                _lookAtPosActual = Vector3.back; 
                _lookAtPosDesired = _lookAtPosActual;

                transform.forward = _lookAtPosActual;
                return; // skip base update for this actor
            }
        }

        // These are directions from the look origin to the desired and current look points; the
        // current one is turned toward the desired by at most _angVelLook * deltaTime
        // radians this frame.
        _dummyVec1 = ( _lookAtPosDesired - _pLookOrigin ).normalized;
        _dummyVec2 = ( _lookAtPosActual - _pLookOrigin ).normalized;

        if ( _dummyVec1 != _dummyVec2 )
        {
            _dummyVec2 = Vector3.RotateTowards( _dummyVec2, _dummyVec1, _angVelLook * Time.deltaTime, 1.0f );
        }
        
        // Keep y value the same
        _dummyVec2.y = 0.00f;
        // Flattening leaves a zero vector when the look direction was straight up or down, which
        // is why forward is only assigned below when it is non-zero.
        _dummyVec2 = _dummyVec2.normalized;
                    
        // The look point is kept 5 units out along the flattened direction, at the look origin's
        // own height.
        _lookAtPosActual = _pLookOrigin + _dummyVec2 * 5.0f;                    
        _lookAtPosActual.y = _pLookOrigin.y;
                    
        if ( _dummyVec2 != Vector3.zero )
        {
            transform.forward = _dummyVec2;
        }		
    }
    

    protected override void UpdateOrientation()
    {
        // Update our orientation. Ships and vehicles are allowed to change orientation in a single frame, they don't
        // lean / bank or anything, they just instantly rotate toward a desired direction.

        // We do want to calculate and store lean amount, however, for use with model-only leaning / banking.

        // Do nothing if ori tracker not defined. Can happen when actor dying
        if ( _oriObj == null )
        {
            return;
        }

        float leanAngle = 0.00f;

        // Always do full lean, and orient to forward, for upscroll!
        if ( GlobalInGameData._pUpScrollingShooter )
        {
            // Any player ship, or any flagged ship whatever its facing, takes this branch; it
            // returns early, so the turn-based lean below never runs in upscroll.
            if ( _pAllegiance == ActorAllegiance._pPlayerAllegiance || _pOrientForUpScroll )
            {
                // Do lean towards screen left / right if to one side of the screen.
                float diffX = _oriObj.transform.position.x - transform.position.x;
                // Differences are previous position minus current, taken against the tracker
                // before it is resynced. Example: moving 0.2 in +x and 0.1 in z gives diffX -0.2,
                // so dirX is -1 and the target lean is -15 degrees; moving 0.1 in x and 0.3 in z
                // zeroes dirX because forward motion dominates.
                float absDiffX = Mathf.Abs( diffX );
                float diffZ = Mathf.Abs( _oriObj.transform.position.z - transform.position.z );

                // Standing still gives zero, so the lean eases back to level.
                float dirX = diffX != 0.00f ? Mathf.Sign( diffX ) : 0.00f;

                // cage lean to 0 if we're above / below player, not side-to-side.
                if ( diffZ > absDiffX ) dirX = 0.00f;

                leanAngle = _cLeanMaxCapUpScroller * dirX;

                // At the default 60 degrees per second, going from 0 to -15 takes a quarter of a
                // second.
                _leanAmountLast = Mathf.MoveTowards( _leanAmountLast, leanAngle, _leanInterpSpeed * Time.deltaTime );

                // Rotate character model about our z-axis by 'leanAmount' amount
                if ( _pCharacter != null )
                {
                    // Resetting the model to the actor's rotation first makes the roll absolute,
                    // so it doesn't accumulate from update to update.
                    _pCharacter.transform.rotation = transform.rotation;
                    _pCharacter.transform.Rotate( Vector3.forward, _leanAmountLast, Space.Self );
                }

                // Resyncing here makes the next update measure only the movement made since this
                // one.
                _oriObj.transform.position = transform.position;
                _oriObj.transform.rotation = transform.rotation;

                return;
            }
        }

        // Determine direction of lean, relative to our new forward direction
        float velX = Vector3.Dot( _oriObj.transform.right, transform.forward );
        // velX is the dot of the last pose's right axis with the new forward; it is positive when
        // we turned toward the old right, and a zero result counts as that side too.
        bool upAxis = velX >= 0.00f;

        // Determine lean angle, where 0 = minimum lean angle, 1 = maximum lean angle possible.
        float angDiff = Vector3.Angle( _oriObj.transform.forward, transform.forward );

        // cap angle to range [0,_cLeanMaxCap]
        if ( angDiff > _cLeanMaxCap )
        {
            // Any turn of 5 degrees or more in one update gives full lean, since the fraction
            // below then reaches 1.
            angDiff = _cLeanMaxCap;
        }

        // normalise angle
        float leanFrac = angDiff / _cLeanMaxCap;

        // determine lean amount, in range [0,_leanMax]        
        leanAngle = _leanMax * leanFrac;

        // Example with defaults: a 2 degree turn gives a fraction of 0.4 and a lean of 36, which
        // passes _leanStart 15 and is kept; a 0.5 degree turn gives 9 and is dropped to 0.
        if ( leanAngle < _leanStart )
        {
            leanAngle = 0.00f; // minimum lean threshold, don't lean until we exceed this
        }
        else
        {
            // we can lean: character models face forward, and if we're rotating who knows how many axes, we can't reliably
            // calculate roll, so I keep actual rotation along the y axis only, and then apply lean roll separately to model.

            // apply clockwise / counter clockwise
            if ( upAxis )
            {
                // Turning toward the old right axis gives a negative roll, and turning toward the
                // left gives a positive one.
                leanAngle *= -1.0f;
            }
        }

        // Interp our last lean angle toward our goal angle
        _leanAmountLast = Mathf.MoveTowards( _leanAmountLast, leanAngle, _leanInterpSpeed * Time.deltaTime );

        // Rotate character model about our z-axis by 'leanAmount' amount
        if ( _pCharacter != null )
        {
            // Same absolute roll as the upscroll path: reset to the actor's rotation, then roll
            // about local z.
            _pCharacter.transform.rotation = transform.rotation;
            _pCharacter.transform.Rotate( Vector3.forward, _leanAmountLast, Space.Self );
        }

        // Finally, update our ORI tracking object to face in our direction.

        _oriObj.transform.position = transform.position;
        // This resync is what ties lean to per-update turn rate: the next comparison starts from
        // this pose.
        _oriObj.transform.rotation = transform.rotation;
    }

    public override void TakeDamage( float amount, GlobalDefines.DAMAGE_TYPE type, Vector3 pos, Vector3 dir )
    {
        // Snapping the hit point onto the model collider's bounds places the effect on the hull
        // rather than at the raw incoming point.
        if ( (_pCharacter != null ) && ( _pCharacter.collider != null ) )
        {
            // Using closestpoint for now, but we could try using the raycasthit property itself and
            // see if it looks any better or not?

            pos = _pCharacter.collider.ClosestPointOnBounds( pos ); // ship
        }

        // Spawn hit pfx at the hit position, facing back along the hit direction
        _dummyObj = PrefabPool.Instance.GetObject( GlobalDefines.GameDefines._cPfxName_VehicleFigHit, pos, Quaternion.identity ); 
        // The pool may return null, so the effect is only aimed when one was handed out; the
        // shared field is cleared afterwards so it doesn't keep hold of the pooled object.
        if ( _dummyObj != null )
        {
            _dummyObj.transform.forward = -dir;
        }
        _dummyObj = null;

        // Dual / quad stars check.
        if ( ( GlobalInGameData._pCurrentMission == GlobalDefines.MISSION.CORUSCANT2_2 ) &&
             ( _pCharacterType == GlobalDefines.CHARACTER.JEK_14_STARFIGHTER ) &&
             ( _pHealthNormalised <= 0.5f ) )
        {
            // The check reads _pHealthNormalised before the base call, so it sees health as it was
            // on entry to this method.
            GlobalInGameData._pThisMissionStar2 = true; 
        }

        // and pass everything through to the base class
        base.TakeDamage( amount, type, pos, dir );
    }

    protected override void OnSetUpCharacter()
    {
        base.OnSetUpCharacter();
       
        _moveDirLast = transform.forward;
        _leanAxisLast = transform.right;

        // Every setup clears the upscroll flag, so _pOrientForUpScroll must be set again after
        // setup if it is wanted.
        _orientForUpScroll = false;
        
        // Since characteroffset is inherited from character prefab, we need to re-offset it again
        if ( _initDataNeuron != null )
        {
            GlobalDefines.GameDefines._globalDummyNeuron = _initDataNeuron.tryGetChild( _cDataNodeName_ShipHeightOffset );
            if ( GlobalDefines.GameDefines._globalDummyNeuron != null )
            {
                // Replaces the whole offset, zeroing the x and z inherited from the character
                // prefab and keeping only the configured height.
                _characterOffset.Set( 0.00f, GlobalDefines.GameDefines._globalDummyNeuron.Number, 0.00f );
            }
            else
            {
                // A missing node only logs a warning; the current value, either the prefab offset
                // or the field default, stays in use.
                Debug.LogWarning( "ActorShip::OnSetUpCharacter - could not find data child in Init Data Neuron. Actor: " + this.gameObject.name + ", data child looked for: " + _cDataNodeName_ShipHeightOffset  );
            }

            // Lean information

            GlobalDefines.GameDefines._globalDummyNeuron = _initDataNeuron.tryGetChild( _cDataNodeName_ShipLeanStart );
            if ( GlobalDefines.GameDefines._globalDummyNeuron != null )
            {
                _leanStart = GlobalDefines.GameDefines._globalDummyNeuron.Number;
            }
            else
            {
                Debug.LogWarning( "ActorShip::OnSetUpCharacter - could not find data child in Init Data Neuron. Actor: " + this.gameObject.name + ", data child looked for: " + _cDataNodeName_ShipLeanStart );
            }

            GlobalDefines.GameDefines._globalDummyNeuron = _initDataNeuron.tryGetChild( _cDataNodeName_ShipLeanMax );
            if ( GlobalDefines.GameDefines._globalDummyNeuron != null )
            {
                _leanMax = GlobalDefines.GameDefines._globalDummyNeuron.Number;
            }
            else
            {
                Debug.LogWarning( "ActorShip::OnSetUpCharacter - could not find data child in Init Data Neuron. Actor: " + this.gameObject.name + ", data child looked for: " + _cDataNodeName_ShipLeanMax );
            }

            GlobalDefines.GameDefines._globalDummyNeuron = _initDataNeuron.tryGetChild( _cDataNodeName_ShipLeanInterpSpeed );
            if ( GlobalDefines.GameDefines._globalDummyNeuron != null )
            {
                _leanInterpSpeed = GlobalDefines.GameDefines._globalDummyNeuron.Number;                
            }
            else
            {
                Debug.LogWarning( "ActorShip::OnSetUpCharacter - could not find data child in Init Data Neuron. Actor: " + this.gameObject.name + ", data child looked for: " + _cDataNodeName_ShipLeanInterpSpeed );
            }

            
            if ( _character != null )
            {
                // Applies the configured offset to the model at once; the offset is then saved as
                // the base right after, even when no init data exists.
                _character.transform.localPosition = _characterOffset;
            }      

        } // null check

        // Save original offset
        _characterOffsetOriginal = _characterOffset;
    }

    /// <summary>
    /// Turn, in degrees per orientation update, that yields full lean; this is not read from data.
    /// </summary>
    const float _cLeanMaxCap = 5.0f;
    /// <summary>
    /// Fixed roll in degrees for sideways movement in upscroll missions, independent of _leanMax.
    /// </summary>
    const float _cLeanMaxCapUpScroller = 15.0f;
    
    /// <summary>
    /// Units per second at which the model's height eases toward its target.
    /// </summary>
    const float _cHeightChangeSpeed = 5.0f;
}
