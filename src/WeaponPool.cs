/*
 * A lazily created singleton that keeps one list of instantiated weapon prefabs per WEAPON value,
 * lends them to characters and takes them back. An instance is built from game-data neurons in
 * this order: the prefab resource path, then damage and damage type, then either ranged fields
 * (ammo, speed, range, burst, cone, fire sounds) or melee sound lists and the reflect flag.
 * GetWeaponInstance reuses a free entry or creates one, logging that creation happened during
 * play. FreeWeapon hides the instance and parents it under a holder object that, like every pooled
 * weapon, survives scene loads. Results travel through the shared _tempData field and the global
 * dummy neuron, so each call must finish before the next starts.
 */
using UnityEngine;
using System.Collections.Generic;
using DeepThought;

public class WeaponPool
{
	#region VARIABLES
	/// <summary>
	/// Backing field for _pInstance.
	/// </summary>
	private static WeaponPool	_instance;

	/// <summary>
	/// Data neuron of the weapon being built. It is set by CreateWeaponInstanceFromData and read by
	/// the two specific setup methods during the same call.
	/// </summary>
	private Neuron												_initDataNeuron;
	/// <summary>
	/// Carries the found or created entry from FindExistingWeaponInstance or
	/// CreateWeaponInstanceFromData back to the public caller. It is null when creation fails, and
	/// the public methods null it again when they finish.
	/// </summary>
	private WeaponData											_tempData;
	private GameObject											_weaponPoolObj;
	private List<WeaponData>									_tempListWeaponData;
	/// <summary>
	/// Maps each weapon value to every instance of it ever created, both in use and free.
	/// </summary>
	private Dictionary<GlobalDefines.WEAPON, List<WeaponData>>	_weapons;

	#endregion
	
	#region	PRIVATE COMPONENTS

	//for the "used" loop
	internal class WeaponData
	{
		/// <summary>
		/// One pooled instance. _currentOwnerIdCharacter is -1 whenever nobody holds it.
		/// </summary>
		private bool			_inUse;
		internal Weapon			_weaponScript;
		internal GameObject		_weaponObj;
		internal int			_currentOwnerIdCharacter = -1;

		/// <summary>
		/// Drops the references without destroying the GameObject. ClearWeaponPool destroys the
		/// object first.
		/// </summary>
		internal void		ResetAll()
		{
			_inUse						= false;
			_currentOwnerIdCharacter	= -1;
			_weaponScript				= null;
			_weaponObj					= null;
		}

		/// <summary>
		/// Detaches the object from the holder. It does not reactivate the object; that is left to
		/// the new owner.
		/// </summary>
		internal void		StartUse(int ownerIdActor)
		{
			_inUse						= true;
			_currentOwnerIdCharacter	= ownerIdActor;
			if(_weaponObj != null)
			{
				_weaponObj.transform.parent = null;
			}
		}

		/// <summary>
		/// Hides the object, detaches it, moves the whole hierarchy back to the default layer and
		/// lets the script reset itself.
		/// </summary>
		internal void		StopUse()
		{
			_inUse						= false;
			_currentOwnerIdCharacter	= -1;
			
			if(_weaponObj != null)
			{
				_weaponObj.SetActive(false);
				_weaponObj.transform.parent = null;
				GlobalDefines.GameDefines.SetLayerRecursively(_weaponObj, GlobalDefines.GameDefines._cLayerDefault);
                _weaponScript.ResetOnStopUse();
			}
		}

		internal bool		IsInUse()
		{
			// Both conditions are needed. StartUse(-1) would set the flag yet still leave the
			// entry counted as free.
			return _inUse && _currentOwnerIdCharacter != -1;
		}

		public WeaponData()
		{
		}
		
		~WeaponData()
		{
			ResetAll();
		}
	}

	#endregion

	#region INITIALIZERS

