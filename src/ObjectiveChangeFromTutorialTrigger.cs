/*
 * Replaces the map system's objectives and use flags with these arrays when ExecuteObjectOrder is
 * called, if a map system exists.
 */
using UnityEngine;

public class ObjectiveChangeFromTutorialTrigger : MonoBehaviour 
{
    public Transform[] objectives;
    public bool[] useObjective;

    public void ExecuteObjectOrder()
    {
        if (MapSystem._pInstance == null)
            return;

        MapSystem._pInstance.objectives = objectives;
        MapSystem._pInstance.useObjective = useObjective;
    }
}
