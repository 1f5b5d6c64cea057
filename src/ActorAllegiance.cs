/// <summary>
/// Holds the player's side and derives the AI side as its opposite: a JEDI player gives SITH, and
/// any other player side gives JEDI. Setting the player side to a different value first clears the
/// allegiance-dependent game data, then stores the new value; setting the same value does nothing
/// extra. IsEnemy is true only for a JEDI/SITH pair in either order. Equal sides and all other
/// values are not enemies, so IsFriend, its negation, counts them as friends. The squad checks
/// compare an actor's side with these two properties.
/// </summary>
public static class ActorAllegiance
{
    private static GlobalDefines.ALLEGIANCE _playerAllegiance = GlobalDefines.ALLEGIANCE.JEDI;
    public static GlobalDefines.ALLEGIANCE _pPlayerAllegiance
	{
        get
		{
            return (_playerAllegiance);
	    }
        set
		{
            if (_playerAllegiance != value)
			{
			    //the allegiance is changing so we must clear some data that is allegiance dependent
			    GlobalInGameData.ResetAllegianceDependantData();
			}
			_playerAllegiance = value;
		}
	}

	public static GlobalDefines.ALLEGIANCE _pAiAllegiance
	{
		get { return (_pPlayerAllegiance == GlobalDefines.ALLEGIANCE.JEDI) ? GlobalDefines.ALLEGIANCE.SITH : GlobalDefines.ALLEGIANCE.JEDI; }
	}

    public static bool IsEnemy(GlobalDefines.ALLEGIANCE ours, GlobalDefines.ALLEGIANCE thiers)
	{
		if (ours == thiers)
		{
		    return (false);
		}

		switch(ours)
		{
		    case GlobalDefines.ALLEGIANCE.JEDI:  if (thiers == GlobalDefines.ALLEGIANCE.SITH) return (true); break;
		    case GlobalDefines.ALLEGIANCE.SITH:  if (thiers == GlobalDefines.ALLEGIANCE.JEDI) return (true); break;
		    default:  return (false);
		}

		return (false);
    }

    public static bool IsFriend(GlobalDefines.ALLEGIANCE ours, GlobalDefines.ALLEGIANCE thiers)
	{
		return !IsEnemy(ours, thiers);
    }

    public static bool IsUsingPlayerSquad(GlobalDefines.ALLEGIANCE actorAllegiance)
	{
        return actorAllegiance == _pPlayerAllegiance;
    }

    public static bool IsUsingAiSquad(GlobalDefines.ALLEGIANCE actorAllegiance)
	{
        return actorAllegiance == _pAiAllegiance;
    }
}
