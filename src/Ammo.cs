/*
 * Fires a pooled projectile along its forward axis and works out the hit before it moves. Shoot
 * raycasts once, finds the Actor it will strike, and turns the hit distance into a squared travel
 * limit, or into a three-second timer when nothing is hit. Update then moves the object each frame
 * until the limit or timer runs out. At that point it applies the deferred damage to that Actor or
 * reflects the shot, and hands the object back to AmmoPool through FreeAmmo. Every instance
 * registers itself in a static list with an incrementing id, which AmmoPool uses together with the
 * owning weapon id to find it again.
 */
using UnityEngine;
using System.Collections.Generic;

public class Ammo : MonoBehaviour
{
    protected GlobalDefines.AMMO _ammo = GlobalDefines.AMMO.INVALID_AMMO;
    // PUBLIC ACCESSORS
    public GlobalDefines.AMMO _pAmmo { get { return this._ammo; } set { this._ammo = value; } }
    public GlobalDefines.GROUP _pOwnerGroup { get { return _ownerGroup; } set { this._ownerGroup = value; } }
    public GlobalDefines.DAMAGE_TYPE _pDamageType { get { return _damageType; } set { this._damageType = value; } }

    // ammo monitor variables
    private static int _nextIdAmmo = 0;
    /// <summary>
    /// Static registry shared by all instances: Awake adds to it, OnDestroy removes from it, and
    /// _pListAmmo returns this same list object.
    /// </summary>
    private static List<Ammo> _ammos = new List<Ammo>();
    // public accessor to ammo list
    public static List<Ammo> _pListAmmo
    {
        get
        {
            return Ammo._ammos;
        }
    }

    /// <summary>
    /// Assigned once in Awake from the static counter, so ids rise by one per registered instance
    /// (0, 1, 2, ...); AmmoPool.FreeAmmo matches on it.
    /// </summary>
    private int _idAmmo;
    // public access to weapon id
    public int _pIdAmmo { get { return this._idAmmo; } }

    /// <summary>
    /// Id of the ranged weapon that fired this shot; it is passed back to FreeAmmo and used by
    /// Reflect to look the weapon up.
    /// </summary>
    private int _ownerIdWeaponRanged;
    /// <summary>
    /// Both limits start at 99989898.0f, which Update treats as unset. Shoot or Reflect sets at
    /// most one of them per flight, and the free path in Update puts both back.
    /// </summary>
    private float _lifeTime = 99989898.0f;
    private float _lifeDisplacementSqrd = 99989898.0f;

    /// <summary>
    /// Inverted layer mask: the raycasts hit every layer except the owner's layer and the trigger,
    /// click-box and build-point layers.
    /// </summary>
    private int _mask;
    private Ray _ray;
    private RaycastHit _hitInfo = new RaycastHit();

    /// <summary>
    /// A reflected shot keeps 70% of its damage and is turned by a random angle of up to 20 degrees
    /// either way; both values are replaced while rank monitoring is on.
    /// </summary>
    private const float _cReflectedDamageMutiplier = 0.7f;
    private const float _cReflectedAccuracyCone = 20.0f;
    private const string _cReflectionSfx = "Lightsaber_ClashShort";
    private const string _cAbsorbSfx = "Lightsaber_AbsorbShort";

    private float _actorScale;
    private float _speed;
    private float _baseDamage;
    /// <summary>
    /// Actor found by the last raycast; its damage waits until Update decides the ammo has arrived.
    /// </summary>
    private Actor _actorToDamage;
    private GlobalDefines.GROUP _ownerGroup;
    private Vector3 _initialScale;
    private Vector3 _initialPos;
    private GameObject _dummyObj;
    private GlobalDefines.DAMAGE_TYPE _damageType;
    private WeaponRanged _dummyWeaponRanged;

    private float _pSpeed
    {
        get { return this._speed; }
        set { this._speed = value; }
    }

    // -- Unity callbacks --//
    #region Unity callbacks
    private void Awake()
    {
        // The Contains check stops the same instance from being registered, and taking a new id,
        // twice.
        if (!Ammo._ammos.Contains(this))
        {
            Ammo._ammos.Add(this);
            this._idAmmo = Ammo._nextIdAmmo++;
        }
    }

