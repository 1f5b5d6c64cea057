using UnityEngine;
using System.Collections.Generic;
using GlobalDefines;
using DeepThought;

//Base class for holding any character in the game i.e. clones, pokes, jedi, hk's, my robots etc.
//Mainly defined by it's loadout of weapons and marker points on the model defining where on the character the weapons are to be placed
//The character has scripted functions which fire the weapons on the character based off calls originating from whoever owns the actor holding it
//EG. AIBrain issues a fire command which is routed through the Actor which then calls down to this script to then launche the weapons assigned to it
public class Character : MonoBehaviour
{
	#region ########### Public Member Variables ##################
	public GlobalDefines.CHARACTER _type = GlobalDefines.CHARACTER.BATTLE_DROID_LIGHT;
	public List<Transform> _weaponMarkers = null;
	#endregion

	#region ########### Private & Protected Member Variables
	private const float _cMoveTeeenTime = 0.5f;
	private const float _sheatheDelay = 2f;

	private List<string> _movementSounds = null;
	private List<string> _movementSoundLoops = null;
	private float _movementSoundDelay = 0f;
	private float _soundDelay = 0f;
	private int _idCharacter = 0;

	private int _lastWeaponFired = 0;
	private int _lastWeaponSwung = 0;

	private bool _hasAttackRanged = false;
	public bool _pHasAttacksRanged { get { return _hasAttackRanged; } }

	private bool _hasAttackMelee = false;
	public bool _pHasAttacksMelee { get { return _hasAttackMelee; } }

	private bool _hasWeaponToReflectLazers = false;
	public bool _pHasWeaponToReflectLazers { get { return _hasWeaponToReflectLazers; } }

	private float _sheatheTime = 0f;
	private float _lastMoveSpeedNormalised = 0f;

	private float _lastFireTIme = 0f;

	private Actor _ownerActor = null;
	private Bounds _colliderBounds = new Bounds();

	
	private Vector3 _dummyVec1 = Vector3.zero;
	private Vector3 _dummyVec2 = Vector3.zero;

	private PickupSpawner _pickupSpawner = null;
	
	private CharacterMecanimHandler _animHandler = null;
	private CharacterTreads _treadHandler = null;

	[SerializeField]
	private Transform _target = null;
	public Transform lifebarPosition = null;
	public BoxCollider clickCollider = null;

	private bool _pMovementSoundLoopReady = true;
	private float _actorScale = 1f;
	private List<Neuron> _neuronWeaponList = new List<Neuron>();
	private List<Weapon> _weapons = new List<Weapon>();
	#endregion

	#region ########## Private & Protected Member Variables -static
	private static readonly string _cNodeName_MovementSounds = "movementSounds";
	private static readonly string _cNodeName_MovementSoundsDelay = "movementTriggerDelay";
	private static readonly string _cNodeName_MovementSoundLoops = "movementSoundLoops";

	private static int _nextIdCharacter = 0;
	private static List<Character> _characters = new List<Character>();
	public static List<Character> _pListCharacter { get { return _characters; } }
	#endregion

	#region ############ Public / protected Accessors
	public Transform _pTargetTransform
	{
		get
		{
			return _target;
		}
	}

	private bool _meleeWeaponsUnsheathed = true;
	public bool _pMeleeWeaponUnsheathed
	{
		get
		{
			return _meleeWeaponsUnsheathed;
		}
		set
		{
			_meleeWeaponsUnsheathed = value;
		}
	}

	public bool _pIsAllowedToMove { get { return _pAnimIsPlayingOneShot == false; } }
	public int _pIdCharacter { get { return _idCharacter; } }
	public Bounds _pBounds { get { return _colliderBounds; } }

	public Actor _pOwnerActor
	{
		get
		{
			return _ownerActor;
		}
		set
		{
			_ownerActor = value;
		}
	}
	
