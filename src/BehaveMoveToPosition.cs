/*
 * Walks the owner to a set position (MOVE_TO_POSIITON; triggers hand it out from the pool and set
 * _pMoveToPos) and finishes on arrival. It can also finish early when the owner takes damage
 * (_pFiniahOnDamage) or has a valid target (_pFiniahOnThreat). The order is re-issued if the owner
 * stops short, and a pause drops it back to unset, so the order is given again on resuming.
 */
using UnityEngine;

public class BehaveMoveToPosition : BehaveBase
{
	private enum STATE
	{
		MTP_UNSET = 0,
		MTP_MOVING
	}

	private const float _cTimeBeforePathRePlan = 1.5f;

	private STATE _stateCurrent = STATE.MTP_UNSET;
	private float _timerState = 0.0f;
	private float _healthAtStart = 0.0f;

	public Vector3 _pMoveToPos { get; set; }
	public bool _pFiniahOnDamage { get; set; }
	public bool _pFiniahOnThreat { get; set; }

	/// <summary>
	/// Where the owner is sent.
	/// </summary>
	protected virtual Vector3 _pDestination { get { return _pMoveToPos; } }

	public BehaveMoveToPosition()
	{
		_behave = BrainsAndBehaviours.BEHAVIOUR.MOVE_TO_POSIITON;
	}

	protected override void OnUpdate()
	{
		_timerState += Time.deltaTime;

		if (_stateCurrent != STATE.MTP_MOVING)
		{
			_healthAtStart = _pOwnerBrain._pOwnerActor._pHealth;
			SwitchToState(STATE.MTP_MOVING);
			return;
		}

		// The destination was issued on an earlier update, so the actor's arrival flag is for it.
		if (_pOwnerBrain._pIsAtCurrentDestination)
		{
			OnArrival();
			return;
		}
		if (_pFiniahOnThreat && _pOwnerBrain._pHasTargetValid)
		{
			Finish();
			return;
		}
		if (_pFiniahOnDamage && _pOwnerBrain._pOwnerActor._pHealth < _healthAtStart)
		{
			Finish();
			return;
		}

		if (!_pOwnerBrain._pIsMoving && _timerState >= _cTimeBeforePathRePlan)
		{
			SwitchToState(STATE.MTP_MOVING);
		}
	}

	protected override void OnShutdown()
	{
		if (_stateCurrent != STATE.MTP_UNSET)
		{
			SwitchToState(STATE.MTP_UNSET);
		}

		// Pooled for the next trigger, which sets these again.
		_pMoveToPos = Vector3.zero;
		_pFiniahOnDamage = false;
		_pFiniahOnThreat = false;
	}

	protected override void OnPause()
	{
		if (_stateCurrent != STATE.MTP_UNSET)
		{
			SwitchToState(STATE.MTP_UNSET);
		}
	}

	protected virtual void OnArrival()
	{
		Finish();
	}

	private void SwitchToState(STATE stateNew)
	{
		_timerState = 0.0f;
		_stateCurrent = stateNew;

		if (_stateCurrent == STATE.MTP_MOVING)
		{
			_pOwnerBrain.IssueMoveOrder(_pDestination);
		}
		else if (_pOwnerBrain != null)
		{
			_pOwnerBrain.StopAllMovement();
		}
	}
}
