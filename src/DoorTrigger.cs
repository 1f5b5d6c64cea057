/*
 * Opens a door by disabling its blocking collider and playing the door's animation; the gatekeeper
 * blocks triggering when neither is assigned.
 */
using UnityEngine;

public class DoorTrigger : TriggerBase 
{
	public BoxCollider targetCollider;
	public GameObject doorVisual;
	
    protected override void OnTrigger()
    {
		if (targetCollider != null)
			targetCollider.enabled = false;
		if (doorVisual != null)
			doorVisual.animation.Play();
    }

    protected override bool TriggerGatekeeper()
    {
		return (targetCollider == null && doorVisual == null);
    }
}