	public GlobalDefines.GROUP _pGroup
	{
		get
		{
			if (_pOwnerActor != null)
			{
				return _pOwnerActor._pGroup;
			}
			
			return GlobalDefines.GROUP.TROOP;
		}
	}
	
	public GlobalDefines.ALLEGIANCE _pAllegiance
	{
		get
		{
			if (_pOwnerActor != null)
			{
				return _pOwnerActor._pAllegiance;
			}
			
			return GlobalDefines.ALLEGIANCE.NEUTRAL;
		}
	}

	public Transform _pAnimLookAtTransform
	{
		set
		{
			if (_animHandler != null)
				_animHandler.SetLookAt(value);
		}
	}
	public bool _pAnimsUseControllableTranform
	{
		get
		{
			if (_animHandler == null)
				return false;

			return _animHandler._pHasCoontrollableTransform;
		}
	}

	public Transform _pAnimLookOrigin
	{
		get
		{
			if (_pAnimsUseControllableTranform == false)
			{
				if (_pOwnerActor != null)
					return _pOwnerActor.transform;
				else
					return this.transform;
			}

			return _animHandler._pLookOrigin;
		}
	}

	public bool _pAnimIsPlayingOneShot
	{
		get
		{
			if (_animHandler == null)
				return false;

			return _animHandler.IsPlayingOneShotAnim(false);
		}
	}

	public float _pAnimSpecialLayerWeight
	{
		get
		{
			if (_animHandler == null)
				return 0f;

			return _animHandler._pSpecialLayerWeight;
		}
		set
		{
			if (_animHandler == null)
				return;

			_animHandler._pSpecialLayerWeight = value;
		}
	}
	
	public float _pTimeBetweenShots
	{
		get
		{
			if (GlobalInGameData._pUpScrollingShooter == true)
			{
				if (ActorAllegiance.IsUsingPlayerSquad(_pAllegiance) == true)
					return 0f;
			}

			return (1f / _pRateOfFire);
		}
	}
	
	private float _rateOfFireBase = 1f;
	public float _pRateOfFire
	{
		private get
		{
			if (ActorAllegiance.IsUsingPlayerSquad(_pAllegiance) == true)
			{
				float _rof = _rateOfFireBase;

				if (SquadPlayer._pInstance != null)
				{
					if (SquadPlayer._pInstance._pHasManualTarget == false)
					_rof *= 0.1f;
				}

				_rof *= GlobalInGameData.GetRankMultiplier(GlobalDefines.RANK_EFFECT.RATE, _pGroup);

				return _rof;
			}

			return _rateOfFireBase;
		}
		set
		{
			_rateOfFireBase = value;
		}
	}
	#endregion

	#region ############## Base Class overrides

	//Class Constructor called when script instance is loaded
	void Awake()
	{
		if (_characters.Contains(this) == false)
		{
			_characters.Add(this);
			_idCharacter = _nextIdCharacter++;
		}
	
		_lastWeaponFired = 0;
		_lastWeaponSwung = 0;
		
		_animHandler = this.GetComponent<CharacterMecanimHandler>();
		_treadHandler = this.GetComponent<CharacterTreads>();
	}

	void Start()
	{
		_colliderBounds = new Bounds(Vector3.zero, Vector3.zero);
		_pickupSpawner = this.GetComponent<PickupSpawner>();
	}

	public void OnDestroy()
	{
		//Make sure all looping movement sounds get stopped on destroy
		if (_movementSoundLoops != null)
		{
			for (int i = 0; i < _movementSoundLoops.Count; i++)
			{
				if (_movementSoundLoops[i] != null)
					SoundManager.Instance.StopLooping3DSound(_movementSoundLoops[i]);
			}
		}

		ClearWeaponsList();
		_characters.Remove(this);
	}

	void Update()
	{
		UpdateAnimationParams();
		UpdateSheatheWeapon();
	}
	
	void FixedUpdate()
	{
	}
	#endregion
	
