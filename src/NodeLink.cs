/*
 * Serializable link to another node by id, together with the behaviour used to traverse it; the
 * defaults are node 0 and VCS_TRAVERS_LINK_DEFAULT.
 */
using System;

[Serializable]
public class NodeLink
{
    public int linkToNodeId;
	public BrainsAndBehaviours.BEHAVIOUR traverseLinkBehaviour;

    public NodeLink()
	{
		linkToNodeId = 0;
		traverseLinkBehaviour = BrainsAndBehaviours.BEHAVIOUR.VCS_TRAVERS_LINK_DEFAULT;
    }
}
