/*
 * Brain of vehicle actors (made by ActorVehicle; the Rancor's brain is built on this one). Vehicles
 * use the base brain's defaults, except the Rancor, which roams free after its target and bites.
 */
using BrainsAndBehaviours;

public class BrainActorVehicle : BrainActorBase
{
	public BrainActorVehicle(Actor actorOwner)
		: base(actorOwner)
	{
	}

	protected override BEHAVIOUR GetDefaultBehaviour(BTYPE type)
	{
		if (_ownerActor != null && _ownerActor._pCharacterType == GlobalDefines.CHARACTER.RANCOR)
		{
			if (type == BTYPE.MOVE)
			{
				return BEHAVIOUR.MOVE_RANCOR_FREE;
			}
			if (type == BTYPE.ATTACK)
			{
				return BEHAVIOUR.ATTACK_MELEE_RANCOR;
			}
		}

		return base.GetDefaultBehaviour(type);
	}
}
