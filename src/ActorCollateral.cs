/*
 * A scenery actor that has no nav mesh agent, no brain and no look, orientation or movement
 * updates, and exists to be hit and destroyed. Instances join a shared static list in Awake with
 * the next collateral id and leave it on destroy, and the Find method scans that list by actor id.
 * Each hit spawns a pooled impact effect at the nearest point on the character's collider, then
 * passes on to the base damage handling. On death it fires an optional tutorial trigger, adds one
 * to the global collateral tally and hides its linked dummy target before the base death runs.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActorCollateral : Actor
{
    private static int _nextIdActorCollateral = 0;
    private static List<ActorCollateral> _actorCollaterals = new List<ActorCollateral>();

    public ActorDummyTarget _associatedTarget = null;

    private int _idActorCollateral;

    public static List<ActorCollateral> _pListActorCollaterals
    {
        get { return (_actorCollaterals); }
    }

    public int _pIdActorCollateral
    {
        get { return (_idActorCollateral); }
    }

    /// <summary>
    /// Returns the first non-null entry whose actor id matches; on no match the ref argument is
    /// left as it was.
    /// </summary>
    public static bool FindActorCollateral(int idActor, ref ActorCollateral foundActorCollateral)
    {
        foreach (ActorCollateral actor in _pListActorCollaterals)
        {
            if (actor == null)
                continue;

            if (actor._pIdActor == idActor)
            {
                foundActorCollateral = actor;
                return (true);
            }
        }
        return (false);
    }

    protected override void Awake()
    {
        _class = GlobalDefines.CLASS.COLLATERAL;

        base.Awake();

        // The Contains check keeps a repeated Awake from adding the instance twice or using up
        // another id.
        if (!_actorCollaterals.Contains(this))
        {
            _actorCollaterals.Add(this);
            _idActorCollateral = _nextIdActorCollateral++;

            gameObject.name = "Actor" + _pIdActor.ToString() + "_Collateral" + _pIdActorCollateral.ToString();
        }
    }

    // override for collateral actors which don't use the nav mesh at all
    protected override void SetUpNavMeshAgent()
    {
        _navMeshAgentSetUp = true;
        _navMeshAgent = null;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        _actorCollaterals.Remove(this);
    }

    protected override void OnDeath()
    {

        //count collateral destroyed and ensure Tutorial Arrow is gone
       

       
        TutorialTriggerOnActorCollateralDeath deathTrigger = GetComponent<TutorialTriggerOnActorCollateralDeath>();

        if (deathTrigger != null)
        {
            deathTrigger.TriggerOnDeath();
        }
        
        // Incremented once for each OnDeath call.
        GlobalInGameData._pCollateralDestroyTally += 1;

        if (_associatedTarget != null)
        {
            _associatedTarget.gameObject.SetActive(false);
        }

      
        // The base death runs last, after the trigger, the tally and the hiding of the target.
        base.OnDeath();
    }

    protected override void Update()
    {
        base.Update();

        if (!_pIsAlive)
            return;
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();

        if (!_pIsAlive)
            return;
    }

    protected override void UpdateLookAtPos()
    {
        return;
    }

    protected override void UpdateOrientation()
    {
        return;
    }

    protected override void UpdateMovePermisstions()
    {
        return;
    }

    public override void TakeDamage(float amount, GlobalDefines.DAMAGE_TYPE type, Vector3 pos, Vector3 dir)
    {
        // The hit point is moved to the closest point on the collider's bounds; a point already
        // inside the bounds stays where it is.
        if (_pCharacter != null && ((Component)_pCharacter).collider != null)
            pos = ((Component)_pCharacter).collider.ClosestPointOnBounds(pos);

		// The effect is turned to face back along the incoming direction, and the reference is
		// dropped right after so it is not kept.
		_dummyObj = PrefabPool.Instance.GetObject(GlobalDefines.GameDefines._cPfxName_VehicleFigHit, pos, Quaternion.identity);
		if (_dummyObj != null)
			_dummyObj.transform.forward = -dir;
		_dummyObj = null;
        
        base.TakeDamage(amount, type, pos, dir);
    }

    protected override void CreateBrainForActorTypeClass()
    {
        // No brain is created for this class.
        _brain = null;
    }

    protected override void OnSetUpCharacter()
    {
        base.OnSetUpCharacter();
    }
}
