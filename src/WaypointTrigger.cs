/*
 * Registers the BuildPoint on checkpointLocation with CheckpointMonitor when triggered, and does
 * nothing if that transform has no BuildPoint.
 */
using UnityEngine;

public class WaypointTrigger : TriggerBase
{
    public Transform checkpointLocation;

    private BuildPoint _dummyBuildPoint;

    protected override void OnTrigger()
    {
        this._dummyBuildPoint = checkpointLocation.GetComponent<BuildPoint>();
        if (this._dummyBuildPoint == null)
        {
            return;
        }

        CheckpointMonitor._pInstance.AddCheckpointBuildPoint(this._dummyBuildPoint);
    }
}