	// Constructor
	private WeaponPool() 
	{
		// create dictionary based on number of weapons in weapon type indexes
		_weapons = new Dictionary<GlobalDefines.WEAPON, List<WeaponData>>((int)GlobalDefines.WEAPON.NUM_WEAPONS);
		
		// Creates an empty list for every enum value from BLASTER_HEAVY_01_BLUE up to, but not
		// including, NUM_WEAPONS. The direct dictionary indexing elsewhere relies on that list
		// being present.
		for(GlobalDefines.WEAPON i = GlobalDefines.WEAPON.BLASTER_HEAVY_01_BLUE; i != GlobalDefines.WEAPON.NUM_WEAPONS; ++i)
		{
			List<WeaponData> actorPool = new List<WeaponData>();
			_weapons.Add(i, actorPool);
		}
		
		// The holder parents every free weapon. DontDestroyOnLoad keeps it, and the pooled objects
		// under it, alive across scene changes.
		_weaponPoolObj = new GameObject(_cWeaponHolderObjectName);
		Object.DontDestroyOnLoad(_weaponPoolObj);
	}
	
	#endregion

	#region STATIC VARIABLES

	/// <summary>
	/// Name of the holder GameObject.
	/// </summary>
	private static readonly	string											_cWeaponHolderObjectName				= "xxxUnusedWeapons";

	/// <summary>
	/// Child node names looked up with tryGetChild under a weapon's data neuron.
	/// </summary>
	private static readonly	string											_cNodeName_Ammo							= "ammo";
	private static readonly	string											_cNodeName_BurstNumShotsMin				= "burstNumShotsMin";
	private static readonly	string											_cNodeName_BurstNumShotsMax				= "burstNumShotsMax";
	private static readonly	string											_cNodeName_BurstTimeBetween				= "burstTimeBetween";
	private static readonly	string											_cNodeName_Cone							= "cone";
	private static readonly	string											_cNodeName_Damage						= "damage";
	private static readonly	string											_cNodeName_DamageType					= "damageType";
	private static readonly	string											_cNodeName_FireSounds					= "fireSounds";
	private static readonly	string											_cNodeName_ImpactSounds					= "impactSounds";
	private static readonly	string											_cNodeName_Range						= "range";
	private static readonly	string											_cNodeName_ReflectLazers				= "reflectLazers";
	private static readonly	string											_cNodeName_SheatheSounds				= "sheatheSounds";
	private static readonly	string											_cNodeName_Speed						= "speed";
	private static readonly	string											_cNodeName_SwingSounds					= "swingSounds";
	private static readonly	string											_cNodeName_UnsheatheSounds				= "unsheatheSounds";

	/// <summary>
	/// Shared scratch list for sound child neurons. It is cleared after each use so the next sound
	/// node starts empty.
	/// </summary>
	private	List<Neuron>													_tempListNeuron							= new List<Neuron>(); // used during creation
	
	#endregion
	
	#region PROPERTIES

	/// <summary>
	/// The pool, and with it the holder object, is created on first access.
	/// </summary>
	public static WeaponPool _pInstance
	{
		get
		{
			if(_instance == null)
			{
				_instance = new WeaponPool();
			}
			
			return _instance;
		}
	}

	#endregion

	#region DESTRUCTOR

	/// <summary>
	/// When the pool is finalized, every pooled object and the holder are destroyed.
	/// </summary>
	~WeaponPool()
	{
		ClearWeaponPool();
		_weapons = null;
		
		// destroy the watch container
		Object.Destroy(_weaponPoolObj);
	}

	#endregion

	#region PUBLIC METHODS

	// call this method to create the pool of weapons in a level that will be streamed in, otherwise pool will grow dynamically
	// which is a cost when you don't want it during gameplay
	public void PreMakeWeaponOfType(GlobalDefines.WEAPON type)
	{
		// if this is the none, nothing to do
		if(type == GlobalDefines.WEAPON.INVALID_WEAPON)
		{
			return;
		}
		
		// try to find free weapon of this type to use
		CreateWeaponInstanceFromData(type);
		
		// CreateWeaponInstanceFromData leaves its result in _tempData. The new instance is stopped
		// at once so it counts as free and rests under the holder.
		if(_tempData != null)
		{
			if(_tempData._weaponObj != null)
			{
				_tempData.StopUse();

				_tempData._weaponObj.transform.parent = _weaponPoolObj.transform;
				_tempData._weaponObj.transform.localPosition = Vector3.zero;	
				
				// check if ranged weapon, do ammo pre-make as well
				if(_tempData._weaponScript != null)
				{
					if(_tempData._weaponScript._pWeaponType == GlobalDefines.WEAPON_TYPE.RANGED)
					{
						// Ranged weapons also pre-make ammo, enough for one maximum burst.
						AmmoPool._pInstance.PreMakeAmmoOfType((_tempData._weaponScript as WeaponRanged)._pAmmoType, (_tempData._weaponScript as WeaponRanged)._pBurstNumShotsMax);
					}
				}
			}
		}
		_tempData = null;
	}