    public void OnDestroy()
    {
        Ammo._ammos.Remove(this);
    }

    private void Update()
    {
        bool moveContinually = false;
        bool freeObject = false;

        // The timer branch is checked first, so a live _lifeTime wins over a distance limit. When
        // neither is set, the ammo is freed on this frame without moving.
        if (this._lifeTime > 0 && this._lifeTime != 99989898.0f)
        {
            this._lifeTime -= Time.deltaTime;
            moveContinually = true;

            if (this._lifeTime <= 0)
            {
                freeObject = true;
            }
        }
        else if (this._lifeDisplacementSqrd > 0 && this._lifeDisplacementSqrd != 99989898.0f)
        {
            moveContinually = true;

            // Distance is measured from _initialPos, which Shoot and Reflect set. Example: a hit
            // 10 units away gives a limit of about 100, so the ammo stops after travelling about
            // 10 units.
            if (((this._initialPos - this.transform.position).sqrMagnitude >= this._lifeDisplacementSqrd))
            {
                freeObject = true;
            }
        }
        else
        {
            freeObject = true;
        }

        // finished with this ammo. have it return to pool area
        if (freeObject)
        {
            // Damage only lands if the target is still active and alive on arrival; a target that
            // died or was disabled in flight is skipped and the ammo is simply freed.
            if (this._actorToDamage != null && this._actorToDamage.gameObject.activeInHierarchy && this._actorToDamage._pIsAlive)
            {
                // Laser ammo that the target reflects is redirected by Reflect and stays active,
                // so the early return skips freeing it. Other damage types are absorbed, with a
                // sound if a SoundManager exists, and freed without dealing damage.
                if (GlobalDefines.GameDefines.CanGroupTypeAmmoBeReflected(this._pOwnerGroup) && this._actorToDamage.ShouldActorReflectAmmo(this))
                {
                    if (this._pDamageType == GlobalDefines.DAMAGE_TYPE.LAZER)
                    {
                        this.Reflect();
                        return;                        
                    }
                    else
                    {
                        if (SoundManager.Instance != null)
                        {
                            SoundManager.Instance.PlayOneShot3DSound(_cAbsorbSfx, this.transform.position);
                        }
                    }
                }
                else
                {
                    this._actorToDamage.TakeDamage(this._baseDamage, this._pDamageType, this.transform.position, this.transform.forward);
                    this._actorToDamage = null;
                }
            }

            // Shoot never resets these two values itself, so they must go back to the unset value
            // here before the instance is reused from the pool.
            this._lifeDisplacementSqrd = 99989898.0f;
            this._lifeTime = 99989898.0f;
            // FreeAmmo deactivates the object, so Update no longer runs until Shoot activates it
            // again.
            AmmoPool._pInstance.FreeAmmo(this._ammo, this._idAmmo, this._ownerIdWeaponRanged);
            return;
        }

        // move forward
        else if (moveContinually)
        {
            // Example: a speed of 20 on the 3-second timer carries a shot that hit nothing about
            // 60 units.
            this.transform.position += this.transform.forward * this._pSpeed * Time.deltaTime;
        }
    }
    #endregion

    // pubics
    public void SetScale(float scale)
    {
        // Records the current local scale so ResetScale, called by the pool's StopUse, can restore
        // it; the scale argument is only stored.
        this._initialScale = this.transform.localScale;
        _actorScale = scale;
    }

