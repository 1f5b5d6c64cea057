/*
 * Sets a forced camera tier on trigger and resets it to 0 when every unit leaves or, while a
 * forced tier is active, when the player squad has no members.
 */
using UnityEngine;

public class CameraTierTrigger : TriggerBase 
{
    public int _cameraTierToForce = 1;
	
    protected override void OnTrigger()
    {
        GlobalInGameData._pForcedCameraTier = _cameraTierToForce;
    }

    protected override void OnAllUnitExit()
    {
        GlobalInGameData._pForcedCameraTier = 0;
    }

    protected override void Update()
    {
        base.Update();

        if (!GlobalInGameData._pForcedCameraTierActive)
            return;

        if (SquadPlayer._pInstance._pNumMembers == 0)
            GlobalInGameData._pForcedCameraTier = 0;
    }
}
