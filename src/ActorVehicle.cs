/*
 * Handles vehicle actors, plus the RANCOR character type, which shares this class. Each one is
 * registered in a static list with a vehicle id and turns toward travel at a configured angular
 * speed, either through the nav mesh agent or by hand when no agent exists. A child look-at
 * object, created during character setup, follows the eased look point and can drive the model's
 * look animations, so UpdateLookAtPos depends on setup having run first. Hits spawn a vehicle hit
 * effect, and the brain is chosen by character type.
 */
using UnityEngine;
using System.Collections.Generic;


// Derived Actor class that is specific to vehicles (AAT, TX-1, etc)
public class ActorVehicle : Actor
{
    /// <summary>
    /// Turn speed in degrees per second, read from init data; used both as the agent's angularSpeed
    /// and, converted to radians, for turning by hand.
    /// </summary>
    protected float _angVelOri;
    private const float _cYLookTolerance = 0.2f; // hysteresis to avoid vehicles rotating forwards and backwards a little
    
    // backing instance data
    private int _idActorVehicle;

    // backing instance data:
    private GameObject _lookAtObj;
    // Properties

    public static List<ActorVehicle> _pListActorVehicles { get { return _actorVehicles; } }
    public int _pIdActorVehicle { get { return _idActorVehicle; } }
    public BrainActorVehicle _pBrainVehicle { get { return (BrainActorVehicle)_brain; } }

    // Static data
    static int _nextIdActorVehicle = 0;
    
    /// <summary>
    /// Shared by all vehicles; filled in Awake and emptied in OnDestroy.
    /// </summary>
    static List<ActorVehicle> _actorVehicles = new List<ActorVehicle>(); // list of all current instances of this actor type

    #region XML_stuff
    // Strings below are the value of attributes found on this class' data node, all of which differ from
    // those on the same node in the parent, Actor class' file
    static readonly string _cDataNodeName_AngVelOri         = "angVelOri";
    #endregion

    // Static functions

    // Find an ActorVehicle from its actor ID, and store in 'foundActorVehicle'. 
    // Return true if found, with 'foundActorVehicle' set, and false otherwise.
    public static bool FindActorVehicle( int idActor, ref ActorVehicle foundActorVehicle )
    {
        // Linear scan; the first matching actor id wins, and foundActorVehicle is left unchanged
        // when none matches.
        foreach ( ActorVehicle actor in _pListActorVehicles )
        {
            if ( actor == null ) continue;

            if ( actor._pIdActor == idActor )
            {
                foundActorVehicle = actor;
                return true;
            }
        }

        return false; // not found
    }

    // Base class override functions

    protected override void Awake()
    {
        // Need this set early
        _class = GlobalDefines.CLASS.VEHICLE;

        // Call base version of method
        base.Awake();
            
        // Guards against registering twice, which would also use up a second vehicle id.
        if ( !_actorVehicles.Contains( this ) )
        {
            _actorVehicles.Add( this );
            _idActorVehicle = _nextIdActorVehicle++;
            gameObject.name = "Actor" + _pIdActor.ToString() + "_Vehicle" + _pIdActorVehicle.ToString();
        }
    }
    
