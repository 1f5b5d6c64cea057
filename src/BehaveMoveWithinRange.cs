/*
 * Default move for ranged units (MOVE_WITHIN_RANGE): keep between a minimum and maximum distance
 * of the brain's target ("distFromTargetMin"/"distFromTargetMax" in the behaviour data), standing
 * when there is no target. Like the squad-range behaviour it stops at the middle of the band, so
 * the unit settles well inside it, and re-plans when the target has moved far or the unit has
 * stopped short. Units on the player squad's side are moved by their squad and stay unset; neutral
 * units never update.
 */
using DeepThought;
using UnityEngine;

/// <summary>
/// Each frame OnUpdate measures the ground-plane distance and direction from the owner to the
/// target's floor position into _destDist and _destDir, then hands off to the handler for the
/// current state. SwitchToState is the one place that issues move or stop orders and resets the
/// state timer. Standing reacts only at the band's edges, while the moving states stop at its
/// middle, so the unit does not flip between moving and standing near an edge. The range values are
/// read from the data before the first OnUpdate, because DoUpdate reads the data before it ticks.
/// </summary>
public class BehaveMoveWithinRange : BehaveBase
{
	private enum STATE
	{
		MWR_UNSET = 0,
		MWR_STANDING,
		MWR_MOVING_TOWARDS,
		MWR_MOVING_AWAY
	}

	private const float _cTimeBeforePathRePlan = 1.5f;
	/// <summary>
	/// This is a squared distance, so a re-plan starts once the target has drifted 4 units from the
	/// point the last order aimed at.
	/// </summary>
	private const float _cDistToPathRePlanSqrd = 16.0f;
	private static readonly string _cDataNodeName_DistMin = "distFromTargetMin";
	private static readonly string _cDataNodeName_DistMax = "distFromTargetMax";

	private STATE _stateCurrent = STATE.MWR_UNSET;
	private float _timerState = 0.0f;
	/// <summary>
	/// Set by OnUpdate before any handler runs; MOVING_AWAY reads _destDir to place its retreat
	/// point.
	/// </summary>
	private float _destDist = 0.0f;
	private Vector3 _destDir = Vector3.zero;
	private Vector3 _destPosAtPlan = Vector3.zero;

	/// <summary>
	/// These defaults stand when a data node is missing.
	/// </summary>
	private float _rangeMin = 10.0f;
	private float _rangeMax = 30.0f;
	private float _rangeMid = 20.0f;

	protected override bool _pShouldUpdate { get { return base._pShouldUpdate && _ownerAllegiance != GlobalDefines.ALLEGIANCE.NEUTRAL; } }

	public BehaveMoveWithinRange()
	{
		_behave = BrainsAndBehaviours.BEHAVIOUR.MOVE_WITHIN_RANGE;
	}

	public override void InitialiseDataFromXml(ref Neuron _initData)
	{
		if (_initData == null)
		{
			return;
		}

		_dummyNeuron = _initData.tryGetChild(_cDataNodeName_DistMin);
		if (_dummyNeuron != null)
		{
			_rangeMin = _dummyNeuron.Number;
		}
		else
		{
			Debug.LogWarning("BehaveMoveWithinRange::InitialiseDataFromXml - no Min Range Neuron Found ");
		}

		_dummyNeuron = _initData.tryGetChild(_cDataNodeName_DistMax);
		if (_dummyNeuron != null)
		{
			_rangeMax = _dummyNeuron.Number;
		}
		else
		{
			Debug.LogWarning("BehaveMoveWithinRange::InitialiseDataFromXml - no Max Range Neuron Found ");
		}

		// For example, min 10 and max 30 give a mid of 20. With only max 50 found, the default min
		// 10 gives a mid of 30.
		_rangeMid = _rangeMin + ((_rangeMax - _rangeMin) * 0.5f);
		_dummyNeuron = null;
	}

