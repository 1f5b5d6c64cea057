/*
 * A melee weapon component that switches a child SabreEffect between holstered and drawn, plays
 * randomly picked 3D sound clips for sheathing, drawing, swinging and impacts, and deals damage
 * when its trigger collider meets a living enemy or collateral character, or an enemy saber or
 * blunt weapon, while its owner is playing a one-shot animation. The four sound-name lists are
 * filled from data neurons by the SetUp...FromData methods, which WeaponPool calls while building
 * an instance. Until that happens the private lists stay null and their sounds are skipped. Swing
 * always tries to draw the saber first.
 */
using UnityEngine;
using System.Collections.Generic;
using DeepThought;

public class WeaponMelee : Weapon
{
	#region VARIABLES

	/// <summary>
	/// Written by WeaponPool from the reflectLazers data node. It is true only when that node's
	/// number is exactly 1. Nothing in this class reads it.
	/// </summary>
	private bool _canReflectLazers;

	#endregion

	#region COMPONENTS

	/// <summary>
	/// Found among the children in Awake. When it is null, Sheathe and UnSheathe do nothing at all,
	/// sounds included.
	/// </summary>
	private SabreEffect _saberFX;

	#endregion

	#region PUBLIC VARIABLES

	/// <summary>
	/// Replaced wholesale by SetUpImpactSoundsFromData. It is read by the trigger handlers here and
	/// in WeaponMeleeRancor.
	/// </summary>
	public List<string> _impactSounds;

	#endregion

	#region PRIVATE VARIABLES

	/// <summary>
	/// These stay null until the matching SetUp method receives a non-empty list.
	/// </summary>
	private List<string> _sheatheSounds;
	private List<string> _unsheatheSounds;
	private List<string> _swingSounds;

	#endregion

	#region PROPERTIES

	public bool _pCanReflectLazers
	{
		get { return _canReflectLazers;	}
		set { _canReflectLazers = value; }
	}

	#endregion
	
	#region MONO BEHAVIOUR METHODS
	
	// Use this for initialization
	protected override void Awake()
	{
		// Looked up before base.Awake runs, so the effect reference already exists during the base
		// initialisation.
		_saberFX = GetComponentInChildren<SabreEffect>();
		
		_type = GlobalDefines.WEAPON_TYPE.MELEE;
		
		base.Awake();
	}
	
	#endregion

	#region PUBLIC METHODS

	// holsters the weapon/saber and stops the glowing fx from playing
	public void Sheathe()
	{
		// Acts only while the saber is drawn, so a second call does not replay a sheathe sound.
		if (_saberFX != null && _saberFX._pIsHolstered == false)
		{
			_saberFX.Holster();

			if (_sheatheSounds != null && _sheatheSounds.Count > 0)
			{
				// Unity's integer Random.Range excludes the upper bound. With 3 clips the index is
				// 0, 1 or 2.
				int index = Random.Range(0, _sheatheSounds.Count);

				if (SoundManager.Instance != null)
				{
					SoundManager.Instance.PlayOneShot3DSound(_sheatheSounds[index], _pRootTransform.position);
				}
			}
		}
	}

	// unholsters the saber
	public void UnSheathe()
	{
		// Mirrors Sheathe and acts only while holstered, so Swing can call it on every swing
		// without repeating the draw sound.
		if (_saberFX != null && _saberFX._pIsHolstered) 
		{
			_saberFX.Unholster();

			if (_unsheatheSounds != null && _unsheatheSounds.Count > 0)
			{
				int index = Random.Range(0, _unsheatheSounds.Count);
				
				if (SoundManager.Instance != null)
				{
					SoundManager.Instance.PlayOneShot3DSound(_unsheatheSounds[index], _pRootTransform.position);
				}
			}
		}
	}

	/// <summary>
	/// Draws the saber and plays a swing sound, then always returns true.
	/// </summary>
	public bool Swing()
	{
		UnSheathe();
		
		if (_swingSounds != null && _swingSounds.Count > 0)
		{
			// For a rancor whose brain requested the bite melee, a fixed roar replaces the swing
			// list. That roar is only reached when the swing list is non-empty.
			GlobalDefines.CHARACTER charType = _ownerCharacter._pOwnerActor._pCharacterType;
			if (charType == GlobalDefines.CHARACTER.RANCOR &&
			    _pCharacterOwner._pOwnerActor._pBrain.getRequestedMelee() == (int)Actor.melee.RANCOR_BITE)
			{
				SoundManager.Instance.PlayOneShot3DSound("ch_rancor_roar", _pRootTransform.position);
			}
			else
			{
				int index = Random.Range(0, _swingSounds.Count);
				
				if (SoundManager.Instance != null)
				{
					SoundManager.Instance.PlayOneShot3DSound(_swingSounds[index], _pRootTransform.position);
				}
			}
		}
		
		return true;
	}
	
