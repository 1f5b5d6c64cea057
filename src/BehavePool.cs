/*
 * Hands out behaviour instances by BEHAVIOUR value, reusing ones that brains have popped before
 * making new ones. BEHAVIOUR values that name no behaviour (NONE, USE_DEFAULT, NO_CHANGE) give null.
 * A lazily created singleton, like the other pools.
 */
using System.Collections.Generic;
using BrainsAndBehaviours;

/// <summary>
/// Keeps one free list per BEHAVIOUR value. GetBehaviour takes the most recently freed instance of
/// that kind, or else builds a new one through CreateBehaviour and stamps it with _poolKey.
/// FreeBehaviour files an instance back under that key. Brains call GetBehaviour when pushing by
/// value, and FreeBehaviour after Detach has cleared the owner. Instance fields are not reset here;
/// Attach and each behaviour's OnShutdown do that.
/// </summary>
public class BehavePool
{
	#region VARIABLES
	private static BehavePool _instance = null;

	/// <summary>
	/// A list is created the first time an instance of that kind is freed.
	/// </summary>
	private Dictionary<BEHAVIOUR, List<BehaveBase>> _free = new Dictionary<BEHAVIOUR, List<BehaveBase>>();
	#endregion

	#region PROPERTIES
	public static BehavePool _pInstance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new BehavePool();
			}
			return _instance;
		}
	}
	#endregion

	#region PUBLIC METHODS
	private BehavePool()
	{
	}

	/// <summary>
	/// Sets result to an unused behaviour of this kind, or null when the value names none.
	/// </summary>
	public void GetBehaviour(BEHAVIOUR behaviour, ref BehaveBase result)
	{
		// Cleared first so the caller never keeps a stale reference when nothing is found.
		result = null;

		List<BehaveBase> free = null;
		if (_free.TryGetValue(behaviour, out free) && free.Count > 0)
		{
			// Taking the last element makes the removal cheap, with no shifting.
			result = free[free.Count - 1];
			free.RemoveAt(free.Count - 1);
			return;
		}

		// Reused instances keep the _poolKey they got when they were created, so only new ones are
		// stamped.
		result = CreateBehaviour(behaviour);
		if (result != null)
		{
			result._poolKey = behaviour;
		}
	}

	/// <summary>
	/// Takes back a behaviour its brain has popped.
	/// </summary>
	public void FreeBehaviour(BehaveBase behaviour)
	{
		// An instance still attached to a brain is refused; RemoveAt in the brain detaches it
		// before freeing it.
		if (behaviour == null || behaviour._pOwnerBrain != null)
		{
			return;
		}

		List<BehaveBase> free = null;
		if (!_free.TryGetValue(behaviour._poolKey, out free))
		{
			free = new List<BehaveBase>();
			_free.Add(behaviour._poolKey, free);
		}
		// Stops a second free of the same instance, which would let one instance be handed to two
		// brains.
		if (!free.Contains(behaviour))
		{
			free.Add(behaviour);
		}
	}
	#endregion

	#region PRIVATE METHODS
	/// <summary>
	/// Each case maps one BEHAVIOUR value to a concrete class; any other value, NONE included,
	/// falls through to null.
	/// </summary>
	private BehaveBase CreateBehaviour(BEHAVIOUR behaviour)
	{
		switch (behaviour)
		{
			case BEHAVIOUR.ATTACK_RANGED:						return new BehaveAttackRanged();
			case BEHAVIOUR.MOVE_WITHIN_RANGE:					return new BehaveMoveWithinRange();
			case BEHAVIOUR.MOVE_TO_TARGET:						return new BehaveMoveToTarget();
			case BEHAVIOUR.ATTACK_MELEE:						return new BehaveAttackMelee();
			case BEHAVIOUR.NEUTRAL_FOLLOW_SQUAD_IN_RANGE:		return new BehaveNeutralFollowSquadWithinRange();
			case BEHAVIOUR.MOVE_TO_POSIITON:					return new BehaveMoveToPosition();
			case BEHAVIOUR.VCS_AT_NODE_DEFAULT:					return new VCSBehaveAtNodeDefault();
			case BEHAVIOUR.VCS_TRAVERS_LINK_DEFAULT:			return new VCSBehaveTraverseLinkDefault();
			case BEHAVIOUR.ATTACK_MELEE_RANCOR:					return new BehaveAttackMeleeRancor();
			case BEHAVIOUR.VCS_TRAVERS_LINK_RANCOR_IN_PIT:		return new VCSBehaveTraverseLinkRancorInPit();
			case BEHAVIOUR.VCS_TRAVERS_LINK_WAIT_ON_THREAT:		return new VCSBehaveTraverseLinkWaitOnThreat();
			case BEHAVIOUR.RETURN_HOME:							return new BehaveReturnHome();
			case BEHAVIOUR.SEEK_PLAYER:							return new BehaveSeekPlayer();
			case BEHAVIOUR.MOVE_WITHIN_RANGE_OF_SQUAD:			return new BehaveMoveWithinRangeOfSquad();
			case BEHAVIOUR.MOVE_STARSHIP_SWEEP:					return new BehaveMoveStarShipSweep();
			case BEHAVIOUR.ATTACK_RANGED_STARSHIP_SWEEP:		return new BehaveAttackRangedShipSweep();
			case BEHAVIOUR.MOVE_STARSHIP_SCROLLER:				return new BehaveMoveStarShipScroller();
			case BEHAVIOUR.MOVE_JEK14_STARSHIP_FLEE:			return new BehaveMoveJek14StarShipFlee();
			case BEHAVIOUR.MOVE_JEK14_STARSHIP_CONFRONTATION:	return new BehaveMoveJek14StarShipConfrontation();
			case BEHAVIOUR.ATTACK_RANGED_JEK14_BOSS:			return new BehaveAttackRangedJek14Boss();
			case BEHAVIOUR.ATTACK_SHIP_SPACE:					return new BehaveAttackRangedShipSpace();
			case BEHAVIOUR.ATTACK_RANGED_CORPORATE_DROID:		return new BehaveAttackRangedCorporateDroid();
			case BEHAVIOUR.MOVE_RANCOR_FREE:					return new BehaveMoveRancorFree();
		}

		return null;
	}
	#endregion
}