	protected override void OnUpdate()
	{
		_timerState += Time.deltaTime;

		// A squad-moved unit drops to unset once, which stops it, and then does nothing more here.
		if (ActorAllegiance.IsUsingPlayerSquad(_pOwnerBrain._pAllegiance))
		{
			if (_stateCurrent != STATE.MWR_UNSET)
			{
				SwitchToState(STATE.MWR_UNSET);
			}
			return;
		}

		// The state handlers below assume there is a target, so a missing target is handled first.
		if (!_pOwnerBrain._pHasTarget)
		{
			if (_stateCurrent != STATE.MWR_STANDING)
			{
				SwitchToState(STATE.MWR_STANDING);
			}
			return;
		}

		_destDir = _pOwnerBrain._pTargetInfo._positionFloor - _ourPos;
		_destDir.y = 0.0f;
		_destDist = _destDir.magnitude;
		_destDir.Normalize();

		switch (_stateCurrent)
		{
			case STATE.MWR_MOVING_TOWARDS:
				UpdateMovingTowards();
				break;
			case STATE.MWR_MOVING_AWAY:
				UpdateMovingAway();
				break;
			case STATE.MWR_STANDING:
				UpdateStanding();
				break;
			default:
				// Unset, on the first tick or after a pause, becomes standing, which stops the
				// unit; the next tick decides whether to move.
				SwitchToState(STATE.MWR_STANDING);
				break;
		}
	}

	protected override void OnShutdown()
	{
		if (_stateCurrent != STATE.MWR_UNSET)
		{
			SwitchToState(STATE.MWR_UNSET);
		}
	}

	protected override void OnPause()
	{
		if (_stateCurrent != STATE.MWR_UNSET)
		{
			SwitchToState(STATE.MWR_UNSET);
		}
	}

	/// <summary>
	/// Switching to the state already held issues the order again; the re-plans rely on this.
	/// </summary>
	private void SwitchToState(STATE stateNew)
	{
		_timerState = 0.0f;
		_stateCurrent = stateNew;

		switch (_stateCurrent)
		{
			case STATE.MWR_MOVING_TOWARDS:
				_destPosAtPlan = _pOwnerBrain._pTargetInfo._positionFloor;
				_pOwnerBrain.IssueMoveOrder(_destPosAtPlan);
				break;

			case STATE.MWR_MOVING_AWAY:
				_destPosAtPlan = _pOwnerBrain._pTargetInfo._positionFloor;
				// The retreat point lies rangeMax from the target, on the owner's side of the line
				// between them; the unit stops at the mid distance on the way there.
				_pOwnerBrain.IssueMoveOrder(_destPosAtPlan - (_destDir * _rangeMax));
				break;

			default:
				if (_pOwnerBrain != null)
				{
					_pOwnerBrain.StopAllMovement();
				}
				break;
		}
	}

	private void UpdateStanding()
	{
		// With the defaults, 35 moves the unit in, 8 moves it out, and anything from 10 to 30
		// leaves it standing.
		if (_destDist > _rangeMax)
		{
			SwitchToState(STATE.MWR_MOVING_TOWARDS);
		}
		else if (_destDist < _rangeMin)
		{
			SwitchToState(STATE.MWR_MOVING_AWAY);
		}
	}

	private void UpdateMovingTowards()
	{
		// A unit moving in from 35 stops once it is under 20.
		if (_destDist < _rangeMid)
		{
			SwitchToState(STATE.MWR_STANDING);
			return;
		}

		// The order is re-issued when the target has moved at least 4 units, or when the unit has
		// been stopped for 1.5 s since the last order.
		if ((_pOwnerBrain._pTargetInfo._positionFloor - _destPosAtPlan).sqrMagnitude >= _cDistToPathRePlanSqrd ||
			(!_pOwnerBrain._pIsMoving && _timerState >= _cTimeBeforePathRePlan))
		{
			SwitchToState(STATE.MWR_MOVING_TOWARDS);
		}
	}

	private void UpdateMovingAway()
	{
		// Moving away has no drift check; it stops past the mid distance, and a re-issue only
		// after a stall works out the retreat point from the current direction.
		if (_destDist > _rangeMid)
		{
			SwitchToState(STATE.MWR_STANDING);
			return;
		}

		if (!_pOwnerBrain._pIsMoving && _timerState >= _cTimeBeforePathRePlan)
		{
			SwitchToState(STATE.MWR_MOVING_AWAY);
		}
	}
}
