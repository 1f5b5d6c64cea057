/*
 * Moves this object along a PathNodeGroup in one of three modes set by flags, checked in the order
 * basic, random choice, then random without backtracking, so only the first flag that is set runs
 * each frame. Each mode eases toward the current node and, once within one unit, asks that node
 * for the next target. A null next node ends the route by clearing that mode's flag. In play mode,
 * gizmos draw lines to the head node, the nearest node and the current target.
 */
using UnityEngine;

public class ExamplePathNodeUsage : MonoBehaviour 
{
	public PathNodeGroup path;
	private PathNode currentNode = null;
	private PathNode previousNode = null;	
	
	public bool followBasicRoute = false;
	public bool followRouteRandomChoice = false;
	public bool followRandomNeverGoBack = false;
	
    void OnDrawGizmos() 
    {		
		if(!Application.isPlaying)
			return;
		
		if(path == null)
			return;
		
		PathNode head = path.GetHeadNode();
		
		//draw line to head path node, blue
		Gizmos.color = Color.blue;
		Gizmos.DrawLine(this.transform.position, head.WorldPos);

		PathNode nearest = path.GetNearestNode(this.transform.position);

		//draw nearest line to nearest node, yellow
		Gizmos.color = Color.yellow;
		Gizmos.DrawLine(this.transform.position, nearest.WorldPos);
		
		if(currentNode != null)
		{
			//draw where the tag is going, green
			Gizmos.color = Color.green;
			Gizmos.DrawLine(this.transform.position, currentNode.WorldPos);
		}
	}

	void Update()
	{
		// On the first frame, movement starts at the head node, and previousNode starts equal to
		// it.
		if(currentNode == null)
		{
			currentNode = path.GetHeadNode();	
			previousNode = currentNode;
		}
		
		if(followBasicRoute)
		{
			FollowBasicRoute();
			return;
		}
		if(followRouteRandomChoice)
		{
			FollowRouteRandomChoice();
			return;	
		}
		if(followRandomNeverGoBack)
		{
			FollowRouteRandomNoBacktrack();
		}
	}
	
	private void FollowBasicRoute()
	{
		//Distance is squared
		if(currentNode.GetSqrDist(this.transform.position) > 1)
		{		
    		this.transform.position = Vector3.Lerp(this.transform.position, currentNode.WorldPos, Time.deltaTime);
		}
		else
		{
			//basic structure, always goes to forward exit or self.
			currentNode = currentNode.GetNextNode();
			if(currentNode == null)
				this.followBasicRoute = false; //complete route
		}
	}	
	
	private void FollowRouteRandomChoice()
	{
		//Distance is squared
		if(currentNode.GetSqrDist(this.transform.position) > 1)
		{		
    		this.transform.position = Vector3.Lerp(this.transform.position, currentNode.WorldPos, Time.deltaTime);
		}
		else
		{
			currentNode = currentNode.GetRandomNextNode();
			if(currentNode == null)
				this.followRouteRandomChoice = false; //complete route
		}	
	}
	
	private void FollowRouteRandomNoBacktrack()
	{
		//Distance is squared
		if(currentNode.GetSqrDist(this.transform.position) > 1)
		{		
    		this.transform.position = Vector3.Lerp(this.transform.position, currentNode.WorldPos, Time.deltaTime);
		}
		else
		{
			// The node being left is passed in, and previousNode is advanced before currentNode is
			// replaced, so this order must be kept.
			PathNode n = currentNode.GetRandomNextNode(false, previousNode);
			previousNode = currentNode;
			currentNode = n;
			
			if(currentNode == null)
				this.followRandomNeverGoBack = false; //complete route
		}	
	}
}
