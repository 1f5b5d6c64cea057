/*
 * Walks the owner back to its brain's home position (RETURN_HOME) and finishes there, or, with
 * _pDestroyOnArrival, despawns the owner there: the spawner is told and the actor goes back to its
 * pool.
 */
using UnityEngine;

public class BehaveReturnHome : BehaveMoveToPosition
{
	public bool _pDestroyOnArrival { get; set; }

	protected override Vector3 _pDestination { get { return _pOwnerBrain._pHomePosition; } }

	public BehaveReturnHome()
	{
		_behave = BrainsAndBehaviours.BEHAVIOUR.RETURN_HOME;
	}

	protected override void OnArrival()
	{
		if (!_pDestroyOnArrival)
		{
			Finish();
			return;
		}

		Actor owner = _pOwnerBrain._pOwnerActor;
		owner.NotifySpawnControllerOfDeathOrDespawn();
		ActorPool._pInstance.FreeActorOfType(owner._pClass, owner._pIdActor);
	}

	protected override void OnShutdown()
	{
		base.OnShutdown();
		_pDestroyOnArrival = false;
	}
}
