/// <summary>
/// Defines a single lazily created squad whose members must have allegiances that use the AI squad
/// and whose targets must use the player squad. IsValidTarget looks the id up into a reused actor
/// field and accepts it only if the actor exists, is alive and is player-side. Any change in member
/// count triggers UpdateMemberNumbers.
/// </summary>
public class SquadAi : SquadBase
{
	private static SquadAi _instance = null;

	public static SquadAi _pInstance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new SquadAi();
			}
			return _instance;
		}
	}

	Actor _dummyActor;

	private SquadAi()
	{
	}

	public override bool CanMemberBeAddedToThisSquad(GlobalDefines.ALLEGIANCE allegiance)
	{
		return ActorAllegiance.IsUsingAiSquad(allegiance);
	}

	public override bool CanTargetBeAddedToThisSquad(GlobalDefines.ALLEGIANCE allegiance)
	{
		return ActorAllegiance.IsUsingPlayerSquad(allegiance);
	}

	protected override bool IsValidTarget(int targetIdActor)
	{
		_dummyActor = null;
		Actor.FindActor(targetIdActor, ref _dummyActor);

		if (_dummyActor == null)
		{
			return false;
		}

		if (!_dummyActor._pIsAlive)
		{
			return false;
		}

		if (ActorAllegiance.IsUsingPlayerSquad(_dummyActor._pAllegiance))
		{
			return true;
		}

		return false;
	}

	protected override void OnNumMembersChanged(int change)
	{
		UpdateMemberNumbers();
	}
}
