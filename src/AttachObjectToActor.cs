/*
 * When triggered, moves objectToAttach to the target position of an actor in the volume and
 * parents it to that actor, so it follows the actor from then on.
 */
using UnityEngine;

public class AttachObjectToActor : TriggerBase 
{
    public GameObject objectToAttach;
    private Actor _dummyActor = null;

    void Awake()
    {
        // The trigger delay is forced to zero so the attachment happens at the moment of
        // triggering.
        if (_triggerDelay != 0.0f)
        {
            Debug.LogWarning("AttachObjectToActor::Awake - no delay trigger has a delay set, setting to 0");
            _triggerDelay = 0.0f;
        }
    }
    protected override void OnTrigger()
    {
        if (_actorsInTrigger == null)
            return;

        if (_actorsInTrigger.Count == 0)
        {
            Debug.LogWarning("AttachObjectToActor::OnTrigger - we have been triggered but apparently have no entities in the trigger!! this will need investigation.");
            return;
        }

        // Only the first tracked actor is used; FindActor fills _dummyActor through the ref
        // argument, and nothing moves if it stays null.
        Actor.FindActor(_actorsInTrigger[0], ref _dummyActor);
        if (_dummyActor != null)
        {
            objectToAttach.transform.position = _dummyActor._pTargetPos;
            objectToAttach.transform.parent = _dummyActor.transform;
        }
    }
}