	// used by actor request to retreive a weapon instance
	public void GetWeaponInstance(GlobalDefines.WEAPON weapon, int ownerIdCharacter, out Weapon weaponScript)
	{
		// On the INVALID_WEAPON value or a failed creation, the caller receives null.
		weaponScript = null;
		
		if(weapon == GlobalDefines.WEAPON.INVALID_WEAPON)
		{
			return;
		}
		
		//try to find free weapon of this type to use
		if(!FindExistingWeaponInstance(weapon))
		{
			// A free instance is reused when one exists. Otherwise a new one is built, and a
			// warning is logged because this happens during play.
			CreateWeaponInstanceFromData(weapon, true);	
		}
				
		if(_tempData != null)
		{
			weaponScript = _tempData._weaponScript;
			// The enum value is stamped on the script so it knows which weapon it is.
			weaponScript._pWeapon = weapon;
			
			_tempData.StartUse(ownerIdCharacter);
		}
		_tempData = null;
	}
	
	// used by character to give up a weapon instance
	public void FreeWeapon(GlobalDefines.WEAPON weapon, int idWeapon, int ownerIdCharacter)
	{
		// Rejects values whose integer is not below the number of lists. With 40 lists, any value
		// cast to 40 or higher returns at once.
		if(_weapons.Count <= (int)weapon)
		{
			return;
		}
		
		_tempListWeaponData = _weapons[weapon];
		
		foreach(WeaponData wData in _tempListWeaponData)
		{
			if(wData == null)
			{
				continue;
			}
			
			if(wData.IsInUse() == false)
			{
				continue;
			}
			
			if(wData._weaponScript == null)
			{
				continue;
			}
			
			if(wData._weaponObj == null)
			{
				continue;
			}
			
			// Only entries held by this owner with this weapon id are released. The loop does not
			// stop at the first match, so every matching entry is freed.
			if(wData._currentOwnerIdCharacter == ownerIdCharacter && idWeapon == wData._weaponScript._pIdWeapon)
			{
				wData.StopUse();
				
				// set the owner information in the weapon script to null/false now that it is not being used.
				wData._weaponScript._pCharacterGameObjectHash = -1;
				wData._weaponScript._pCharacterOwner = null;
				
				if(_weaponPoolObj != null)
				{
					wData._weaponObj.transform.parent = _weaponPoolObj.transform;
				}
				wData._weaponObj.transform.localPosition = Vector3.zero;
			}
		}
		_tempListWeaponData = null;
	}
	
	#endregion
	
	#region PRIVATE METHODS
	
	// find an unused instance of this weapon
	private bool FindExistingWeaponInstance(GlobalDefines.WEAPON weapon)
	{
		// Returns true with the first free entry that has both an object and a script in
		// _tempData. Callers have already filtered out INVALID_WEAPON.
		_tempListWeaponData = _weapons[weapon];
		
		foreach(WeaponData wData in _tempListWeaponData)
		{
			if (wData == null)
			{
				continue;
			}
			
			if (wData.IsInUse() == true)
			{
				continue;
			}
			
			if((wData._weaponObj != null) && (wData._weaponScript != null))
			{
				_tempData = wData;
				return true;
			}
		}
		
		_tempListWeaponData = null;
		return false;
	}
	
