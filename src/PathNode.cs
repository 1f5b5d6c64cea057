using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BrainsAndBehaviours;
using DeepThought;

public class PathNode : MonoBehaviour
{
    public bool isHeadNode;
    public NodeLink[] nodeLinkData;
    public BrainsAndBehaviours.BEHAVIOUR atNodeBehaviour;
    public bool _pShouldStopAtNode { get { return false; } }
    public Vector3 WorldPos { get { return default(Vector3); } }
    public void SetPathNodeGroup(PathNodeGroup group) { }
    public float GetSqrDist(Vector3 pos) { return 0; }
    public PathNode GetNextNode() { return null; }
    public PathNode GetRandomNextNode() { return null; }
    public PathNode GetRandomNextNode(bool b, PathNode previous) { return null; }
    public PathNode GetRandomNextNodeWithLink(bool b, PathNode previous, out NodeLink link) { link = null; return null; }
    public PathNode GetNodeAndLinkNearestToDirection(bool b, PathNode previous, Vector3 dir, out NodeLink link) { link = null; return null; }
}
