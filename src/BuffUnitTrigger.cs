/*
 * Sets the last entering character's damage reduction to damageReduction, replacing its old value
 * rather than adding to it.
 */
using UnityEngine;

public class BuffUnitTrigger : TriggerBase 
{
    public float damageReduction;

    protected override void OnTrigger()
    {
        Character c = GetLastCharacter();

        if (c != null)
        {
            c._pOwnerActor._pDamageReduction = damageReduction;
            Debug.Log("Buffed Unit:" + c.name);
        }
    }
}