	//when an opponent enters the weapon triggers area set up in the collider component it will attempt to damage them
	private void OnTriggerEnter(Collider other) 
	{
		if(other == null)
		{
			return;
		}
		
		if (_ownerCharacter == null)
		{
			return;
		}
		
		if (_ownerCharacter._pOwnerActor == null)
		{
			return;
		}
		
		// The owner's own collider is skipped by comparing its GameObject hash with the hash
		// stored for the owner.
		if(other.gameObject.GetHashCode() == this._characterOwnerGameObjectHash)
		{
			return;
		}
		
		// Contacts outside a one-shot animation, such as while the owner is idle or moving, deal
		// no damage.
		if(!_ownerCharacter._pAnimIsPlayingOneShot)
		{
			return;
		}
		
		// _dummyChar is a shared scratch field, cleared again at the end of this method.
		_dummyChar = other.gameObject.GetComponent <Character>();

		if( _dummyChar != null && _dummyChar._pOwnerActor != null && _dummyChar._pOwnerActor._pIsAlive) 
		{
			// Enemies are damaged, and so is anything on the collateral layer whatever its
			// allegiance.
			if(ActorAllegiance.IsEnemy(_dummyChar._pAllegiance, this._ownerCharacter._pAllegiance) || _dummyChar.gameObject.layer == GlobalDefines.GameDefines._cLayerCollateral)
			{
				// The hit point is the centre of the other collider's bounds. The direction is the
				// normalized vector from that point to the victim's target position.
				_dummyChar._pOwnerActor.TakeDamage(_pDamage, _pDamageType, other.bounds.center, (_dummyChar._pOwnerActor._pTargetPos - other.bounds.center).normalized);
				
				if (SoundManager.Instance != null && _impactSounds != null && _impactSounds.Count > 0)
				{
					int index = Random.Range(0, _impactSounds.Count);
					SoundManager.Instance.PlayOneShot3DSound(_impactSounds[index], _dummyChar.transform.position);
				}
			}
		}
        else 
		{
			//	was it a saber or blunt weapon that hit me
			
			if(_damageType == GlobalDefines.DAMAGE_TYPE.SABER || _damageType == GlobalDefines.DAMAGE_TYPE.BLUNT)
			{
				// Weapon-on-weapon contact is handled only when this weapon is a saber or blunt
				// weapon.
				_dummyWeapon = other.gameObject.GetComponent <Weapon>();
			
				if(_dummyWeapon != null)
				{
					if(_dummyWeapon._pDamageType == GlobalDefines.DAMAGE_TYPE.SABER || _dummyWeapon._pDamageType == GlobalDefines.DAMAGE_TYPE.BLUNT)
					{	
						if(_dummyWeapon._pCharacterOwner != null && _dummyWeapon._pCharacterOwner._pOwnerActor!=null && ActorAllegiance.IsEnemy(_dummyWeapon._pCharacterOwner._pAllegiance, _ownerCharacter._pAllegiance))
						{
							if(_impactSounds != null && _impactSounds.Count > 0)
							{
								if (SoundManager.Instance != null)
								{
									int index = Random.Range(0, _impactSounds.Count);
									SoundManager.Instance.PlayOneShot3DSound(_impactSounds[index], _dummyWeapon._pRootTransform.position);
								}
							}

							// Striking an enemy blunt weapon damages its owner.
							// Saber-against-saber contact only plays the impact sound.
							if (_dummyWeapon._pDamageType != GlobalDefines.DAMAGE_TYPE.SABER)
							{
								_dummyWeapon._pCharacterOwner._pOwnerActor.TakeDamage(_pDamage, _pDamageType, other.bounds.center, (_dummyWeapon._pCharacterOwner._pOwnerActor._pTargetPos - other.bounds.center).normalized);
							}
						}
					}
				}
			}
		}
		
		_dummyChar = null;
		_dummyWeapon = null;
	}

	#endregion
	
	#region PRIVATE METHODS

	//just sets up the sound list from actor data
	public void SetUpImpactSoundsFromData(ref List<Neuron> soundList)
	{
		// A null or empty source leaves the current list untouched, keeping any earlier sounds.
		if(soundList == null)
		{
			return;
		}
		
		if(soundList.Count == 0)
		{
			return;
		}
		
		if(_impactSounds == null)
		{
			_impactSounds = new List<string>(soundList.Count);
		}
		// The list is reused and cleared, so a second call replaces the entries instead of
		// appending.
		_impactSounds.Clear();
		
		foreach(Neuron n in soundList)
		{
			// Null neurons are skipped. Each remaining neuron's name is stored as the clip name.
			if (n == null)
			{
				continue;
			}
			
			_impactSounds.Add(n.getName());
		}
	}

	//just sets up the sound list from actor data
	public void SetUpSheatheSoundsFromData(ref List<Neuron> soundList)
	{
		// Same steps as SetUpImpactSoundsFromData, filling the list Sheathe draws from.
		if(soundList == null)
		{
			return;
		}
		
		if(soundList.Count == 0)
		{
			return;
		}
		
		if(_sheatheSounds == null)
		{
			_sheatheSounds = new List<string>(soundList.Count);
		}
		_sheatheSounds.Clear();
		
		foreach(Neuron n in soundList)
		{
			if (n == null)
			{
				continue;
			}
			
			_sheatheSounds.Add(n.getName());
		}
	}

	//just sets up the sound list from actor data
	public void SetUpUnsheatheSoundsFromData(ref List<Neuron> soundList)
	{
		// Same steps, filling the list UnSheathe draws from.
		if(soundList == null)
		{
			return;
		}
		
		if(soundList.Count == 0)
		{
			return;
		}
		
		if(_unsheatheSounds == null)
		{
			_unsheatheSounds = new List<string>(soundList.Count);
		}
		_unsheatheSounds.Clear();
		
		foreach(Neuron n in soundList)
		{
			if (n == null)
			{
				continue;
			}
			
			_unsheatheSounds.Add(n.getName());
		}
	}

	//just sets up the sound list from actor data
	public void SetUpSwingSoundsFromData(ref List<Neuron> soundList)
	{
		// Same steps, filling the list Swing draws from.
		if(soundList == null)
		{
			return;
		}
		
		if(soundList.Count == 0)
		{
			return;
		}
		
		if(_swingSounds == null)
		{
			_swingSounds = new List<string>(soundList.Count);
		}
		_swingSounds.Clear();
		
		foreach(Neuron n in soundList)
		{
			if (n == null)
			{
				continue;
			}
			
			_swingSounds.Add(n.getName());
		}
	}

	#endregion
}
