/*
 * Brain of troop actors (made by ActorTroop; Grievous has his own, built on this one). Troops use
 * the base brain's defaults: ranged units keep within range of their target and shoot, melee units
 * close in and strike.
 */
public class BrainActorTroop : BrainsAndBehaviours.BrainActorBase
{
	public BrainActorTroop(Actor actorOwner)
		: base(actorOwner)
	{
	}

	public ActorTroop _pOurActorTroop { get { return _ownerActor as ActorTroop; } }
}
