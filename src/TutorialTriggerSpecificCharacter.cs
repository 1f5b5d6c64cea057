/*
 * Tutorial trigger that switches TutorialSystem to triggerState, but only for one chosen character
 * type and, optionally, only while the tutorial is in gateKeeperState.
 */
using UnityEngine;

public class TutorialTriggerSpecificCharacter : BuildTriggerBase
{
    public TutorialSystem.STATE triggerState;
    public bool OnlyTriggerIfGateKeeperState;
    public TutorialSystem.STATE gateKeeperState;
    public GlobalDefines.CHARACTER triggerableCharacter;
    public bool enterableTrigger = true;

    private void Awake()
    {
        this._pEnterableTrigger = this.enterableTrigger;
    }

    protected override void OnTrigger()
    {
        if (TutorialSystem.Instance != null)
        {
            TutorialSystem.Instance.ChangeState(triggerState);
        }
    }

    /// <summary>
    /// When the trigger is not enterable, it removes this component once spent instead of running
    /// the base handling.
    /// </summary>
    protected override void OnTriggerSpent()
    {
        if (!enterableTrigger)
        {
            GameObject.Destroy(this);
            return;
        }

        base.OnTriggerSpent();
    }

    /// <summary>
    /// Returns true when the last character is of another type, or when the state check is on and
    /// the tutorial is in a different state. With no last character, the type check is skipped.
    /// </summary>
    protected override bool TriggerGatekeeper()
    {
        Character character = base.GetLastCharacter();
        if (character != null && character._pOwnerActor._pCharacterType != this.triggerableCharacter)
        {
            return true;
        }

        if (null == TutorialSystem.Instance)
        {
            return false;
        }

        if (this.OnlyTriggerIfGateKeeperState 
            && TutorialSystem.Instance._pState != this.gateKeeperState)
        {
            return true;
        }

        return false;
    }
}
