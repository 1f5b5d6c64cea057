/*
 * What a brain knows of its current target, refreshed by the brain each frame and physics step:
 * the aim point and floor position, the unit direction and distance from the owner's aim point to
 * the target's, whether the target is fully in camera view, and whether it is a dummy target.
 */
using UnityEngine;

namespace BrainsAndBehaviours
{
	public class TargetInfo
	{
		public float _distToTarget;
		public Vector3 _dirToTarget;
		public Vector3 _positionFloor;
		public Vector3 _positionTarget;
		public bool _fullyOnScreen;
		public bool _dummyTarget;
	}
}
