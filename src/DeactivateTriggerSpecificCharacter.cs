/*
 * Turns off every object in otherObjects, but only when the last character to enter is of the
 * triggerableCharacter type.
 */
using UnityEngine;

public class DeactivateTriggerSpecificCharacter : TriggerBase 
{
	public GameObject[] otherObjects;
    public GlobalDefines.CHARACTER triggerableCharacter;

    protected override void OnTrigger()
    {
        if (otherObjects == null)
            return;

        for (int i = 0; i < otherObjects.Length; i++)
            otherObjects[i].SetActive(false);
    }

    /// <summary>
    /// Returning true blocks the trigger; a null last character is let through.
    /// </summary>
    protected override bool TriggerGatekeeper()
    {
        Character c = GetLastCharacter();
        if (c != null && c._pOwnerActor._pCharacterType != triggerableCharacter)
            return true;

        return false;
    }
}
