/*
 * One thing a brain has sensed: an enemy actor, the unit direction and distance to it from the
 * owner, and the sense that noticed it. The brain scores each entry to choose its best target.
 */
using UnityEngine;

public struct Knowledge
{
	public int _idActor;
	public Vector3 _direction;
	public float _distance;
	public KnowledgeSystem.SENSE _sense;
}
