/*
 * One thing a brain has sensed: an enemy actor and the unit direction to it from the owner. The
 * brain scores each entry to choose its best target.
 */
using UnityEngine;

public struct Knowledge
{
	public int _idActor;
	public Vector3 _direction;
}