    protected override void SetUpNavMeshAgent()
    {
        // Call base version of method
        base.SetUpNavMeshAgent();

        // Changes specific to vehicle only
        if ( _navMeshAgent != null )
        {
            // With this set, the agent turns the vehicle itself, which is why UpdateOrientation
            // only rotates by hand when there is no agent.
            _navMeshAgent.updateRotation = true;
            _navMeshAgent.angularSpeed = _angVelOri; // speed at which we turn towards our destination
            _navMeshAgent.radius = 0.001f;
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();	
        
        _actorVehicles.Remove( this );
    }

    protected override void Update()
    {
        // Do class specific stuff

        // Update base class
        base.Update();

        if ( !_pIsAlive ) return;
    }
    
    protected override void FixedUpdate()
    {
        // Do class specific stuff

        // Update base class
        base.FixedUpdate();
        
        if ( !_pIsAlive ) return;        
    }

    // Base class override functions

    // Override to stop the vehicle's look direction rotating up and down
    // frantically; y is only flattened when the look direction changes
    // beyond the tolerance.
    protected override void UpdateLookAtPos()
    {
        // Slow lookat towards intended goal for the frame.
        _dummyVec1 = ( _lookAtPosDesired - _pLookOrigin ).normalized;
        _dummyVec2 = ( _lookAtPosActual - _pLookOrigin ).normalized;

        if ( _dummyVec1 != _dummyVec2 )
        {
            // Each frame, the current direction turns toward the desired one by at most
            // _angVelLook * deltaTime radians, with no change in length.
            _dummyVec2 = Vector3.RotateTowards( _dummyVec2, _dummyVec1, _angVelLook * Time.deltaTime, 0.0f );
        }
        
        // Flatten y if we've moved beyond the tolerance
        if ( !GlobalDefines.GameDefines.IsApproximately( _dummyVec1.x, _dummyVec2.x, _cYLookTolerance ) ||
             !GlobalDefines.GameDefines.IsApproximately( _dummyVec1.z, _dummyVec2.z, _cYLookTolerance ) )
        {
            // Flattening depends on both x and z of the current direction compared with the
            // desired one, each against _cYLookTolerance; when it doesn't happen, the current y is
            // kept.
            _dummyVec2.y = 0.00f;
            _dummyVec2 = _dummyVec2.normalized;
        }
       
        // Unlike ships, the height is not forced to the origin's, so a kept y tilts the look
        // point; the look-at object written next must already exist, which OnSetUpCharacter
        // ensures.
        _lookAtPosActual = _pLookOrigin + _dummyVec2 * 5.0f;

        // Set character's actual lookat obj to new look pos
        _lookAtObj.transform.position = _lookAtPosActual;
    }

    /// <summary>
    /// Other vehicles turn by hand only while moving without an agent; for example, at 90 degrees
    /// per second and a 0.02 s step, forward rotates toward velocity by at most 1.8 degrees.
    /// </summary>
    protected override void UpdateOrientation()
    {
        if ( _pCharacterType == GlobalDefines.CHARACTER.RANCOR )
        {
            // This character type snaps to its look direction every update, with no turn rate.
            transform.forward = _pLookAtDir;   	    
        }
        else if ( _pIsMoving && _navMeshAgent == null )
        {
            // Update the characters actual (visually representative) orientation
            transform.forward = Vector3.RotateTowards( transform.forward, 
                                                        _pVelocity.normalized, 
                                                        _angVelOri * Mathf.Deg2Rad * Time.deltaTime, 
                                                        0.0f );
        }
    }


    public override void TakeDamage( float amount, GlobalDefines.DAMAGE_TYPE type, Vector3 pos, Vector3 dir )
    {
        if ( ( _pCharacter != null ) && ( _pCharacter.collider != null ) )
        {
            // Using closestpoint for now, but we could try using the raycasthit property itself and
            // see if it looks any better or not?

            pos = _pCharacter.collider.ClosestPointOnBounds( pos );
        }

        // Spawn hit pfx at the hit position, facing back along the hit direction
        _dummyObj = PrefabPool.Instance.GetObject( GlobalDefines.GameDefines._cPfxName_VehicleFigHit, pos, Quaternion.identity ); 
        if ( _dummyObj != null )
        {
            // The effect faces back along the hit direction; a null from the pool skips the
            // aiming, and the field is cleared either way.
            _dummyObj.transform.forward = -dir;
        }
        _dummyObj = null;

       
        // and pass everything through to the base class
        base.TakeDamage( amount, type, pos, dir );
    }

    protected override void CreateBrainForActorTypeClass()
    {
        if ( _brain == null )
        {
            // The RANCOR type gets its own brain and everything else gets BrainActorVehicle; an
            // existing brain is never replaced.
            if ( _pCharacterType == GlobalDefines.CHARACTER.RANCOR )
                _brain = new BrainActorRancor( this );
            else _brain = new BrainActorVehicle( this );
        }
    }

    protected override void OnSetUpCharacter()
    {
        base.OnSetUpCharacter();
        
        if ( _initDataNeuron != null )
        {

            // Angular speed used when turning towards our direction of travel
            GlobalDefines.GameDefines._globalDummyNeuron = _initDataNeuron.tryGetChild( _cDataNodeName_AngVelOri );
            if ( GlobalDefines.GameDefines._globalDummyNeuron != null )
            {
                // If the node is missing, _angVelOri keeps its previous value, which is zero on a
                // fresh actor.
                _angVelOri = GlobalDefines.GameDefines._globalDummyNeuron.Number;
            }
            else
            {
                Debug.LogWarning( "ActorVehicle::OnSetUpCharacter - could not find data child in Init Data Neuron. Actor: " + this.gameObject.name + ", data child looked for: " + _cDataNodeName_AngVelOri );
            }

            

        } // null check

        // Create LookAt Object, and parent it to us.
        if ( _lookAtObj == null )
        {
            // Reused when setup runs again, so repeated setups don't create extra objects.
            _lookAtObj = new GameObject();
        }

        _lookAtObj.name = this.gameObject.name + "_LookAtObject";

        // Set initial position of look at object in front of us.

        _lookAtObj.transform.position = _pLookOrigin + this.transform.forward * 5.0f;
        // Parented after positioning, so it keeps its world position 5 units ahead; from then on
        // it moves and turns with the vehicle between look updates.
        _lookAtObj.transform.parent = this.gameObject.transform;

        // If our character is an animation character, set his lookAt transform.
        if ( _pCharacter != null && _pCharacter._pAnimsUseControllableTranform )
        {
            // Only characters whose animations use a controllable transform get this object as
            // their look-at target.
            _pCharacter._pAnimLookAtTransform = _lookAtObj.transform;
        }
    }

    
}
