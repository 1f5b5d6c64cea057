/*
 * Fires bursts of pooled ammo from a muzzle point toward a stored target position. Each instance
 * joins a static list in Awake with a new id and leaves it in OnDestroy, so FindWeaponRanged can
 * recover a weapon from the id it hands to the pool and to each shot. Fire records scale, target
 * and layer, then starts BurstFire; the _isFiring flag rejects overlapping bursts. Burst damage is
 * split evenly across its shots.
 */
using System.Collections;
using System.Collections.Generic;

using DeepThought;
using UnityEngine;

public class WeaponRanged : Weapon
{
	[SerializeField]
	protected Transform _muzzle;
	
	private int _idWeaponRanged;
	private int _burstFireNumShotsMin;
	private int _burstFireNumShotsMax;
	private int _burstFireNumShots;
	private int _burstFireCount;
	private int _ownerLayer;
	private bool _isFiring;
	private Ammo _tempAmmo;
	private GlobalDefines.AMMO _ammoType;
	private float _ammoSpeed;
	private float _range;
	private float _ammoScale;
	private float _accuracyConeRadius;
	private float _burstFireTime;
	private Vector3 _targetPos;
	private List<string> _fireSounds;
	
	/// <summary>
	/// Never reset, so ids keep rising for the session and an id from a destroyed weapon is not
	/// handed out again.
	/// </summary>
	private static int _nextIdWeaponRanged = 0;
	private static List<WeaponRanged> _weaponsRanged = new List<WeaponRanged>();
	
	public static List<WeaponRanged> _pListWeaponRanged
	{
		get {
			return _weaponsRanged;
		}
	}
	
	public int _pIdWeaponRanged
	{
		get {
			return _idWeaponRanged;
		}
	}
	
	public GlobalDefines.AMMO _pAmmoType
	{
		get {
			return _ammoType;
		}
		set {
			_ammoType = value;
		}
	}
	
	public float _pAmmoSpeed
	{
		set {
			_ammoSpeed = value;
		}
	}
	
	/// <summary>
	/// Zero or less becomes 1, and a min above the current max raises max to match: with max 3,
	/// setting min to 5 gives min 5 and max 5.
	/// </summary>
	public int _pBurstNumShotsMin
	{
		set {
			_burstFireNumShotsMin = value;
			if(_burstFireNumShotsMin <= 0)
			{
				_burstFireNumShotsMin = 1;
			}
			else if(_burstFireNumShotsMin > _burstFireNumShotsMax)
			{
				_burstFireNumShotsMax = _burstFireNumShotsMin;
			}
		}
	}
	
	public int _pBurstNumShotsMax
	{
		get {
			return _burstFireNumShotsMax;
		}
		// A max below min pulls min down to it: with min 4, setting max to 2 gives both 2.
		set {
			_burstFireNumShotsMax = value;
			if(_burstFireNumShotsMax < _burstFireNumShotsMin)
			{
				_burstFireNumShotsMin = _burstFireNumShotsMax;
			}
		}
	}
	
	public float _pBurstFireTime
	{
		set {
			_burstFireTime = value;
		}
	}
	
	/// <summary>
	/// Stores half the diameter, so a diameter of 10 lets each shot turn up to 5 degrees either
	/// way.
	/// </summary>
	public float _pAccuracyConeDiameter
	{
		set {
			_accuracyConeRadius = value * 0.5f;
		}
	}
	
	public float _pRange
	{
		get {
			return _range;
		}
		set {
			_range = value;
		}
	}
	
	/// <summary>
	/// Skips null entries; on the first id match it writes foundWeapon and returns true, otherwise
	/// foundWeapon is left untouched.
	/// </summary>
	public static bool FindWeaponRanged(int idWeaponRanged, ref WeaponRanged foundWeapon)
	{
		foreach(WeaponRanged weapon in _pListWeaponRanged)
		{
			if(weapon == null)
			{
				continue;
			}
			
			if(weapon._pIdWeaponRanged == idWeaponRanged)
			{
				foundWeapon = weapon;
				return true;
			}
		}
		return false;
	}
	
	protected override void Awake()
	{
		_type = GlobalDefines.WEAPON_TYPE.RANGED;
		base.Awake();
		
		// The Contains check stops a repeated Awake from adding this weapon twice or taking a
		// second id.
		if(!_weaponsRanged.Contains(this))
		{
			_weaponsRanged.Add(this);
			_idWeaponRanged = _nextIdWeaponRanged++;
		}
		
		if(_muzzle == null)
		{
			Debug.LogWarning("WeaponRanged::Awake - weapon does not have a muzzle marker point defined in its prefab in the editor, projectiles will be inaccurate. Weapon: " + _pWeapon.ToString());
			_muzzle = _pRootTransform;
		}
	}
	
