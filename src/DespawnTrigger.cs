/*
 * Removes the last character to enter, notifying its spawn controller first and then returning its
 * actor to ActorPool by class and id.
 */
using UnityEngine;

public class DespawnTrigger : TriggerBase 
{

    protected override void OnTrigger()
    {
        Character c = GetLastCharacter();

        if (c != null)
        {
            c._pOwnerActor.NotifySpawnControllerOfDeathOrDespawn();
            ActorPool._pInstance.FreeActorOfType(c._pOwnerActor._pClass, c._pOwnerActor._pIdActor);
        }
    }
}