	#region ############## Private methods
	//Handles all animation driven information per frame
	//Main point for signalling the type of live action show on the character
	//EG. IE setting animations speed based off running, walking etc
	private void UpdateAnimationParams()
	{
		if (_ownerActor == null)
			return;

		if (_movementSoundLoops != null && _movementSoundLoops.Count > 0 && _pMovementSoundLoopReady == true && _ownerActor._pIsMoving == true)
		{
			int _loopIdx = Random.Range(0, _movementSoundLoops.Count);
			SoundManager.Instance.PlayLooping3DSound(_movementSoundLoops[_loopIdx], transform);
			_pMovementSoundLoopReady = false;
		}

		if (_ownerActor._pIsMoving == false && _pMovementSoundLoopReady == false)
		{
			if (_movementSoundLoops != null && _movementSoundLoops.Count > 0)
			{
				for (int i = 0; i < _movementSoundLoops.Count; i++)
				{
					SoundManager.Instance.StopLooping3DSound(_movementSoundLoops[i]);
				}
			}

			_pMovementSoundLoopReady = true;
		}

		if (_animHandler == null)
			return;

		float _angle = 0f;

		float targetMoveSpeed = _ownerActor._pSpeedNormalised;
		float moveSpeedDelta = (targetMoveSpeed - _lastMoveSpeedNormalised);
		float maxSpeedDelta = 2f * Time.deltaTime;

		_lastMoveSpeedNormalised += Mathf.Clamp(moveSpeedDelta, -maxSpeedDelta, maxSpeedDelta);

		if (GameDefines.IsApproximately(_lastMoveSpeedNormalised, 0f, 0.001f) == true)
			_lastMoveSpeedNormalised = 0f;

		if (_ownerActor._pIsMoving == true)
		{
			_dummyVec1 = _ownerActor._pVelocity;
			_dummyVec1.y = 0f;
			_dummyVec1.Normalize();
			
			_dummyVec2 = transform.forward;
			_dummyVec2.y = 0f;
			_dummyVec2.Normalize();

			_angle = Vector3.Angle(_dummyVec1, _dummyVec2);

			_dummyVec1 = Vector3.Cross(Vector3.up, _dummyVec1);

			if (Vector3.Dot(_dummyVec1, _dummyVec2) < 0f)
			{
				_angle = 360f - _angle;
			}

			if (_movementSounds != null && _movementSounds.Count > 0 && SoundManager.Instance != null)
			{
				if (_soundDelay <= 0f)
				{
					_soundDelay = _movementSoundDelay;
					int _soundIdx = Random.Range(0, _movementSounds.Count);
					SoundManager.Instance.PlayOneShot3DSound(_movementSounds[_soundIdx], transform.position, false, 0.94f, 1.06f);
				}
				else
				{
					_soundDelay -= Time.deltaTime;
				}
			}
		}

		_animHandler._pMotionSpeed = _lastMoveSpeedNormalised;
		_animHandler._pMotionAngle = _angle;

		if (_treadHandler != null)
			_treadHandler._pMotionSpeed = _lastMoveSpeedNormalised;

		if (_pOwnerActor._pHasTargetValid == false || GlobalInGameData._pBuildScreenActive == true)
		{
			StopFiring();
		}
	}

	public void SpawnPickups()
	{
		if (_pickupSpawner != null)
		{
			_pickupSpawner.spawnDuds = false;
			_pickupSpawner.quantity = GlobalDefines.GameDefines.GetCharacterDropCountFromType(_type);
			_pickupSpawner.Spawn();
		}
	}

	public void SpawnDuds()
	{
		if (_pickupSpawner != null)
		{
			_pickupSpawner.spawnDuds = true;
			_pickupSpawner.quantity = 5;
			_pickupSpawner.Spawn();
		}
	}

