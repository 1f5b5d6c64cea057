/*
 * Handles troop actors, including fixed wall cannons. Each troop is registered in a static list
 * with its own troop id and spawns a hit effect on every hit. Saber hits take all remaining health
 * unless the character can reflect lasers. Wall cannons skip navigation, look straight ahead,
 * count as visible from a single position test, and are forced onto the AI side after setup; one
 * character type gets its own brain.
 */
using UnityEngine;
using System.Collections.Generic;

// Derived Actor class that is specific to troops
public class ActorTroop : Actor
{
    /// <summary>
    /// Numbered from its own troop counter, independent of the actor id, and used in the GameObject
    /// name.
    /// </summary>
    private int _idActorTroop;

    // Temp dummy vector3
    private Vector3 _dummyVector;

    // Properties

    public static List<ActorTroop> _pListActorTroops { get { return _actorTroops; } }
    public int _pIdActorTroop { get { return _idActorTroop; } }
    public BrainActorTroop _pBrainTroop { get { return (BrainActorTroop)_brain; } }

    // Static data

    static int _nextIdActorTroop = 0;
    
    /// <summary>
    /// Entries are added in Awake and removed in OnDestroy; the Contains check prevents duplicates.
    /// </summary>
    static List<ActorTroop> _actorTroops = new List<ActorTroop>(); // list of all current instances of this actor type

    // Static functions

    // Find an ActorTroop from its actor ID, and store in 'foundActorTroop'. 
    // Return true if found, with 'foundActorTroop' set, and false otherwise.
    public static bool FindActorTroop( int idActor, ref ActorTroop foundActorTroop )
    {
        // Linear scan; the first matching actor id wins, and foundActorTroop is left as passed
        // when none matches.
        foreach ( ActorTroop actor in _pListActorTroops )
        {
            if ( actor == null ) continue;

            if ( actor._pIdActor == idActor )
            {
                foundActorTroop = actor;
                return true;
            }
        }

        return false; // not found
    }
    protected override void Awake()
    {
        // Need this set early
        _class = GlobalDefines.CLASS.TROOP;

        base.Awake();
        
        if ( !_actorTroops.Contains( this ) )
        {
            _actorTroops.Add( this );
            _idActorTroop = _nextIdActorTroop++;
            gameObject.name = "Actor" + _pIdActor.ToString() + "_Troop" + _pIdActorTroop.ToString();
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy(); 

        _actorTroops.Remove( this );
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

    protected override void UpdateLookAtPos()
    {
        // Fixed dir for wall cannons
        if ( ( _pCharacter != null ) && ( _pCharacterType == GlobalDefines.CHARACTER.WALL_CANNON ) )
        {
            // The look point stays 5 units ahead along the cannon's own forward, at the origin's
            // height; desired is set equal to it, so no turn is ever requested.
            _lookAtPosActual = _pLookOrigin + this.transform.forward * 5.0f;                    
            _lookAtPosActual.y = _pLookOrigin.y;

            _lookAtPosDesired = _lookAtPosActual;
        }
        else
        {
            // Troops use base class' method to update look at pos for turret animations, fire at things, etc.
            base.UpdateLookAtPos();
        }
    }

    protected override void UpdateInCameraView()
    {
        // Override for wall cannons for simplicity sake
        if ( ( _pCharacter != null ) && ( _pCharacterType == GlobalDefines.CHARACTER.WALL_CANNON ) )
        {            
            _dummyVector = transform.position;
            // Only the transform position is tested, so a cannon counts as fully visible exactly
            // when its pivot is inside the viewport, and as not visible at all otherwise.
            _isInCameraViewPart = GlobalInGameData._pActiveCamera.IsInViewport( ref _dummyVector );
            _isInCameraViewFull = _isInCameraViewPart;
        }
        else
        {
            base.UpdateInCameraView();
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
        _dummyObj = PrefabPool.Instance.GetObject( GlobalDefines.GameDefines._cPfxName_MiniFigHit, pos, Quaternion.identity ); 
        if ( _dummyObj != null )
        {
            // The effect faces back along the incoming direction; a null from the pool just skips
            // the aiming.
            _dummyObj.transform.forward = -dir;
        }
        _dummyObj = null;

        float dmgAmount = amount;

        // Saber hits take all remaining health, unless our character has a weapon that can reflect lazers
        if ( type == GlobalDefines.DAMAGE_TYPE.SABER && 
            _pCharacter != null && 
            !_pCharacter._pHasWeaponToReflectLazers )
        {
            // The damage becomes all remaining health; for example, with 40 health left, a saber
            // hit of 5 is passed on as 40. Without a character the rule is skipped and the
            // original amount applies.
            dmgAmount = _pHealth;
        }

        // pass everything through to the base class
        base.TakeDamage( dmgAmount, type, pos, dir );
    }

    protected override void SetUpNavMeshAgent()
    {
        if ( ( _pCharacter != null ) && ( _pCharacterType == GlobalDefines.CHARACTER.WALL_CANNON ) )
        {
            // Set nav mesh inactive, nulling it, for wall cannons
            _navMeshAgentSetUp = true;
            // Marked as set up while the agent stays null, so wall cannons never get a nav mesh
            // agent.
            _navMeshAgent = null;
        }
        else 
        {
            // Nav mesh set up will set up the NavMeshAgent reference
            base.SetUpNavMeshAgent(); 
        }
    }

    protected override void CreateBrainForActorTypeClass()
    {
        if ( _brain == null )
        {
            // Grievous has his own brain type
            if ( _pCharacterType == GlobalDefines.CHARACTER.GREVIOUS )
                _brain = new BrainActorGrevious( this );
            else _brain = new BrainActorTroop( this );
        }
    }

    protected override void OnSetUpCharacter()
    {
        base.OnSetUpCharacter();

        // Set up wall cannon allegiance to be AI allegiance
        if ( _pCharacterType == GlobalDefines.CHARACTER.WALL_CANNON )
        {
            // Applied after the base setup, so it overrides any allegiance that setup assigned.
            _pAllegiance = ActorAllegiance._pAiAllegiance;
        }
    }
}
