/*
 * Base of the path network ("Vogon Constructor Script") behaviours. They read and advance the
 * owner brain's VcsInfo; _pPathNode is the node currently being walked to. When the last path
 * behaviour on the brain shuts down, the owner is off the network.
 */
using BrainsAndBehaviours;

public class VCSBehaveBase : BehaveBase
{
	protected VcsInfo _pVcsInfo { get { return _pOwnerBrain != null ? _pOwnerBrain._pVcsInfo : null; } }
	protected PathNode _pPathNode { get { return _pVcsInfo != null ? _pVcsInfo._pathNodeCurrent : null; } }

	protected override void OnShutdown()
	{
		if (_pOwnerBrain != null)
		{
			_pOwnerBrain.OnVcsBehaviourShutdown(this);
		}
	}

	/// <summary>
	/// Moves the path on to a random linked node other than the one just left; false at a dead end.
	/// </summary>
	protected bool AdvanceToRandomNextNode()
	{
		if (_pPathNode == null)
		{
			return false;
		}

		_pVcsInfo._pathNodeDummy = _pVcsInfo._pathNodeCurrent.GetRandomNextNodeWithLink(false, _pVcsInfo._pathNodePrevious, out _pVcsInfo._nodeLinkCurrent);
		if (_pVcsInfo._pathNodeDummy == null || _pVcsInfo._nodeLinkCurrent == null)
		{
			return false;
		}

		_pVcsInfo._pathNodePrevious = _pVcsInfo._pathNodeCurrent;
		_pVcsInfo._pathNodeCurrent = _pVcsInfo._pathNodeDummy;
		_pVcsInfo._pathNodeDummy = null;
		return true;
	}
}