	private void UpdateSheatheWeapon()
	{
		if (_pOwnerActor == null)
			return;

		if (_pOwnerActor._pHasTargetValid == true)
		{
			_sheatheTime = 0f;
			UnSheatheWeapon();
		}
		else
		{
			if (_pMeleeWeaponUnsheathed == true)
			{
				if (_sheatheTime == 0f)
				{
					_sheatheTime = _sheatheDelay;
				}
				else
				{
					_sheatheTime -= Time.deltaTime;

					if (_sheatheTime <= 0f)
					{
						_sheatheTime = 0f;
						SheatheWeapon();
					}
				}
			}
		}
	}

	private void SheatheWeapon()
	{
		for (int i = 0; i < _weapons.Count; i++)
		{
			if (_weapons[i]._pWeaponType == GlobalDefines.WEAPON_TYPE.MELEE)
			{
				WeaponMelee weap = (WeaponMelee)_weapons[i];
				weap.Sheathe();
			}
		}

		_pMeleeWeaponUnsheathed = false;
	}

	private void UnSheatheWeapon()
	{
		for (int i = 0; i < _weapons.Count; i++)
		{
			if (_weapons[i]._pWeaponType == GlobalDefines.WEAPON_TYPE.MELEE)
			{
				WeaponMelee weap = (WeaponMelee)_weapons[i];
				weap.UnSheathe();
			}
		}

		_pMeleeWeaponUnsheathed = true;
	}

	public void SetAnimationFloat(string paramName, float value)
	{
		if (_animHandler == null)
			return;

		_animHandler.SetAnimationFloat(paramName, value);
	}
	
	//Determines if the character is able to fire basded off the shot delay
	private bool CanFire()
	{
		if (_animHandler != null && _animHandler.UsesFiringAnimationSync() == true)
		{
			return _animHandler.IsAnimationReadyToFire();
		}
		else
		{
			return (Time.time - _lastFireTIme >= _pTimeBetweenShots ? true : false);
		}
	}
	
	//Stop the animations controlling the fire weighting on averride layers
	private void StopFiring()
	{
		if (_animHandler != null)
		{
			_animHandler._pFireLayerWeight = 0f;
		}
	}
	#endregion
	
	#region ############## Public methods
	//Melee Attack which causes the animations to fire off and set the attack points to causing damage on strike hit
	public void FireAttackMelee(int meleeId)
	{
		if (_hasAttackMelee == false)
			return;

		//If the character is not actually on an actor then return
		if (_pOwnerActor == null)
			return;
		//If the character has no animations then return as there isnt a use for this atm
		if (_animHandler == null)
			return;

		//If the character isnt playing a one shot anim then kick off the melee attack animations
		if (_animHandler.IsPlayingOneShotAnim(false) == true)
		{
			return;
		}
		
		StopFiring();
		
		_animHandler.TriggerOneShotIfNotInTransition(meleeId);

		//Swing Weapons Sequentially
		int _nextWeaponSwung = _lastWeaponSwung + 1;

		if (_lastWeaponSwung >= _weapons.Count)
		{
			_lastWeaponSwung = 0;
		}

		int _loopCount = 0;

		while (_loopCount < _weapons.Count)
		{
			//If the last fired weapon was the last in the list we want to fire the 1st weapon

			if (_nextWeaponSwung >= _weapons.Count)
			{
				_nextWeaponSwung = 0;
			}

			_loopCount++;

			if (_weapons[_nextWeaponSwung] == null)
			{
				_nextWeaponSwung++;
				continue;
			}

			if (_weapons[_nextWeaponSwung]._pWeaponType != GlobalDefines.WEAPON_TYPE.MELEE)
			{
				_nextWeaponSwung++;
				continue;
			}

			(_weapons[_nextWeaponSwung] as WeaponMelee).Swing();

			_lastWeaponSwung = _nextWeaponSwung;
			
			return;
		}

		//if the weapons in the list contains all null entries
		//Then default to first entry and attempt to fire
		if (_weapons[_lastWeaponSwung] == null)
			return;

		if (_weapons[_lastWeaponSwung]._pWeaponType != GlobalDefines.WEAPON_TYPE.MELEE)
			return;
		
		(_weapons[_lastWeaponSwung] as WeaponMelee).Swing();
	}

