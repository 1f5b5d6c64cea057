/*
 * Default behaviour at a path node that asks walkers to stop (VCS_AT_NODE_DEFAULT): the owner
 * stands at the node for _cTimeAtNode, then the path moves on to a random next node (never
 * straight back) and the link's traverse behaviour takes over. At a dead end it finishes, which
 * leaves the path network.
 */
using UnityEngine;
using BrainsAndBehaviours;

public class VCSBehaveAtNodeDefault : VCSBehaveBase
{
	private const float _cTimeAtNode = 2.0f;

	private float _timerState = 0.0f;
	private bool _standing = false;

	public VCSBehaveAtNodeDefault()
	{
		_behave = BEHAVIOUR.VCS_AT_NODE_DEFAULT;
	}

	protected override void OnUpdate()
	{
		if (!_standing)
		{
			_standing = true;
			_timerState = 0.0f;
			_pOwnerBrain.StopAllMovement(false);
			return;
		}

		_timerState += Time.deltaTime;
		if (_timerState < _cTimeAtNode)
		{
			return;
		}

		if (!AdvanceToRandomNextNode())
		{
			Finish();
			return;
		}

		BEHAVIOUR linkBehaviour = _pVcsInfo._nodeLinkCurrent.traverseLinkBehaviour;
		if (!_pOwnerBrain.VogonConstructorScriptPushBehaviour(linkBehaviour, true))
		{
			_pOwnerBrain.VogonConstructorScriptPushBehaviour(BEHAVIOUR.VCS_TRAVERS_LINK_DEFAULT, true);
		}
	}

	protected override void OnShutdown()
	{
		base.OnShutdown();
		_standing = false;
	}

	protected override void OnPause()
	{
		_standing = false;
	}
}