	private void CreateWeaponInstanceFromData(GlobalDefines.WEAPON type, bool logCreation = false)
	{
		// Without the data facade nothing is built and _tempData is left as it was.
		if(Facades<GameDataFacade>.Instance == null)
		{
			return;
		}
		
		if(logCreation)
		{
			Debug.LogWarning("WEAPON POOL - creating a weapon during gameplay: " + type.ToString());
		}
		
		// get the base data neuron for the weapon
		Facades<GameDataFacade>.Instance.LookUpWeaponTypeDataNeuron(type, out _initDataNeuron);
		
		if(_initDataNeuron == null)
		{
			Debug.LogWarning("WeaponPool::CreateWeaponInstanceFromData - could not find data node for weapon type: " + type.ToString());
			return;
		}
		
		// look under _cDataNodeName_Prefab child node to find the base prefab information
		GlobalDefines.GameDefines._globalDummyNeuron = _initDataNeuron.tryGetChild(GlobalDefines.GameDefines._cDataNodeName_Prefab);
		
		if(GlobalDefines.GameDefines._globalDummyNeuron == null)
		{
			Debug.LogWarning("WeaponPool::CreateWeaponInstanceFromData - could not find the prefab Child in the weapon Data neuron. Weapon: " + type.ToString());
			return;
		}
		
		// create temporary weapon data
		_tempData = new WeaponData();
		
		// try to create from prefab information
		_tempData._weaponObj = Object.Instantiate(Resources.Load(GlobalDefines.GameDefines._globalDummyNeuron.Text)) as GameObject;
		if (_tempData._weaponObj != null)
		{
			// where is the primary weapon script ?
			_tempData._weaponScript = _tempData._weaponObj.GetComponent<Weapon>();
			
			// if it's not where expected, check children
			if (_tempData._weaponScript == null)
			{
				_tempData._weaponScript = _tempData._weaponObj.GetComponentInChildren<Weapon>();
			}
			
			if(_tempData._weaponScript == null)
			{
				Debug.LogWarning("WeaponPool::CreateWeaponInstanceFromData - SETUP ISSUE this weapon prefab does not have a weapon script component, it needs one.... Type: " + type.ToString());
				// The broken instance is destroyed and _tempData cleared, so callers see a failure
				// and nothing is added to the pool.
				Object.Destroy(_tempData._weaponObj);
				_tempData = null;
			}
			else
			{
				// The root transform is the position WeaponMelee uses for its sheathe, draw and
				// swing sounds.
				_tempData._weaponScript._pRootTransform = _tempData._weaponObj.transform;
				
				// if it did create, set some of the fields from the weapon data
				GlobalDefines.GameDefines._globalDummyNeuron = _initDataNeuron.tryGetChild(_cNodeName_Damage);
				if(GlobalDefines.GameDefines._globalDummyNeuron != null)
				{
					_tempData._weaponScript._pDamage = GlobalDefines.GameDefines._globalDummyNeuron.Number;
				}
				else
				{
					Debug.LogWarning("WeaponPool::CreateWeaponInstanceFromData - could not find the Damage Child in the weapon Data neuron. Weapon: " + _tempData._weaponScript._pWeapon.ToString());
				}
				
				GlobalDefines.GameDefines._globalDummyNeuron = _initDataNeuron.tryGetChild(_cNodeName_DamageType);
				if(GlobalDefines.GameDefines._globalDummyNeuron != null)
				{
					// The stored number is cast directly to the DAMAGE_TYPE enum.
					_tempData._weaponScript._pDamageType = (GlobalDefines.DAMAGE_TYPE)GlobalDefines.GameDefines._globalDummyNeuron.Number;
				}
				else
				{
					Debug.LogWarning("WeaponPool::CreateWeaponInstanceFromData - could not find the Damage Type Child in the weapon Data neuron. Weapon: " + _tempData._weaponScript._pWeapon.ToString());
				}
				
				// we have a base weapon script, is it a ranged weapon?
				if(_tempData._weaponScript._pWeaponType == GlobalDefines.WEAPON_TYPE.RANGED)
				{
					WeaponSpecificSetupRanged(ref _tempData._weaponScript);
				}
				else if(_tempData._weaponScript._pWeaponType == GlobalDefines.WEAPON_TYPE.MELEE)
				{
					WeaponSpecificSetupMelee(ref _tempData._weaponScript);
				}
				
				// Registered only after a successful setup. It is kept alive across scene loads
				// like the holder.
				_weapons[type].Add(_tempData);
				Object.DontDestroyOnLoad(_tempData._weaponObj);
			}
		}
		else
		{
			Debug.LogWarning("WeaponPool::CreateWeaponInstanceFromData - could not create the weapon from pRefab. Prefab Name: " + GlobalDefines.GameDefines._globalDummyNeuron.Text);
			_tempData = null;
		}
	}
	