	//Ranged attack based off weapons loaded onto the character launched at the target
	public void FireAttackRanged()
	{
		if (_hasAttackRanged == false)
			return;

		if (_pOwnerActor == null)
			return;

		if (_pOwnerActor._pBrain == null)
			return;
		
		if (_pOwnerActor._pBrain._pHasTargetValid == false && GlobalInGameData._pUpScrollingShooter == false)
			return;

		if (CanFire() == false)
			return;
		
		//Infantry needs to recieve an animation call to place them into shooting mode
		if (_animHandler != null)
		{
			if (_animHandler.IsPlayingOneShotAnim(false) == true)
			{
				return;
			}
			
			if (_animHandler._pFireLayerWeight != 1f)
			{
				_animHandler.StartTrackingFireTimes();
				_animHandler._pFireLayerWeight = 1f;
			}
		}

		//Fire Weapons Sequentially
		int _nextWeaponFired = _lastWeaponFired + 1;

		//If the last fired weapon was the last in the list we want to fire the 1st weapon
		if (_lastWeaponFired >= _weapons.Count)
		{
			_lastWeaponFired = 0;
		}

		int _loopCount = 0;

		while (_loopCount < _weapons.Count)
		{
			//If the last fired weapon was the last in the list we want to fire the 1st weapon
			
			if (_nextWeaponFired >= _weapons.Count)
			{
				_nextWeaponFired = 0;
			}

			_loopCount++;

			if (_weapons[_nextWeaponFired] == null)
			{
				_nextWeaponFired++;
				continue;
			}

			if (_weapons[_nextWeaponFired]._pWeaponType != GlobalDefines.WEAPON_TYPE.RANGED)
			{
				_nextWeaponFired++;
				continue;
			}

			bool _fired = false;

			if (GlobalInGameData._pUpScrollingShooter == true)
			{
                _fired = (_weapons[_nextWeaponFired] as WeaponRanged).Fire(_actorScale, _weapons[_nextWeaponFired].gameObject.transform.position + (_pOwnerActor.transform.forward) * 25, gameObject.layer);	
			}
			else
			{
                _fired = (_weapons[_nextWeaponFired] as WeaponRanged).Fire(_actorScale, _pOwnerActor._pBrain._pTargetInfo._positionTarget, gameObject.layer);
			}
			
			if (_fired == true)
			{
				_lastWeaponFired = _nextWeaponFired;
				_lastFireTIme = Time.time;
				return;
			}

			_nextWeaponFired++;
		}
		//if the weapons in the list contains all null entries 
		//or no weapons could be fired within rof then just return
		if (_weapons[_lastWeaponFired] == null)
			return;

		if (_weapons[_lastWeaponFired]._pWeaponType != GlobalDefines.WEAPON_TYPE.RANGED)
			return;

		if (GlobalInGameData._pUpScrollingShooter == true)
			return;

		if (_pOwnerActor._pCharacterType == CHARACTER.JEK_14_STARFIGHTER)
			return;

        //Otherwise default to the active weapon index and fire at the target (if possible)
        if ((_weapons[_lastWeaponFired] as WeaponRanged).Fire(_actorScale, _pOwnerActor._pBrain._pTargetInfo._positionTarget, gameObject.layer) == true)
			_lastFireTIme = Time.time;
	}

