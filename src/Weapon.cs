/*
 * Base component for weapons. Each instance registers in a static list with an incrementing id so
 * FindWeapon can look it up. It reports damage scaled for player-squad owners, and it attaches its
 * root transform to a socket, remembering the scale to restore later.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Weapon : MonoBehaviour
{
    protected GlobalDefines.WEAPON _weapon = GlobalDefines.WEAPON.INVALID_WEAPON;
    protected GlobalDefines.WEAPON_TYPE _type = GlobalDefines.WEAPON_TYPE.INVALID;
    protected GlobalDefines.DAMAGE_TYPE _damageType = GlobalDefines.DAMAGE_TYPE.INVALID;

    // weapon monitor variables
    private static int _nextIdWeapon = 0;
    private static List<Weapon> _weapons = new List<Weapon>();
    // public accessor to weapon list
    public static List<Weapon> _pListWeapon
    {
        get
        {
            return Weapon._weapons;
        }
    }
    protected int _idWeapon;
    // public access to weapon id
    public int _pIdWeapon { get { return this._idWeapon; } }
    
    protected int _characterOwnerGameObjectHash;
	protected Weapon _dummyWeapon;
	protected Character _dummyChar;
	
    public int _pCharacterGameObjectHash { set { this._characterOwnerGameObjectHash = value; }}

    protected Character _ownerCharacter;
    public Character _pCharacterOwner { get { return this._ownerCharacter; } set { _ownerCharacter = value; } }
    public GlobalDefines.WEAPON _pWeapon { get { return this._weapon; } set { this._weapon = value; } }
    public GlobalDefines.DAMAGE_TYPE _pDamageType { get { return this._damageType; } set { _damageType = value; } }

    public GlobalDefines.WEAPON_TYPE _pWeaponType { get { return this._type; } }

    /// <summary>
    /// Example: a base of 10 with a rank multiplier of 1.5 and a cheat multiplier of 2 reads as 30
    /// for a player-squad owner, while other owners read 10. The setter always writes the unscaled
    /// base.
    /// </summary>
    private float _damageAmountBase = 0.0f;
    public float _pDamage
    {
        get
        {
            if (this._pCharacterOwner != null
                && ActorAllegiance.IsUsingPlayerSquad(_pCharacterOwner._pAllegiance))
            {
                return _damageAmountBase * GlobalInGameData.GetRankMultiplier(GlobalDefines.RANK_EFFECT.DAMAGE, this._pCharacterOwner._pGroup) * CheatMonitor._pInstance.CheatDamageMultiplier();
            }
            return this._damageAmountBase;
        }
        set { this._damageAmountBase = value; }
    }
    
    [SerializeField]
    protected Transform _attachMarker;
    public Transform _pAttachMarker { get { return this._attachMarker; } }

    private Transform _rootTransform;
    public Transform _pRootTransform { get { return this._rootTransform; } set { this._rootTransform = value; } }

    /// <summary>
    /// Stays zero until the first attach, and ResetScale treats zero as nothing to restore.
    /// </summary>
    private Vector3 _initialScale = Vector3.zero;

    // -- public static && interface functions --//
    public static bool FindWeapon(int idWeapon, ref Weapon foundWeapon)
    {
        // Linear search by id; foundWeapon is left untouched when nothing matches.
        foreach (Weapon weapon in Weapon._pListWeapon)
        {
            if (weapon == null)
            {
                continue;
            }

            if (weapon._pIdWeapon == idWeapon)
            {
                foundWeapon = weapon;
                return true;
            }
        }

        return false;
    }

    // -- Unity callbacks --//
    #region Unity callbacks
    protected virtual void Awake()
    {
        // The root transform defaults to this transform unless it was set before Awake.
        if (this._rootTransform == null)
        {
            this._rootTransform = this.transform;
        }

        // The Contains check stops the same instance from being registered, or numbered, twice.
        if (!Weapon._weapons.Contains(this))
        {
            Weapon._weapons.Add(this);
            this._idWeapon = Weapon._nextIdWeapon++;
        }
    }

    public virtual void OnDestroy()
    {
        Weapon._weapons.Remove(this);
    }

    #endregion

    public void ResetScale()
    {
        if (this._initialScale == Vector3.zero)
        {
            return;
        }

        if (this._pRootTransform.localScale == this._initialScale)
        {
            return;
        }

        this._pRootTransform.localScale = this._initialScale;
    }

    public virtual void ResetOnStopUse()
    {
        this.ResetScale();
    }

    /// <summary>
    /// Does nothing when there is no destination or no attach marker.
    /// </summary>
    public void AttachWeaponToMarker(ref Transform destination, float scale)
    {
        if (destination == null)
        {
            return;
        }

        if (this._attachMarker == null)
        {
            return;
        }

        // The new local scale is the current world scale times the factor. Example: a lossy scale
        // of 2 and a scale of 0.5 give a local scale of 1 before reparenting.
        this._initialScale = this._pRootTransform.localScale;
        this._pRootTransform.localScale = this._pRootTransform.lossyScale * scale;

        // set weapon rotation to that of the new destination
        this._pRootTransform.rotation = destination.rotation;

        // set position of weapon to that of the new destination
        this._pRootTransform.position = destination.position;

        // offset position of weapon to that of the new positions relationship with the attached marker
        this._pRootTransform.position += (this._pRootTransform.position - this._attachMarker.position);

        // set parent of weapon to that of the destination
        this._pRootTransform.parent = destination;
    }
}
