/*
 * Turns off every GameObject in otherObjects when triggered; a null array does nothing.
 */
using UnityEngine;

public class DeactivateTrigger : TriggerBase 
{
    public GameObject[] otherObjects;

    protected override void OnTrigger()
    {
        if (otherObjects == null)
            return;

        for (int i = 0; i < otherObjects.Length; i++)
            otherObjects[i].SetActive(false);
    }
}
