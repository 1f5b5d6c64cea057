/*
 * Has a private TriggerBuild that returns if either gatekeeper blocks and otherwise calls
 * StartTrigger; OnTrigger does nothing.
 */
using UnityEngine;

public partial class BuildTriggerBase : TriggerBase 
{
    private void TriggerBuild()
    {
        if (DefaultGatekeeper())
            return;

        if (TriggerGatekeeper())
            return;

        StartTrigger();
    }

    protected override void OnTrigger()
	{

	}
}	
