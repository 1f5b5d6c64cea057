/*
 * Default move for melee units (MOVE_TO_TARGET): walk to the brain's target until within melee
 * range ("distMeleeRange" in the behaviour data), stand there, and set off again when the target
 * gets away. The order is re-issued when the target has moved far from where it was planned to, or
 * when the unit has stopped short. Without a target the unit stands. Units on the player squad's
 * side are moved by their squad and stay unset; neutral units never update.
 */
using DeepThought;
using UnityEngine;

public class BehaveMoveToTarget : BehaveBase
{
	private enum STATE
	{
		MTT_UNSET = 0,
		MTT_STANDING,
		MTT_MOVING_TOWARDS
	}

	private const float _cTimeBeforePathRePlan = 1.5f;
	private const float _cDistToPathRePlanSqrd = 4.0f;
	private static readonly string _cDataNodeName_DistMelee = "distMeleeRange";

	private STATE _stateCurrent = STATE.MTT_UNSET;
	private float _timerState = 0.0f;
	private float _rangeMelee = 5.0f;
	private Vector3 _destPosAtPlan = Vector3.zero;

	protected override bool _pShouldUpdate { get { return base._pShouldUpdate && _ownerAllegiance != GlobalDefines.ALLEGIANCE.NEUTRAL; } }

	public BehaveMoveToTarget()
	{
		_behave = BrainsAndBehaviours.BEHAVIOUR.MOVE_TO_TARGET;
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
			Debug.LogWarning("BehaveMoveToTarget::InitialiseDataFromXml - no Melee Range Found ");
		}
		_dummyNeuron = null;
	}

	protected override void OnUpdate()
	{
		_timerState += Time.deltaTime;

		if (ActorAllegiance.IsUsingPlayerSquad(_pOwnerBrain._pAllegiance))
		{
			if (_stateCurrent != STATE.MTT_UNSET)
			{
				SwitchToState(STATE.MTT_UNSET);
			}
			return;
		}

		switch (_stateCurrent)
		{
			case STATE.MTT_MOVING_TOWARDS:
				UpdateMovingTowards();
				break;
			case STATE.MTT_STANDING:
				UpdateStanding();
				break;
			default:
				SwitchToState(STATE.MTT_STANDING);
				break;
		}
	}

	protected override void OnShutdown()
	{
		if (_stateCurrent != STATE.MTT_UNSET)
		{
			SwitchToState(STATE.MTT_UNSET);
		}
	}

	protected override void OnPause()
	{
		if (_stateCurrent != STATE.MTT_UNSET)
		{
			SwitchToState(STATE.MTT_UNSET);
		}
	}

	private float FlatDistToTarget()
	{
		Vector3 toTarget = _pOwnerBrain._pTargetInfo._positionFloor - _ourPos;
		toTarget.y = 0.0f;
		return toTarget.magnitude;
	}

	private void SwitchToState(STATE stateNew)
	{
		_timerState = 0.0f;
		_stateCurrent = stateNew;

		if (_stateCurrent == STATE.MTT_MOVING_TOWARDS)
		{
			_destPosAtPlan = _pOwnerBrain._pTargetInfo._positionFloor;
			_pOwnerBrain.IssueMoveOrder(_destPosAtPlan);
		}
		else if (_pOwnerBrain != null)
		{
			_pOwnerBrain.StopAllMovement();
		}
	}

	private void UpdateStanding()
	{
		if (_pOwnerBrain._pHasTarget && FlatDistToTarget() > _rangeMelee)
		{
			SwitchToState(STATE.MTT_MOVING_TOWARDS);
		}
	}

	private void UpdateMovingTowards()
	{
		if (!_pOwnerBrain._pHasTarget || FlatDistToTarget() < _rangeMelee * 0.8f)
		{
			SwitchToState(STATE.MTT_STANDING);
			return;
		}

		if ((_pOwnerBrain._pTargetInfo._positionFloor - _destPosAtPlan).sqrMagnitude >= _cDistToPathRePlanSqrd ||
			(!_pOwnerBrain._pIsMoving && _timerState >= _cTimeBeforePathRePlan))
		{
			SwitchToState(STATE.MTT_MOVING_TOWARDS);
		}
	}
}
