/*
 * Marks itself as not enterable; TriggerOnDeath returns if either gatekeeper blocks and otherwise
 * fires immediately, with an empty OnTrigger.
 */
using UnityEngine;

public class DeathTriggerBase : TriggerBase 
{
    void Awake()
    {
        _pEnterableTrigger = false;
    }

    public void TriggerOnDeath()
    {
        if (DefaultGatekeeper())
            return;

        if (TriggerGatekeeper())
            return;

        TriggerImmediately();
    }

    protected override void OnTrigger()
    {

    }
}