	public override void OnDestroy()
	{
		_muzzle = null;
		base.OnDestroy();
		_weaponsRanged.Remove(this);
	}
	
	public bool Fire(float scale, Vector3 pos, int ownerLayer)
	{
		// While a burst runs, Fire returns false and the stored scale, target and layer stay
		// unchanged.
		if(_isFiring)
		{
			return false;
		}
		
		_ammoScale = scale;
		_targetPos = pos;
		_ownerLayer = ownerLayer;
		StartCoroutine(BurstFire());
		return true;
	}
	
	private IEnumerator BurstFire()
	{
		_isFiring = true;
		_burstFireCount = 0;
		// The int overload excludes its upper bound, hence the +1: min 2 and max 4 give 2, 3 or 4
		// shots.
		_burstFireNumShots = UnityEngine.Random.Range(_burstFireNumShotsMin, _burstFireNumShotsMax + 1);
		
		while(_burstFireCount < _burstFireNumShots)
		{
			AmmoPool._pInstance.GetAmmoInstance(_ammoType, _idWeaponRanged, out _tempAmmo);
			
			// When the pool returns no ammo, the shot is skipped but still counts toward the
			// burst.
			if(_tempAmmo != null)
			{
				Transform ammoTransform = _tempAmmo.transform;
				ammoTransform.position = _muzzle.position;
				
				// orient the ammo towards the active camera
				if(GlobalInGameData._pActiveCamera != null)
				{
					Vector3 toCamera = GlobalInGameData._pActiveCamera.transform.position - _muzzle.position;
					ammoTransform.up = toCamera.normalized;
				}
				else
				{
					ammoTransform.up = Vector3.up;
				}
				
				Vector3 toTarget = _targetPos - _muzzle.position;
				ammoTransform.forward = toTarget.normalized;
				
				// The angle is drawn within plus or minus the radius; for a player-allegiance
				// owner it is scaled by the rank multiplier for that owner's group.
				float rotation = UnityEngine.Random.Range(-_accuracyConeRadius, _accuracyConeRadius);
				if(_pCharacterOwner != null && _pCharacterOwner._pAllegiance == ActorAllegiance._pPlayerAllegiance)
				{
					rotation *= GlobalInGameData.GetRankMultiplier(GlobalDefines.RANK_EFFECT.CONE, _pCharacterOwner._pGroup);
				}
				ammoTransform.Rotate(ammoTransform.up, rotation);
				
				_tempAmmo.SetScale(_ammoScale);
				_tempAmmo._pDamageType = _pDamageType;
				if(_pCharacterOwner != null)
				{
					_tempAmmo._pOwnerGroup = _pCharacterOwner._pGroup;
				}
				
				// Each shot carries the damage divided by the burst size, so 30 damage over 3
				// shots gives 10 per shot.
				bool fired = _tempAmmo.Shoot(_pIdWeaponRanged, _ammoSpeed, _pDamage / _burstFireNumShots, _ownerLayer);
				
				if(fired && _fireSounds != null && _fireSounds.Count != 0)
				{
					int randomSound = UnityEngine.Random.Range(0, _fireSounds.Count);
					if(SoundManager.Instance != null)
					{
						SoundManager.Instance.PlayOneShot3DSound(_fireSounds[randomSound], _muzzle.transform.position);
					}
				}
			}
			
			// Waits only between shots: 3 shots mean two waits, and the last shot ends the burst
			// at once.
			if(++_burstFireCount != _burstFireNumShots)
			{
				yield return new WaitForSeconds(_burstFireTime);
			}
		}
		
		_isFiring = false;
	}
	
	public override void ResetOnStopUse()
	{
		base.ResetOnStopUse();
		// Clearing the flag lets Fire start a new burst; it does not stop a BurstFire coroutine
		// that is already running.
		_isFiring = false;
	}
	
	public void SetUpFireSoundsFromData(ref List<Neuron> soundList)
	{
		// Null or empty input keeps any existing sound list; otherwise the list is cleared and
		// refilled with the neuron names used as sound keys.
		if(soundList == null)
		{
			return;
		}
		
		if(soundList.Count == 0)
		{
			return;
		}
		
		if(_fireSounds == null)
		{
			_fireSounds = new List<string>(soundList.Count);
		}
		_fireSounds.Clear();
		
		foreach(Neuron sound in soundList)
		{
			if(sound == null)
			{
				continue;
			}
			_fireSounds.Add(sound.getName());
		}
	}
	
	private void OnDrawGizmos()
	{
		if(_muzzle != null && _pCharacterOwner != null)
		{
			Gizmos.color = _pCharacterOwner._pAllegiance == GlobalDefines.ALLEGIANCE.JEDI ? Color.green : Color.red;
			Gizmos.DrawSphere(_muzzle.position, 0.1f);
		}
	}
}