	//Called on allegiance change of the actor i.e. switches affiliations
	public void OnAllegianceChange(GlobalDefines.ALLEGIANCE allegiance)
	{
		switch (allegiance)
		{
			case GlobalDefines.ALLEGIANCE.JEDI:
			{
				gameObject.layer = GlobalDefines.GameDefines._cLayerJedi;
				break;
			}
			case GlobalDefines.ALLEGIANCE.SITH:
			{
				gameObject.layer = GlobalDefines.GameDefines._cLayerSith;
				break;
			}
		}

		if (_weapons != null && _weapons.Count > 0)
        {
            foreach (Weapon _w in _weapons)
            {
                if (_w == null)
                {

                }
                else
                {
                    GlobalDefines.GameDefines.SetLayerRecursively(_w.gameObject, this.gameObject.layer);
                }
            }
        }
	}
	
	//Simple check to see if the actor this character is assigned to is visible to the player on screen
	public bool IsCharacterVisible(bool fully = false)
	{
		if (GlobalInGameData._pActiveCamera == null)
			return false;

		if (this.collider == null)
			return false;
		
		if (_ownerActor == null)
			return false;

		if (_ownerActor._pIsAlive == false)
			return false;

		_colliderBounds = this.collider.bounds;
		_dummyVec1 = _colliderBounds.center;
		return GlobalInGameData._pActiveCamera.IsInViewport(ref _colliderBounds, fully);
	}
	
	//Removes the weapons from the list and releases them back to the weapon pool 4 reuse
	public void ClearWeaponsList()
	{
		if (_weapons.Count > 0)
		{
			foreach (Weapon weapon in _weapons)
			{
				if (weapon == null)
				{
					continue;
				}

				WeaponPool._pInstance.FreeWeapon(weapon._pWeapon, weapon._pIdWeapon, _idCharacter);
			}
		}

		_weapons.Clear();
		_hasAttackMelee = false;
		_hasAttackRanged = false;
		_hasWeaponToReflectLazers = false;
	}
	
	//Configures the weapons on the actor based off the attach marker point names
	public void SetUpWeaponsFromData(ref Neuron dataNeuron, float scale)
	{
		if (dataNeuron == null)
			return;

		if (_weaponMarkers == null)
			return;

		ClearWeaponsList();

		_actorScale = scale;

		//############# CHARACTER WEAPON NODES

		GlobalDefines.GameDefines._globalDummyNeuron = dataNeuron.tryGetChild(GlobalDefines.GameDefines._cDataNodeName_WeaponList);
		
		if (GlobalDefines.GameDefines._globalDummyNeuron != null)
		{
			Weapon newWeapon = null;
			Transform markerTrans = null;

			_neuronWeaponList.Clear();
			GlobalDefines.GameDefines._globalDummyNeuron.getChildren(_neuronWeaponList);

			foreach (Neuron weaponNeuron in _neuronWeaponList)
			{
				if (weaponNeuron == null)
					continue;

				string weaponType = weaponNeuron.Text;
				string markerPoint = weaponNeuron.getName();

				foreach (Transform marker in _weaponMarkers)
				{
					if (marker == null)
						continue;

					if (marker.name == markerPoint)
					{
						markerTrans = marker;
						break;
					}
				}

				if (markerTrans != null)
				{
					WeaponPool._pInstance.GetWeaponInstance(GlobalDefines.GameDefines.GetWeaponTypeFromName(weaponType), _pIdCharacter, out newWeapon);

					if (newWeapon != null)
					{
						if (newWeapon._pAttachMarker != null)
						{
							newWeapon.AttachWeaponToMarker(ref markerTrans, _actorScale);
							newWeapon._pRootTransform.gameObject.SetActive(true);
							newWeapon._pCharacterGameObjectHash = this.gameObject.GetHashCode();
							newWeapon._pCharacterOwner = this;

							if (newWeapon._pWeaponType == GlobalDefines.WEAPON_TYPE.MELEE)
							{
								_hasAttackMelee = true;
                                _hasWeaponToReflectLazers |= (newWeapon as WeaponMelee)._pCanReflectLazers;
							}
							else if (newWeapon._pWeaponType == GlobalDefines.WEAPON_TYPE.RANGED)
							{
								_hasAttackRanged = true;
							}

							//Set the layer of the weapon to all be that of the owning actor's
							if (_type != CHARACTER.RANCOR)
							{
								GlobalDefines.GameDefines.SetLayerRecursively(newWeapon.gameObject, this.gameObject.layer);
							}
							
							_weapons.Add(newWeapon);
						}
						else
						{
							Debug.LogWarning("Character::SetUpWeaponsFromData - the weapon has no attach marker setin it's prefab Weapon Script. This weapon will not be added. WeaponType: " + GlobalDefines.GameDefines.GetWeaponTypeFromName(weaponType).ToString());
							WeaponPool._pInstance.FreeWeapon(newWeapon._pWeapon, newWeapon._pIdWeapon, _idCharacter);
						}
					}
					else
					{
						Debug.LogWarning("Character::SetUpWeaponsFromData - the weapon type defined in the  GameDataFacade.xml node cant be found. This weapon will not be added." +
											"CharacterType: " + _type.ToString() + 
											" WeaponType: " + GlobalDefines.GameDefines.GetWeaponTypeFromName(weaponType).ToString());
					}
				}
				else
				{
					Debug.LogWarning("Character::SetUpWeaponsFromData - the marker defined in the GameDataFacade.xml node cant be found on the character. This weapon will not be added." + 
										"CharacterType: " + _type.ToString() +
										" WeaponType: " + GlobalDefines.GameDefines.GetWeaponTypeFromName(weaponType).ToString() +
										"MarkerPoint: " + markerPoint);
				}

				newWeapon = null;
				markerTrans = null;
			}
		}
	}
	
