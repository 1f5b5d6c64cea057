/*
 * A health pickup that restores every non-child player-squad member to full health, spawning a
 * healing effect above each, then hides its mesh. The gatekeeper blocks triggering for
 * respawnDelay seconds, and Update shows the mesh again afterwards if canRespawn is set.
 */
using UnityEngine;

public class HealthTrigger : TriggerBase 
{
    public bool canRespawn = false;
    public float respawnDelay = 10.0f;
    public MeshRenderer visualObject;
    private float _respawnTime = 0;

    protected override void OnTrigger()
    {
        // A hidden mesh means the pickup is spent; without canRespawn it stays hidden, so the
        // pickup works once.
        if (visualObject.enabled == false)
            return;

        foreach (SquadMember membr in SquadPlayer._pInstance._members.Values)
        {
            Actor a = membr._memberActor;
            if (a == null)
                continue;
            if (a._pIsChildActor)
                continue;

            a._pHealth = a._pHealthMax;
            PrefabPool.Instance.GetObject("healingFX", a._pCharacter.transform.position + Vector3.up * a._pCharacter.collider.bounds.extents.y, Quaternion.identity);
        }

        visualObject.enabled = false;

        _respawnTime = Time.time + respawnDelay;
    }

    protected override bool TriggerGatekeeper()
    {
        if (Time.time >= _respawnTime)
            return false;

        return true;
    }

    protected override void Update()
    {
        if (Time.time >= _respawnTime && canRespawn)
            visualObject.enabled = true;
        base.Update();
    }
}