	// weapon required setup for ranged weapons from data only available at time of pool creation - set on the weapon script itself
	private void WeaponSpecificSetupRanged(ref Weapon weapon)
	{
		if(_initDataNeuron == null)
		{
			return;
		}
		
		// Every ranged field is optional. A missing node logs a warning and leaves the script's
		// existing value.
		GlobalDefines.GameDefines._globalDummyNeuron = _initDataNeuron.tryGetChild(_cNodeName_Ammo);
		if(GlobalDefines.GameDefines._globalDummyNeuron != null)
		{
			(weapon as WeaponRanged)._pAmmoType = GlobalDefines.GameDefines.GetAmmoTypeFromName(GlobalDefines.GameDefines._globalDummyNeuron.Text);
		}
		else
		{
			Debug.LogWarning("WeaponPool::WeaponSpecificSetupRanged - could not find the ammo Child in the weapon Data neuron. Weapon: " + weapon._pWeapon.ToString());
		}
		
		GlobalDefines.GameDefines._globalDummyNeuron = _initDataNeuron.tryGetChild(_cNodeName_Speed);
		if(GlobalDefines.GameDefines._globalDummyNeuron != null)
		{
			(weapon as WeaponRanged)._pAmmoSpeed = GlobalDefines.GameDefines._globalDummyNeuron.Number;
		}
		else
		{
			Debug.LogWarning("WeaponPool::WeaponSpecificSetupRanged - could not find the speed Child in the weapon Data neuron. Weapon: " + weapon._pWeapon.ToString());
		}
		
		GlobalDefines.GameDefines._globalDummyNeuron = _initDataNeuron.tryGetChild(_cNodeName_Range);
		if(GlobalDefines.GameDefines._globalDummyNeuron != null)
		{
			(weapon as WeaponRanged)._pRange = GlobalDefines.GameDefines._globalDummyNeuron.Number;
		}
		else
		{
			Debug.LogWarning("WeaponPool::WeaponSpecificSetupRanged - could not find the range Child in weapon Data neuron. Weapon: " + weapon._pWeapon.ToString());
		}
		
		GlobalDefines.GameDefines._globalDummyNeuron = _initDataNeuron.tryGetChild(_cNodeName_BurstNumShotsMin);
		if(GlobalDefines.GameDefines._globalDummyNeuron != null)
		{
			(weapon as WeaponRanged)._pBurstNumShotsMin = (int)GlobalDefines.GameDefines._globalDummyNeuron.Number;
		}
		else
		{
			Debug.LogWarning("WeaponPool::WeaponSpecificSetupRanged - could not find the burst num shots min Child in weapon Data neuron. Weapon: " + weapon._pWeapon.ToString());
		}
		
		GlobalDefines.GameDefines._globalDummyNeuron = _initDataNeuron.tryGetChild(_cNodeName_BurstNumShotsMax);
		if(GlobalDefines.GameDefines._globalDummyNeuron != null)
		{
			(weapon as WeaponRanged)._pBurstNumShotsMax = (int)GlobalDefines.GameDefines._globalDummyNeuron.Number;
		}
		else
		{
			Debug.LogWarning("WeaponPool::WeaponSpecificSetupRanged - could not find the burst num shots m,ax Child in weapon Data neuron. Weapon: " + weapon._pWeapon.ToString());
		}
		
		GlobalDefines.GameDefines._globalDummyNeuron = _initDataNeuron.tryGetChild(_cNodeName_BurstTimeBetween);
		if(GlobalDefines.GameDefines._globalDummyNeuron != null)
		{
			(weapon as WeaponRanged)._pBurstFireTime = GlobalDefines.GameDefines._globalDummyNeuron.Number;
		}
		else
		{
			Debug.LogWarning("WeaponPool::WeaponSpecificSetupRanged - could not find the burst Time Child in weapon Data neuron. Weapon: " + weapon._pWeapon.ToString());
		}
		
		GlobalDefines.GameDefines._globalDummyNeuron = _initDataNeuron.tryGetChild(_cNodeName_Cone);
		if(GlobalDefines.GameDefines._globalDummyNeuron != null)
		{
			(weapon as WeaponRanged)._pAccuracyConeDiameter = GlobalDefines.GameDefines._globalDummyNeuron.Number;
		}
		else
		{
			Debug.LogWarning("WeaponPool::WeaponSpecificSetupRanged - could not find the accuracy cone child in weapon Data neuron. Weapon: " + weapon._pWeapon.ToString());
		}
		
		GlobalDefines.GameDefines._globalDummyNeuron = _initDataNeuron.tryGetChild(_cNodeName_FireSounds);
		if(GlobalDefines.GameDefines._globalDummyNeuron != null)
		{
			// The sound neurons are copied into the shared list, passed on, then cleared for the
			// next reader.
			GlobalDefines.GameDefines._globalDummyNeuron.getChildren(_tempListNeuron);
			(weapon as WeaponRanged).SetUpFireSoundsFromData(ref _tempListNeuron);
			_tempListNeuron.Clear();
		}
		else
		{
			Debug.LogWarning("WeaponPool::WeaponSpecificSetupRanged - No fire sounds for ranged weapon defined in data. Weapon: " + weapon._pWeapon.ToString());
		}
	}
	
