/*
 * A node of a path network, placed in the level and listed by a PathNodeGroup, which hands itself
 * to each node on Awake. Each NodeLink names another node of the same group by its index in the
 * group's list, and the behaviour to walk that link with. A node whose atNodeBehaviour is set
 * (anything but NONE) asks walkers to stop there and run that behaviour. The next-node queries
 * return null when no link qualifies; the ones taking a previous node skip links back to it unless
 * allowPrevious is set.
 */
using UnityEngine;
using BrainsAndBehaviours;

public class PathNode : MonoBehaviour
{
	#region PUBLIC VARIABLES
	public bool isHeadNode = false;
	public NodeLink[] nodeLinkData = null;
	public BEHAVIOUR atNodeBehaviour = BEHAVIOUR.NONE;
	#endregion

	#region VARIABLES
	private PathNodeGroup _group = null;
	#endregion

	#region PROPERTIES
	public bool _pShouldStopAtNode { get { return atNodeBehaviour != BEHAVIOUR.NONE; } }
	public Vector3 WorldPos { get { return transform.position; } }
	#endregion

	#region PUBLIC METHODS
	public void SetPathNodeGroup(PathNodeGroup group)
	{
		_group = group;
	}

	public float GetSqrDist(Vector3 pos)
	{
		return (WorldPos - pos).sqrMagnitude;
	}

	/// <summary>
	/// The node the first link leads to.
	/// </summary>
	public PathNode GetNextNode()
	{
		if (nodeLinkData == null || nodeLinkData.Length == 0)
		{
			return null;
		}
		return GetLinkedNode(nodeLinkData[0]);
	}

	public PathNode GetRandomNextNode()
	{
		NodeLink link;
		return GetRandomNextNodeWithLink(true, null, out link);
	}

	public PathNode GetRandomNextNode(bool allowPrevious, PathNode previous)
	{
		NodeLink link;
		return GetRandomNextNodeWithLink(allowPrevious, previous, out link);
	}

	public PathNode GetRandomNextNodeWithLink(bool allowPrevious, PathNode previous, out NodeLink link)
	{
		link = null;

		int count = CountCandidates(allowPrevious, previous);
		if (count == 0)
		{
			return null;
		}

		int pick = Random.Range(0, count);
		for (int i = 0; i < nodeLinkData.Length; i++)
		{
			if (!IsCandidate(nodeLinkData[i], allowPrevious, previous))
			{
				continue;
			}
			if (pick-- == 0)
			{
				link = nodeLinkData[i];
				return GetLinkedNode(link);
			}
		}

		return null;
	}

	/// <summary>
	/// The linked node lying most nearly along dir from this node.
	/// </summary>
	public PathNode GetNodeAndLinkNearestToDirection(bool allowPrevious, PathNode previous, Vector3 dir, out NodeLink link)
	{
		link = null;
		if (nodeLinkData == null)
		{
			return null;
		}

		PathNode best = null;
		float bestDot = float.MinValue;
		for (int i = 0; i < nodeLinkData.Length; i++)
		{
			if (!IsCandidate(nodeLinkData[i], allowPrevious, previous))
			{
				continue;
			}

			PathNode node = GetLinkedNode(nodeLinkData[i]);
			float dot = Vector3.Dot((node.WorldPos - WorldPos).normalized, dir);
			if (dot > bestDot)
			{
				bestDot = dot;
				best = node;
				link = nodeLinkData[i];
			}
		}

		return best;
	}
	#endregion

	#region PRIVATE METHODS
	private PathNode GetLinkedNode(NodeLink link)
	{
		if (link == null || _group == null || _group.pathNodes == null)
		{
			return null;
		}
		if (link.linkToNodeId < 0 || link.linkToNodeId >= _group.pathNodes.Length)
		{
			return null;
		}

		return _group.pathNodes[link.linkToNodeId];
	}

	private bool IsCandidate(NodeLink link, bool allowPrevious, PathNode previous)
	{
		PathNode node = GetLinkedNode(link);
		if (node == null || node == this)
		{
			return false;
		}

		return allowPrevious || previous == null || node != previous;
	}

	private int CountCandidates(bool allowPrevious, PathNode previous)
	{
		if (nodeLinkData == null)
		{
			return 0;
		}

		int count = 0;
		for (int i = 0; i < nodeLinkData.Length; i++)
		{
			if (IsCandidate(nodeLinkData[i], allowPrevious, previous))
			{
				count++;
			}
		}
		return count;
	}
	#endregion
}