    public void ResetScale()
    {
        this.transform.localScale = this._initialScale;
    }

    
    /// <summary>
    /// Position and forward must already be set, since they become the ray origin and direction.
    /// Returns false and frees the ammo at once when the ray first hits a wall or environment
    /// collider; otherwise it activates the object and returns true.
    /// </summary>
    public bool Shoot(int weaponRangedId, float speed, float baseDamage, int ownerLayer)
    {
        this._actorToDamage = null;
        this._dummyObj = null;
        this._ownerIdWeaponRanged = weaponRangedId;
        this._initialPos = this.transform.position;
        this._pSpeed = speed;
        _baseDamage = baseDamage;

        // create a ray
        this._ray.origin = this.transform.position;
        this._ray.direction = this.transform.forward;

        // build layers to ignore
        this._mask = (1 << Mathf.FloorToInt(ownerLayer)) | (1 << GlobalDefines.GameDefines._cLayerTriggers) | (1 << GlobalDefines.GameDefines._cLayerUnitClickBox) | (1 << GlobalDefines.GameDefines._cLayerBuildPoint);
        this._mask = ~this._mask;
        // This single raycast decides the whole flight, so colliders that move into the path
        // afterwards are not seen.
        Physics.Raycast(this._ray, out this._hitInfo, float.PositiveInfinity, this._mask);

        // work out if hit something
        if (this._hitInfo.collider != null)
        {
            // if hit another ammo collider as the ray will have started there, return false
            if (this._hitInfo.collider.gameObject.layer == GlobalDefines.GameDefines._cLayerWalls ||
                this._hitInfo.collider.gameObject.layer == GlobalDefines.GameDefines._cLayerEnvironment)
            {
                AmmoPool._pInstance.FreeAmmo(this._ammo, this._idAmmo, this._ownerIdWeaponRanged);
                return false;
            }

            // The limit is shortened by half the collider's z-extent so the ammo stops just short
            // of the surface. Example: distance 10 and extents.z 0.4 give 100 - 0.2*0.2 = 99.96. A
            // result at or below zero makes the next Update free the ammo and apply the hit at
            // once.
            this._lifeDisplacementSqrd = this._hitInfo.distance * this._hitInfo.distance;
            if (this.gameObject.collider != null)
            {
                this._lifeDisplacementSqrd -= (this.gameObject.collider.bounds.extents.z * 0.5f) * (this.gameObject.collider.bounds.extents.z * 0.5f);
            }

            if (GlobalDefines.GameDefines.IsActorLayer(this._hitInfo.collider.gameObject.layer))
            {
                this._dummyObj = this._hitInfo.collider.gameObject;
                if (this._dummyObj != null)
                {
                    // The Actor may sit on a parent of the hit collider, so the loop climbs the
                    // hierarchy until it finds one or reaches the root.
                    this._actorToDamage = this._dummyObj.GetComponent<Actor>();
                    if (this._actorToDamage == null)
                    {
                        while (this._dummyObj.transform.parent != null)
                        {
                            this._dummyObj = this._dummyObj.transform.parent.gameObject;
                            if (this._dummyObj != null)
                            {
                                this._actorToDamage = this._dummyObj.GetComponent<Actor>();
                                if (this._actorToDamage != null)
                                {
                                    break;
                                }
                            }
                        }
                    }                                                                 
                }

                if(this._actorToDamage == null)
                {
                    Debug.LogWarning("Ammo::Shoot - objet on actor layer does not have an actor component! - " + this._hitInfo.collider.gameObject.name);
                    // Without an Actor, damage is sent up the hierarchy right away instead of on
                    // arrival, and is dropped if nothing handles TakeDamage.
                    this._hitInfo.collider.gameObject.SendMessageUpwards("TakeDamage", this._baseDamage, SendMessageOptions.DontRequireReceiver);
                }

                this._dummyObj = null;
            }
        }

        // didnt hit ?
        else
        {
            // Nothing was hit, so the ammo flies on a fixed 3-second timer.
            this._lifeTime = 3.0f;
        }

        // activate it
        this.gameObject.SetActive(true);

        return true;
    }