	// weapon required setup for melee weapons from data only available at time of pool creation - set on the weapon script itself
	private void WeaponSpecificSetupMelee(ref Weapon weapon)
	{
		// Impact sounds log a warning when missing. The sheathe, unsheathe and swing lists below
		// are silently left null.
		GlobalDefines.GameDefines._globalDummyNeuron = _initDataNeuron.tryGetChild(_cNodeName_ImpactSounds);
		if(GlobalDefines.GameDefines._globalDummyNeuron != null)
		{
			GlobalDefines.GameDefines._globalDummyNeuron.getChildren(_tempListNeuron);
			(weapon as WeaponMelee).SetUpImpactSoundsFromData(ref _tempListNeuron);
			_tempListNeuron.Clear();
		}
		else
		{
			Debug.LogWarning("WeaponPool::WeaponSpecificSetupMelee - No impact sounds for melee weapon defined in data. Weapon: " + weapon._pWeapon.ToString());
		}

		//sheathe
		GlobalDefines.GameDefines._globalDummyNeuron = _initDataNeuron.tryGetChild(_cNodeName_SheatheSounds);
		if(GlobalDefines.GameDefines._globalDummyNeuron != null)
		{
			GlobalDefines.GameDefines._globalDummyNeuron.getChildren(_tempListNeuron);
			(weapon as WeaponMelee).SetUpSheatheSoundsFromData(ref _tempListNeuron);
			_tempListNeuron.Clear();
		}
		
		//unsheathe
		GlobalDefines.GameDefines._globalDummyNeuron = _initDataNeuron.tryGetChild(_cNodeName_UnsheatheSounds);
		if(GlobalDefines.GameDefines._globalDummyNeuron != null)
		{
			GlobalDefines.GameDefines._globalDummyNeuron.getChildren(_tempListNeuron);
			(weapon as WeaponMelee).SetUpUnsheatheSoundsFromData(ref _tempListNeuron);
			_tempListNeuron.Clear();
		}
		
		//swing
		GlobalDefines.GameDefines._globalDummyNeuron = _initDataNeuron.tryGetChild(_cNodeName_SwingSounds);
		if(GlobalDefines.GameDefines._globalDummyNeuron != null)
		{
			GlobalDefines.GameDefines._globalDummyNeuron.getChildren(_tempListNeuron);
			(weapon as WeaponMelee).SetUpSwingSoundsFromData(ref _tempListNeuron);
			_tempListNeuron.Clear();
		}
		
		// reflect lazers
		GlobalDefines.GameDefines._globalDummyNeuron = _initDataNeuron.tryGetChild(_cNodeName_ReflectLazers);
		if(GlobalDefines.GameDefines._globalDummyNeuron != null)
		{
			(weapon as WeaponMelee)._pCanReflectLazers = (GlobalDefines.GameDefines._globalDummyNeuron.Number == 1.0f);
		}
		else
		{
			Debug.LogWarning("WeaponPool::WeaponSpecificSetupMelee - could not find the reflect lazer Child in weapon Data neuron. Weapon: " + weapon._pWeapon.ToString());
		}
	}
	
	// destroys all the weapon game objects in the pool
	public void ClearWeaponPool()
	{
		// Destroys each pooled object and empties each list while keeping every key, so the pool
		// can refill afterwards.
		foreach(KeyValuePair<GlobalDefines.WEAPON, List<WeaponData>> watch in _weapons)
		{
			if(watch.Value == null)
			{
				continue;
			}
			
			foreach(WeaponData wItem in watch.Value)
			{
				if(wItem == null)
				{
					continue;
				}
				
				if(wItem._weaponObj != null)
				{
					Object.Destroy(wItem._weaponObj);
				}
				
				wItem.ResetAll();
			}
			watch.Value.Clear();
		}
	}

	#endregion
}
