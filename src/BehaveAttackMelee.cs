/*
 * Default melee attack (ATTACK_MELEE), and the base of the Rancor's. Each physics step, when the
 * owner's character has melee weapons, the build screen is shut and a valid target is within melee
 * range ("distMeleeRange" in the behaviour data) and no more than 90 degrees off the owner's
 * heading, it asks the brain for melee attack 1, at most once per _cTimeBetweenRequests.
 */
using UnityEngine;
using DeepThought;

public class BehaveAttackMelee : BehaveBase
{
	private const float _cTimeBetweenRequests = 0.5f;
	private const float _cAttackAngle = 90.0f;
	private static readonly string _cDataNodeName_DistMelee = "distMeleeRange";

	protected float _timeOfLastRequest = -1.0f;
	protected float _rangeMelee = 5.0f;

	protected bool _pHasMeleeAttacks
	{
		get
		{
			return _pOwnerBrain != null && _pOwnerBrain._pOwnerActor != null &&
				_pOwnerBrain._pOwnerActor._pCharacter != null && _pOwnerBrain._pOwnerActor._pCharacter._pHasAttacksMelee;
		}
	}

	public BehaveAttackMelee()
	{
		_behave = BrainsAndBehaviours.BEHAVIOUR.ATTACK_MELEE;
	}

	public override void InitialiseDataFromXml(ref Neuron _initData)
	{
		if (_initData == null)
		{
			return;
		}

		_dummyNeuron = _initData.tryGetChild(_cDataNodeName_DistMelee);
		if (_dummyNeuron != null)
		{
			_rangeMelee = _dummyNeuron.Number;
		}
		else
		{
			Debug.LogWarning("BehaveAttackMelee::InitialiseDataFromXml - no Melee Range Found ");
		}
		_dummyNeuron = null;
	}

	protected override void OnFixedUpdate()
	{
		if (!_pHasMeleeAttacks)
		{
			return;
		}
		if (GlobalInGameData._pBuildScreenActive)
		{
			return;
		}
		if (!_pOwnerBrain._pHasTargetValid)
		{
			return;
		}
		if (_pOwnerBrain._pTargetInfo._distToTarget > _rangeMelee)
		{
			return;
		}
		if (Vector3.Angle(_pOwnerBrain._pTargetInfo._dirToTarget, _pOwnerBrain._pOurLookDir) > _cAttackAngle)
		{
			return;
		}
		if (_timeOfLastRequest >= 0.0f && Time.time - _timeOfLastRequest < _cTimeBetweenRequests)
		{
			return;
		}

		_timeOfLastRequest = Time.time;
		_pOwnerBrain.RequestAttackMelee(1);
	}
}
