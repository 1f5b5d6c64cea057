/*
 * Default way along a path network link (VCS_TRAVERS_LINK_DEFAULT): walk to the current node;
 * there, a stop node hands over to its at-node behaviour, otherwise the path moves on to a random
 * next node (never straight back) and the walk goes on, handing over to the link's own traverse
 * behaviour when the link asks for another. A dead end finishes the behaviour. The order is
 * re-issued if the owner stops short; a pause drops back to unset, which stops the owner.
 */
using UnityEngine;
using BrainsAndBehaviours;

public class VCSBehaveTraverseLinkDefault : VCSBehaveBase
{
	private enum STATE
	{
		VCS_TLD_UNSET = 0,
		VCS_TLD_MOVING
	}

	private const float _cTimeBeforePathRePlan = 1.5f;

	private STATE _stateCurrent = STATE.VCS_TLD_UNSET;
	private float _timerState = 0.0f;

	public VCSBehaveTraverseLinkDefault()
	{
		_behave = BEHAVIOUR.VCS_TRAVERS_LINK_DEFAULT;
	}

	protected override void OnUpdate()
	{
		_timerState += Time.deltaTime;

		if (_pPathNode == null)
		{
			Finish();
			return;
		}

		if (_stateCurrent != STATE.VCS_TLD_MOVING)
		{
			SwitchToState(STATE.VCS_TLD_MOVING);
			return;
		}

		if (_pOwnerBrain._pIsAtCurrentDestination)
		{
			ArriveAtNode();
			return;
		}

		if (!_pOwnerBrain._pIsMoving && _timerState >= _cTimeBeforePathRePlan)
		{
			SwitchToState(STATE.VCS_TLD_MOVING);
		}
	}

	protected override void OnShutdown()
	{
		base.OnShutdown();
		if (_stateCurrent != STATE.VCS_TLD_UNSET)
		{
			SwitchToState(STATE.VCS_TLD_UNSET);
		}
	}

	protected override void OnPause()
	{
		if (_stateCurrent != STATE.VCS_TLD_UNSET)
		{
			SwitchToState(STATE.VCS_TLD_UNSET);
		}
	}

	private void SwitchToState(STATE stateNew)
	{
		_timerState = 0.0f;
		_stateCurrent = stateNew;

		if (_stateCurrent == STATE.VCS_TLD_MOVING)
		{
			_pOwnerBrain.IssueMoveOrder(_pPathNode.WorldPos);
		}
		else if (_pOwnerBrain != null)
		{
			_pOwnerBrain.StopAllMovement(false);
		}
	}

	private void ArriveAtNode()
	{
		_pVcsInfo._nodeLinkCurrent = null;

		if (_pPathNode._pShouldStopAtNode)
		{
			if (!_pOwnerBrain.VogonConstructorScriptPushBehaviour(_pPathNode.atNodeBehaviour, true))
			{
				Finish();
			}
			return;
		}

		if (!AdvanceToRandomNextNode())
		{
			Finish();
			return;
		}

		BEHAVIOUR linkBehaviour = _pVcsInfo._nodeLinkCurrent.traverseLinkBehaviour;
		if (linkBehaviour != _behave && _pOwnerBrain.VogonConstructorScriptPushBehaviour(linkBehaviour, true))
		{
			return;
		}

		SwitchToState(STATE.VCS_TLD_MOVING);
	}
}