	//############## Movement Sound Setup
	public void SetUpMovementSoundsFromData(ref Neuron dataNeuron)
	{
		if (dataNeuron == null)
			return;

		_movementSoundDelay = 0.5f;

		GlobalDefines.GameDefines._globalDummyNeuron = dataNeuron.tryGetChild(_cNodeName_MovementSoundsDelay);

		if (GlobalDefines.GameDefines._globalDummyNeuron == null)
		{
		}
		else
		{
			_movementSoundDelay = GlobalDefines.GameDefines._globalDummyNeuron.Number;
		}

		GlobalDefines.GameDefines._globalDummyNeuron = dataNeuron.tryGetChild(_cNodeName_MovementSounds);

		if (GlobalDefines.GameDefines._globalDummyNeuron != null)
			addMovementSoundsToList();

		GlobalDefines.GameDefines._globalDummyNeuron = dataNeuron.tryGetChild(_cNodeName_MovementSoundLoops);

		if (GlobalDefines.GameDefines._globalDummyNeuron == null)
			return;

		addMovementSoundLoopsToList();
	}

	private void addMovementSoundsToList()
	{
		List<Neuron> soundNeurons = new List<Neuron>();
		GlobalDefines.GameDefines._globalDummyNeuron.getChildren(soundNeurons);

		if (soundNeurons.Count == 0)
			return;

		if (_movementSounds == null)
			_movementSounds = new List<string>(soundNeurons.Count);

		_movementSounds.Clear();

		foreach (Neuron soundNeuron in soundNeurons)
		{
			if (soundNeuron == null)
				continue;

			_movementSounds.Add(soundNeuron.getName());
		}

		soundNeurons.Clear();
	}

	private void addMovementSoundLoopsToList()
	{
		List<Neuron> soundNeurons = new List<Neuron>();
		GlobalDefines.GameDefines._globalDummyNeuron.getChildren(soundNeurons);

		if (soundNeurons.Count == 0)
			return;

		if (_movementSoundLoops == null)
			_movementSoundLoops = new List<string>(soundNeurons.Count);

		_movementSoundLoops.Clear();

		foreach (Neuron soundNeuron in soundNeurons)
		{
			if (soundNeuron == null)
				continue;

			_movementSoundLoops.Add(soundNeuron.getName());
		}

		soundNeurons.Clear();
	}
	#endregion
}
