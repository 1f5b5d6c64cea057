/*
 * Holds an actor's progress along a path network: whether it is on one, the link being traversed,
 * the current and previous nodes, and a scratch node used while choosing or swapping nodes. The
 * traversal behaviours rewrite these fields in place as nodes are reached or the actor turns back.
 */
using UnityEngine;

namespace BrainsAndBehaviours
{
    /// <summary>
    /// Vcs info
    /// </summary>
    public class VcsInfo
    {
        /// <summary>
        /// Am I on a VCS
        /// </summary>
        public bool _isOnVcs;

        /// <summary>
        /// Current closest link
        /// </summary>
        public NodeLink _nodeLinkCurrent;

        /// <summary>
        /// Path node dummy for AI flow
        /// </summary>
        public PathNode _pathNodeDummy;

        /// <summary>
        /// Path node current
        /// </summary>
        public PathNode _pathNodeCurrent;

        /// <summary>
        /// Path node previous
        /// </summary>
        public PathNode _pathNodePrevious;


        public VcsInfo()
        {
            // Starts with every reference null and _isOnVcs false, the same as after Reset.
            Reset();
        }

        /// <summary>
        /// Reset
        /// </summary>
        public void Reset()
        {
            _isOnVcs = false;
            _nodeLinkCurrent = null;
            _pathNodeDummy = null;
            _pathNodeCurrent = null;
            _pathNodePrevious = null;
        }

    } // END class VcsInfo
}
