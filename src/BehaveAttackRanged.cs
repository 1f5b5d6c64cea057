/*
 * Default ranged attack (ATTACK_RANGED). Each physics step, with a valid target no more than 45
 * degrees off the owner's heading (flattened), it asks the brain for a ranged attack. As with the
 * ship and droid attacks, AI owners only shoot targets fully on screen or dummy targets; player
 * units shoot whatever they are given. Neutral owners never shoot, and nothing fires while the
 * build screen is open.
 */
using UnityEngine;

public class BehaveAttackRanged : BehaveBase
{
	private const float _cFireAngle = 45.0f;

	private Vector3 _dummyDir1;
	private Vector3 _dummyDir2;

	protected override bool _pShouldUpdate { get { return base._pShouldUpdate && _ownerAllegiance != GlobalDefines.ALLEGIANCE.NEUTRAL; } }

	public BehaveAttackRanged()
	{
		_behave = BrainsAndBehaviours.BEHAVIOUR.ATTACK_RANGED;
	}

	protected override void OnFixedUpdate()
	{
		if (GlobalInGameData._pBuildScreenActive)
		{
			return;
		}
		if (!_pOwnerBrain._pHasTargetValid)
		{
			return;
		}

		_dummyDir1 = _pOwnerBrain._pTargetInfo._dirToTarget;
		_dummyDir1.y = 0.0f;
		_dummyDir1.Normalize();

		_dummyDir2 = _pOwnerBrain._pOurLookDir;
		_dummyDir2.y = 0.0f;
		_dummyDir2.Normalize();

		if (Vector3.Angle(_dummyDir1, _dummyDir2) > _cFireAngle)
		{
			return;
		}

		if (_pOwnerBrain._pTargetInfo._fullyOnScreen || _pOwnerBrain._pTargetInfo._dummyTarget ||
			_pOwnerBrain._pAllegiance == ActorAllegiance._pPlayerAllegiance)
		{
			_pOwnerBrain.RequestAttackRanged();
		}
	}
}
