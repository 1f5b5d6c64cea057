/*
 * A target with no character (CLASS.DUMMY_TARGET), placed in a level to give the AI something to
 * aim at, such as a piece of collateral it should shoot at (ActorCollateral hides its dummy when
 * it is destroyed). It counts as on the player's side without joining the player's squad, has no
 * lifebar, brain or navigation, never turns or moves, and takes hits without harm: the shots land
 * on whatever it marks.
 */
using UnityEngine;

public class ActorDummyTarget : Actor
{
	public override GlobalDefines.ALLEGIANCE _pAllegiance
	{
		get { return ActorAllegiance._pPlayerAllegiance; }
		set { }
	}

	protected override void Awake()
	{
		_class = GlobalDefines.CLASS.DUMMY_TARGET;
		_createLifeBar = false;

		base.Awake();
	}

	protected override void CreateBrainForActorTypeClass()
	{
		_brain = null;
	}

	protected override void SetUpNavMeshAgent()
	{
		_navMeshAgentSetUp = true;
		_navMeshAgent = null;
	}

	protected override void UpdateLookAtPos()
	{
	}

	protected override void UpdateMovePermisstions()
	{
	}

	public override void TakeDamage(float amount, GlobalDefines.DAMAGE_TYPE type, Vector3 pos, Vector3 dir)
	{
	}
}
