/*
 * Replaces the map system's objectives and use flags with these arrays when OnTrigger runs;
 * nothing happens without a map system.
 */
using UnityEngine;

public class ObjectiveTriggerOnEmptySpawner : SpawnEmptyTriggerBase 
{
    public Transform[] objectives;
    public bool[] useObjective;

    protected override void OnTrigger()
    {
        if (MapSystem._pInstance == null)
            return;

        MapSystem._pInstance.objectives = objectives;
        MapSystem._pInstance.useObjective = useObjective;
    }
}	