    /// <summary>
    /// Re-aims a laser shot that the target deflected and starts a new flight from the current
    /// position, using the same travel-limit logic as Shoot. The mask is rebuilt to skip the
    /// deflecting character's layer while that actor is alive; otherwise the mask from the last
    /// shot is kept.
    /// </summary>
    private void Reflect()
    {
        if (this._actorToDamage != null 
            && this._actorToDamage._pIsAlive 
            && this._actorToDamage._pCharacter != null)
        {
            this._mask = (1 << Mathf.FloorToInt(this._actorToDamage._pCharacter.gameObject.layer)) | (1 << GlobalDefines.GameDefines._cLayerTriggers) | (1 << GlobalDefines.GameDefines._cLayerUnitClickBox) | (1 << GlobalDefines.GameDefines._cLayerBuildPoint);
            this._mask = ~this._mask;
        }

		this._actorToDamage = null;
        this._dummyObj = null;

		
        bool reflectedOfPlayer = false;
		// While rank monitoring is on and the firing weapon's owner is alive, the new heading runs
		// from that owner's _pTargetPos through the ammo's position; otherwise the shot simply
		// reverses.
		if(GlobalInGameData._pIsMonitoringRank && WeaponRanged.FindWeaponRanged(this._ownerIdWeaponRanged, ref this._dummyWeaponRanged))
		{
			if(this._dummyWeaponRanged._pCharacterOwner != null
				&& this._dummyWeaponRanged._pCharacterOwner._pOwnerActor != null
				&& this._dummyWeaponRanged._pCharacterOwner._pOwnerActor._pIsAlive)
			{
				this.transform.forward = (this.transform.position - this._dummyWeaponRanged._pCharacterOwner._pOwnerActor._pTargetPos).normalized;
				reflectedOfPlayer = true;
			}
		}
		
		if(!reflectedOfPlayer)
		{
        	this.transform.forward = -this.transform.forward;
		}
		
        GameObject temp = PrefabPool.Instance.GetObject(GlobalDefines.GameDefines._cPfxName_MiniFigHit, this.transform.position, this.transform.rotation);

        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.PlayOneShot3DSound(_cReflectionSfx, this.transform.position);
        }

        // Example: outside rank monitoring, 10 damage becomes 7 and the heading turns by up to 20
        // degrees either way about the ammo's up axis. With monitoring on, damage is kept and the
        // spread is 10 degrees.
        float accuracyMod = GlobalInGameData._pIsMonitoringRank ? 10.0f : _cReflectedAccuracyCone;
        float rotation = UnityEngine.Random.Range(-accuracyMod, accuracyMod);
        this.transform.Rotate(this.transform.up, rotation);
        // Resetting the start point makes Update measure the new travel limit from the point of
        // reflection.
        this._initialPos = this.transform.position;
        this._baseDamage *= GlobalInGameData._pIsMonitoringRank ? 1.0f : _cReflectedDamageMutiplier;

        // create a ray
        this._ray.origin = this.transform.position;
        this._ray.direction = this.transform.forward;
        Physics.Raycast(this._ray, out this._hitInfo, float.PositiveInfinity, this._mask);

        if (this._hitInfo.collider != null)
        {
            // Unlike Shoot, no wall check or collider shortening is applied here.
            this._lifeDisplacementSqrd = this._hitInfo.distance * this._hitInfo.distance;
            if (GlobalDefines.GameDefines.IsActorLayer(this._hitInfo.collider.gameObject.layer))
            {
                this._dummyObj = this._hitInfo.collider.gameObject;
                
                if (this._dummyObj != null)
                {
                    this._actorToDamage = this._dummyObj.GetComponent<Actor>();
                    if (this._actorToDamage == null)
                    {
                        while (this._dummyObj.transform.parent != null)
                        {
                            this._dummyObj = this._dummyObj.transform.parent.gameObject;
                            if (this._dummyObj != null)
                            {
                                this._actorToDamage = this._dummyObj.GetComponent<Actor>();
                                if (this._actorToDamage != null)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }

                if (this._actorToDamage == null)
                {
                    Debug.LogWarning("Ammo::Shoot - objet on actor layer does not have an actor component! - " + this._hitInfo.collider.gameObject.name);
                    this._hitInfo.collider.gameObject.SendMessageUpwards("TakeDamage", this._baseDamage, SendMessageOptions.DontRequireReceiver);
                }

                this._dummyObj = null;
            }
        }

        // didnt hit ?
        else
        {
            // A reflected miss gets the timer, which Update checks before the distance limit still
            // left over from the first shot.
            this._lifeTime = 3.0f;
        }
    }
}
