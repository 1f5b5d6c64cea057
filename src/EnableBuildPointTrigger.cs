/*
 * When fired, copies enableState into the _pEnabled flag of each listed build point.
 */
using UnityEngine;

public class EnableBuildPointTrigger : TriggerBase 
{
    public BuildPoint[] otherObjects;
    public bool enableState = true;

    protected override void OnTrigger()
    {
        // With no array assigned, firing does nothing.
        if (otherObjects == null)
            return;

        for (int i = 0; i < otherObjects.Length; i++)
            otherObjects[i]._pEnabled = enableState;
    }
}
