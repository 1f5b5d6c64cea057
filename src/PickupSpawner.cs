/*
 * Spawns a number of pooled pickups at this position, each optionally with a random yaw, and marks
 * them as duds when asked.
 */
using UnityEngine;

public class PickupSpawner : MonoBehaviour 
{
    public string       type;

    public bool         testSpawn;

    public bool         spawnDuds;

    public int          quantity = 1;

    public bool         randomRotation = true;

    public void Spawn()
    {
        if (PrefabPool.Instance == null)
            return;

        if (GlobalInGameData._pUpScrollingShooter || GlobalInGameData._pCurrentMission == GlobalDefines.MISSION.CORUSCANT2_4)
        {
            // This overwrites the field, so quantity stays at 1 for later calls too.
            quantity = 1;
        }

        Quaternion rotation = Quaternion.identity;

        for (int i = 0; i < quantity; i++)
        {
            if (randomRotation)
            {
                // Integer Random.Range gives whole degrees from 0 to 359.
                rotation = Quaternion.Euler(new Vector3(0.0f, Random.Range(0, 360), 0.0f));
            }

            GameObject collectable = PrefabPool.Instance.GetObject(type, transform.position, rotation);
            if (collectable != null)
            {
                Pickup pickup = collectable.GetComponent<Pickup>();
                if (pickup != null)
                {
                    pickup._pIsDud = spawnDuds;
                }
            }
        }

        // Dud marking applies to a single call only.
        spawnDuds = false;
    }

    private void Update()
    {
    }
}
