/// <summary>
/// The player's squad: members on the player's side, targets on the AI side. A manual target,
/// picked by tapping a unit, is taken by every member until it dies or the squad is sent
/// elsewhere. Losing the last member to death is a wipe: it is counted for the mission and the
/// camera fades out to return the squad to a checkpoint.
/// </summary>
using UnityEngine;

public class SquadPlayer : SquadBase
{
	#region Fields
	private static SquadPlayer _instance = null;

	private int _idManualTarget = GlobalDefines.GameDefines._cInvalidId;
	private Actor _dummyActor = null;
	#endregion

	#region Properties
	public static SquadPlayer _pInstance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new SquadPlayer();
			}
			return _instance;
		}
	}

	public GlobalDefines.GROUP _pMemberGroup { get { return GetFirstSquadMemberGroup(); } }

	/// <summary>
	/// The widest camera tier any member needs.
	/// </summary>
	public int _pCamerTier
	{
		get
		{
			int tier = 1;
			foreach (SquadMember member in _members.Values)
			{
				tier = Mathf.Max(tier, member._memberActor._pCameraTier);
			}
			return tier;
		}
	}

	public float _pAverageSpeed
	{
		get
		{
			if (_pNumMembers == 0)
			{
				return 0;
			}

			float sum = 0;
			foreach (SquadMember member in _members.Values)
			{
				sum += member._memberActor._pSpeedMax;
			}
			return sum / _pNumMembers;
		}
	}

	public bool _pHasManualTarget { get { return IsValidManualTarget(_idManualTarget); } }
	#endregion

	private SquadPlayer()
	{
		_pMaxTargetersPerTarget = GlobalDefines.GameDefines._cSquadMaxTargetersPlayer;
	}

	#region Squad rules
	public override bool CanMemberBeAddedToThisSquad(GlobalDefines.ALLEGIANCE allegiance)
	{
		return ActorAllegiance.IsUsingPlayerSquad(allegiance);
	}

	public override bool CanTargetBeAddedToThisSquad(GlobalDefines.ALLEGIANCE allegiance)
	{
		return ActorAllegiance.IsUsingAiSquad(allegiance);
	}

	protected override int GetForcedTarget()
	{
		if (!_pHasManualTarget)
		{
			_idManualTarget = GlobalDefines.GameDefines._cInvalidId;
		}
		return _idManualTarget;
	}

	protected override void OnNumMembersChanged(int change)
	{
		base.OnNumMembersChanged(change);
		if (!_pHasMembers)
		{
			_idManualTarget = GlobalDefines.GameDefines._cInvalidId;
		}
	}

	protected override void OnAllMembersDead()
	{
		Debug.Log("SquadPlayer::OnAllMembersDead - squad wiped");
		GlobalInGameData._pNumWipesThisMission++;

		if (GlobalInGameData._pActiveCamera != null)
		{
			GlobalInGameData._pActiveCamera.ReturnToCheckPointFadeOut();
		}
	}
	#endregion

	#region Orders
	/// <summary>
	/// Every member takes this unit as its target; any living unit outside the squad may be picked.
	/// </summary>
	internal void SetManualTarget(int idActor)
	{
		_idManualTarget = IsValidManualTarget(idActor) ? idActor : GlobalDefines.GameDefines._cInvalidId;
	}

	/// <summary>
	/// Sends the squad to a point, dropping any manual target.
	/// </summary>
	internal void MoveTo(Vector3 pos)
	{
		_idManualTarget = GlobalDefines.GameDefines._cInvalidId;
		_pPosition = pos;
	}

	/// <summary>
	/// Puts the squad's point, and every member, at once at pos.
	/// </summary>
	public void ForceSquadPosition(Vector3 pos)
	{
		SetPosition(pos);
		IssueFormationOrders(true);
	}

	/// <summary>
	/// The squad halts while the build screen is open; on closing, its point is taken again from
	/// where its members, old and newly built, now stand.
	/// </summary>
	public void OnBuildScreenStatusChange(bool value)
	{
		if (value)
		{
			foreach (SquadMember member in _members.Values)
			{
				member._memberActor.StopAllMovement();
			}
		}
		else if (_pHasMembers)
		{
			SetPosition(_pPositionAverage);
		}
	}

	public void DamageAllMembers(float amount, GlobalDefines.DAMAGE_TYPE type)
	{
		Actor[] actors = new Actor[_memberNumbers.Count];
		for (int i = 0; i < actors.Length; i++)
		{
			actors[i] = _members[_memberNumbers[i]]._memberActor;
		}

		// a member may die and leave the squad part way through
		foreach (Actor actor in actors)
		{
			if (actor._pIsAlive)
			{
				actor.TakeDamage(amount, type, actor.transform.position, Vector3.zero);
			}
		}
	}

	public void RestoreAllMemberHealth()
	{
		foreach (SquadMember member in _members.Values)
		{
			member._memberActor._pHealth = member._memberActor._pHealthMax;
		}
	}
	#endregion

	#region Queries
	public GlobalDefines.CHARACTER[] GetCharacterList()
	{
		GlobalDefines.CHARACTER[] characters = new GlobalDefines.CHARACTER[_memberNumbers.Count];
		for (int i = 0; i < characters.Length; i++)
		{
			characters[i] = _members[_memberNumbers[i]]._memberActor._pCharacterType;
		}
		return characters;
	}

	public int GetNumMembersOfCharacterType(GlobalDefines.CHARACTER type)
	{
		int count = 0;
		foreach (SquadMember member in _members.Values)
		{
			if (member._memberActor._pCharacterType == type)
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Actor id of the first member of this character type, or -1.
	/// </summary>
	public int GetMemberOfCharacterType(GlobalDefines.CHARACTER type)
	{
		foreach (int id in _memberNumbers)
		{
			if (_members[id]._memberActor._pCharacterType == type)
			{
				return id;
			}
		}
		return GlobalDefines.GameDefines._cInvalidId;
	}

	/// <summary>
	/// The member at this index in joining order, or null past the last.
	/// </summary>
	public void GetMemberActorByIndex(int index, ref Actor actor)
	{
		actor = (index >= 0 && index < _memberNumbers.Count) ? _members[_memberNumbers[index]]._memberActor : null;
	}

	public GlobalDefines.GROUP GetFirstSquadMemberGroup()
	{
		if (_memberNumbers.Count == 0)
		{
			return GlobalDefines.GROUP.INVALID_GROUP;
		}
		return _members[_memberNumbers[0]]._memberActor._pGroup;
	}

	private bool IsValidManualTarget(int idActor)
	{
		_dummyActor = null;
		if (!Actor.FindActor(idActor, ref _dummyActor))
		{
			return false;
		}

		return _dummyActor._pIsAlive && !ActorAllegiance.IsUsingPlayerSquad(_dummyActor._pAllegiance);
	}
	#endregion

	public void OnDrawGizmos()
	{
		Gizmos.color = Color.green;
		Gizmos.DrawSphere(_pPosition, 0.5f);

		foreach (SquadMember member in _members.Values)
		{
			Gizmos.DrawLine(_pPosition, member._memberActor.transform.position);
		}
	}
}
