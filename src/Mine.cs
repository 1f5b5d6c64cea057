/*
 * Each frame, asks the squad for the member nearest the mine and, if its squared distance is below
 * explodeRangeSqr, damages it once, spawns the named effect, counts the trip for the mission, and
 * returns the mine to the pool or deactivates it, which stops further updates.
 */
using UnityEngine;public class Mine : MonoBehaviour {
	/// <summary>
	/// Compared with squared distance, so 50 means about 7.07 units.
	/// </summary>
	public float explodeRangeSqr	= 50.0f;
    public float damage				= 8.0f;
    public string deathEffectName	= "Explosion";
    public bool isPooled 			= true;

    private Actor _dummyActor;
    private Vector3 _dummyVector;
    void Update()
    {
        _dummyVector = transform.position;
        int actorID = SquadPlayer._pInstance.GetNearestSquadMember(ref _dummyVector, -1);
        if (Actor.FindActor(actorID, ref _dummyActor))
        {
            float distFromMine = (_dummyActor.transform.position - transform.position).sqrMagnitude;
            if (distFromMine < explodeRangeSqr)
            {
                // while damage done to target can be anything (10.0, 15.0 etc), the damage done to a squaddie is determined by the prefab "weapon inteligence" files
                _dummyActor.TakeDamage(damage, GlobalDefines.DAMAGE_TYPE.LAZER, _dummyActor.transform.position, Vector3.forward);
                
                if (deathEffectName != string.Empty && PrefabPool.Instance != null)
                    PrefabPool.Instance.GetObject(deathEffectName, transform.position, Quaternion.identity);
				GlobalInGameData._pMinesTrippedThisMission++;
                if (PrefabPool.Instance != null && isPooled)
                    PrefabPool.Instance.FreeObject(gameObject);
                else
                    gameObject.SetActive(false);
            }
        }     
    }
}
