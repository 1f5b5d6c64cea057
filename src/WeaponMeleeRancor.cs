using UnityEngine;

//weapon class for the rancors unique attacks - not intended to be held by an actor
public class WeaponMeleeRancor : WeaponMelee
{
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
		
		if(other.gameObject.GetHashCode() == this._characterOwnerGameObjectHash)
		{
			return;
		}
		
		_dummyChar = other.gameObject.GetComponent <Character>();

		if( _dummyChar != null && _dummyChar._pOwnerActor != null && _dummyChar._pOwnerActor._pIsAlive) 
		{
			// suspect this is rancor from his melee's and OneShotMelees
			bool doDamage = true;
			if(_dummyChar._pAllegiance == ActorAllegiance._pPlayerAllegiance ||  GlobalInGameData._pCurrentMission == GlobalDefines.MISSION.GEONOSIS_3)
				doDamage = _ownerCharacter._pAnimIsPlayingOneShot;
			
			if(doDamage)
			{
				_dummyChar._pOwnerActor.TakeDamage(_pDamage, _pDamageType, other.bounds.center, (_dummyChar._pOwnerActor._pTargetPos - other.bounds.center).normalized);
				
				if (SoundManager.Instance != null && _impactSounds != null && _impactSounds.Count > 0)
				{
					int index = Random.Range(0, _impactSounds.Count);
					SoundManager.Instance.PlayOneShot3DSound(_impactSounds[index], _dummyChar.transform.position);
				}
			}
		}
		
		_dummyChar = null;
		_dummyWeapon = null;
	}
}
