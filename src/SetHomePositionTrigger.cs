/*
 * Sets the home position of the most recently entered actor's brain when the trigger fires.
 */
using UnityEngine;

public class SetHomePositionTrigger : TriggerBase
{
	public Transform _positionTransform = null;
	public Vector3 _position = Vector3.zero;
	Actor _dummyActor;

	protected override void OnTrigger()
	{
		if ( _actorsInTrigger == null )
		{
			return;
		}
		
		if ( _actorsInTrigger.Count == 0 )
		{
			Debug.LogWarning("MoveToPositionNoDelayTrigger::OnTrigger - we have been triggered but apparently have no entities in the trigger!! this will need investigation.");
			return ;
		}
		
		Actor.FindActor( _actorsInTrigger[0], ref _dummyActor);
		if ( _dummyActor != null && _dummyActor._pBrain != null )
		{
			// Sources are tried in order: the assigned transform, then a non-zero _position, then
			// this object's own position. Because zero means unset, a home at the world origin
			// must be given through _positionTransform.
			if ( _positionTransform != null )
			{
				_dummyActor._pBrain._pHomePosition = _positionTransform.position;
			}
			else if ( _position != Vector3.zero )
			{
				_dummyActor._pBrain._pHomePosition = _position;
			}
			else
			{
				_dummyActor._pBrain._pHomePosition = gameObject.transform.position;
			}
		}
	
	}
	
}
