/*
 * When fired, forwards to externalTrigger by calling its IssueExternalCommands.
 */
using UnityEngine;

public class IssueExternalTriggerCommands : TriggerBase
{
    public TriggerBase externalTrigger;

    protected override void OnTrigger()
    {
        externalTrigger.IssueExternalCommands();
    }
}	
