/*
 * Brain of ship actors (made by ActorShip; the corporate alliance droid's brain is built on this
 * one). Armed ships sweep past their target, or fly the up-scroller's pass, and shoot along their
 * heading; the corporate droid keeps the base brain's moves with its own attack. Ships face the way
 * they fly before they face their target.
 */
using BrainsAndBehaviours;

public class BrainActorShip : BrainActorBase
{
	public BrainActorShip(Actor actorOwner)
		: base(actorOwner)
	{
	}

	protected override BEHAVIOUR GetDefaultBehaviour(BTYPE type)
	{
		BEHAVIOUR behaviour = base.GetDefaultBehaviour(type);
		if (behaviour == BEHAVIOUR.NONE || _ownerActor._pCharacter == null || !_ownerActor._pCharacter._pHasAttacksRanged)
		{
			return behaviour;
		}

		if (_ownerActor._pCharacterType == GlobalDefines.CHARACTER.CORP_ALLIANCE_DROID)
		{
			return type == BTYPE.ATTACK ? BEHAVIOUR.ATTACK_RANGED_CORPORATE_DROID : behaviour;
		}

		if (type == BTYPE.MOVE)
		{
			return GlobalInGameData._pUpScrollingShooter ? BEHAVIOUR.MOVE_STARSHIP_SCROLLER : BEHAVIOUR.MOVE_STARSHIP_SWEEP;
		}
		if (type == BTYPE.ATTACK)
		{
			return BEHAVIOUR.ATTACK_RANGED_STARSHIP_SWEEP;
		}
		return behaviour;
	}

	protected override void UpdateDefaultLookDirection()
	{
		if (!_shouldUpdate)
		{
			return;
		}

		if (_pOwnerActor._pIsMoving)
		{
			SetLookDirFlat(_ownerActor._pVelocity);
		}
		else if (_pHasTargetValid)
		{
			SetLookDirFlat(_pTargetInfo._dirToTarget);
		}
		else
		{
			base.UpdateDefaultLookDirection();
		}
	}
}
