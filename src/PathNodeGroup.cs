/*
 * Holds an ordered set of path nodes, links each node back to this group on Awake, and finds
 * either the head node or the node nearest a position.
 */
using UnityEngine;

public class PathNodeGroup : MonoBehaviour
{
    public PathNode[] pathNodes;

    private int _headNodeIndex = 0;
	
	private void Awake()
	{
        if (pathNodes == null)
            return;

        for (int i = 0; i < pathNodes.Length; i++)
        {
            pathNodes[i].SetPathNodeGroup(this);
            // If several nodes are flagged as head, the last one wins; if none is flagged, index 0
            // is used.
            if (pathNodes[i].isHeadNode)
                _headNodeIndex = i;
        }
	}

    public PathNode GetHeadNode()
    {
        return pathNodes[_headNodeIndex];
    }

    public PathNode GetNearestNode(Vector3 pos)
    {
        if (pathNodes == null || pathNodes.Length == 0)
            return null;

        float diffMag = float.PositiveInfinity;
        int chosenIdx = 0;

        Vector3 d;
        float newMag;
        for (int i = 0; i < pathNodes.Length; i++)
        {
            d = pos - pathNodes[i].WorldPos;
            // Squared distance gives the same order as true distance without a square root; on a
            // tie the earlier node is kept.
            newMag = d.sqrMagnitude;
            if (newMag < diffMag)
            {
                diffMag = newMag;
                chosenIdx = i;
            }
        }

        return pathNodes[chosenIdx];
    }
}
