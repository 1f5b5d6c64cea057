/// <summary>
/// A side's squad: its members by actor id, the actors of the other side it may target, and the
/// squad's position. Actors join and leave through their allegiance setter (AddMember and
/// RemoveMember) and leave on death (OnSquadMemberDeath). Setting _pPosition orders every member
/// to its slot around the new point. Update hands each member a target through its brain's
/// _pIdActorBestTarget: the brain's own pick when it is valid and not already aimed at by
/// _pMaxTargetersPerTarget other members, otherwise its current target while valid, otherwise
/// the nearest valid target that still has room. Subclasses say which allegiances may be members
/// and targets.
/// </summary>
using System.Collections.Generic;
using UnityEngine;

public class SquadBase
{
	#region Fields
	internal Dictionary<int, SquadMember> _members = new Dictionary<int, SquadMember>();
	private Dictionary<int, SquadTarget> _targets = new Dictionary<int, SquadTarget>();

	/// <summary>
	/// Member ids in joining order; the index used by GetMemberActorByIndex and the formation.
	/// </summary>
	protected List<int> _memberNumbers = new List<int>();

	private Vector3 _position = Vector3.zero;
	private Vector3 _forward = Vector3.forward;
	private bool _positionNeedsSeeding = true;
	private int _maxTargetersPerTarget = int.MaxValue;
	private Actor _dummyActor = null;
	#endregion

	#region Properties
	public int _pNumMembers { get { return _members.Count; } }
	public bool _pHasMembers { get { return _members.Count > 0; } }

	/// <summary>
	/// The point the squad gathers on. Setting it sends every member to its slot around the point.
	/// </summary>
	public Vector3 _pPosition
	{
		get { return _position; }
		set
		{
			SetPosition(value);
			IssueFormationOrders(false);
		}
	}

	/// <summary>
	/// The mean of the members' positions, or the squad's point when it has none.
	/// </summary>
	public Vector3 _pPositionAverage
	{
		get
		{
			if (_members.Count == 0)
			{
				return _position;
			}

			Vector3 sum = Vector3.zero;
			foreach (SquadMember member in _members.Values)
			{
				sum += member._memberActor.transform.position;
			}
			return sum * (1.0f / _members.Count);
		}
	}

	/// <summary>
	/// Flat direction of the squad's last move.
	/// </summary>
	public Vector3 _pSquadForward { get { return _forward; } }

	public int _pMaxTargetersPerTarget { set { _maxTargetersPerTarget = value; } }

	public bool _pAnyMembersVisiblePart
	{
		get
		{
			foreach (SquadMember member in _members.Values)
			{
				if (member._memberActor._pIsInCameraViewPart)
				{
					return true;
				}
			}
			return false;
		}
	}

	public bool _pAllMembersVisibleFull
	{
		get
		{
			foreach (SquadMember member in _members.Values)
			{
				if (!member._memberActor._pIsInCameraViewFull)
				{
					return false;
				}
			}
			return true;
		}
	}
	#endregion

	#region Membership
	public void AddMember(Actor actor)
	{
		if (actor == null)
		{
			return;
		}
		if (!CanMemberBeAddedToThisSquad(actor._pAllegiance))
		{
			return;
		}
		if (_members.ContainsKey(actor._pIdActor))
		{
			return;
		}

		if (_members.Count == 0)
		{
			_positionNeedsSeeding = true;
		}

		SquadMember member = new SquadMember();
		member._idActorMember = actor._pIdActor;
		member._memberActor = actor;
		_members.Add(actor._pIdActor, member);

		OnNumMembersChanged(1);
	}

	public void RemoveMember(int idActor)
	{
		SquadMember member = null;
		if (!_members.TryGetValue(idActor, out member))
		{
			return;
		}

		SetMemberTarget(member, -1);
		_members.Remove(idActor);

		OnNumMembersChanged(-1);
	}

	public void OnSquadMemberDeath(int idActor)
	{
		if (!_members.ContainsKey(idActor))
		{
			return;
		}

		RemoveMember(idActor);
		if (_members.Count == 0)
		{
			OnAllMembersDead();
		}
	}

	/// <summary>
	/// Forgets every member and what they aimed at; with resetPosition also the squad's point
	/// and heading, ready for a new level.
	/// </summary>
	public void ClearAllMembers(bool resetPosition)
	{
		int count = _members.Count;
		_members.Clear();
		_targets.Clear();
		_positionNeedsSeeding = true;
		if (resetPosition)
		{
			_position = Vector3.zero;
			_forward = Vector3.forward;
		}

		OnNumMembersChanged(-count);
	}

	public int GetNearestSquadMember(ref Vector3 pos, int excludeIdActor)
	{
		int nearestId = GlobalDefines.GameDefines._cInvalidId;
		float nearestDistSqr = float.MaxValue;

		foreach (SquadMember member in _members.Values)
		{
			if (member._idActorMember == excludeIdActor)
			{
				continue;
			}

			float distSqr = (member._memberActor.transform.position - pos).sqrMagnitude;
			if (distSqr < nearestDistSqr)
			{
				nearestDistSqr = distSqr;
				nearestId = member._idActorMember;
			}
		}

		return nearestId;
	}

	/// <summary>
	/// Renumbers the members in joining order.
	/// </summary>
	protected void UpdateMemberNumbers()
	{
		_memberNumbers.RemoveAll(id => !_members.ContainsKey(id));
		foreach (int id in _members.Keys)
		{
			if (!_memberNumbers.Contains(id))
			{
				_memberNumbers.Add(id);
			}
		}
	}
	#endregion

	#region Update
	public void Update()
	{
		if (_positionNeedsSeeding && _members.Count > 0)
		{
			_position = _pPositionAverage;
			_positionNeedsSeeding = false;
		}

		foreach (SquadMember member in _members.Values)
		{
			if (member._memberActor == null)
			{
				continue;
			}
			ChooseMemberTarget(member);
		}
	}

	/// <summary>
	/// Lets go of members whose actors were destroyed. (Targets no longer valid are let go by
	/// Update, which chooses every member's target afresh each frame.)
	/// </summary>
	public void FixedUpdate()
	{
		List<int> gone = null;
		foreach (SquadMember member in _members.Values)
		{
			if (member._memberActor == null)
			{
				if (gone == null)
				{
					gone = new List<int>();
				}
				gone.Add(member._idActorMember);
			}
		}
		if (gone != null)
		{
			foreach (int id in gone)
			{
				RemoveMember(id);
			}
		}
	}
	#endregion

	#region Targeting
	private void ChooseMemberTarget(SquadMember member)
	{
		BrainsAndBehaviours.BrainActorBase brain = member._memberActor._pBrain;
		int chosen = GetForcedTarget();

		if (chosen == -1)
		{
			int wish = brain != null ? brain._pIdActorBestTarget : -1;
			if (wish != -1 && wish != member._idActorTarget && IsValidTarget(wish) && HasRoomForTargeter(wish, member))
			{
				chosen = wish;
			}
			else if (member._pHasTarget && IsValidTarget(member._idActorTarget))
			{
				chosen = member._idActorTarget;
			}
			else
			{
				chosen = FindNearestTargetWithRoom(member);
			}
		}

		SetMemberTarget(member, chosen);
		if (brain != null && brain._pIdActorBestTarget != chosen)
		{
			brain._pIdActorBestTarget = chosen;
		}
	}

	/// <summary>
	/// A target every member must take, or -1; the player squad's manual target.
	/// </summary>
	protected virtual int GetForcedTarget()
	{
		return -1;
	}

	private bool HasRoomForTargeter(int idTarget, SquadMember member)
	{
		SquadTarget target = null;
		if (!_targets.TryGetValue(idTarget, out target))
		{
			return true;
		}

		int others = target._numTargeters - (member._idActorTarget == idTarget ? 1 : 0);
		return others < _maxTargetersPerTarget;
	}

	private int FindNearestTargetWithRoom(SquadMember member)
	{
		int nearestId = -1;
		float nearestDistSqr = float.MaxValue;
		Vector3 pos = member._memberActor.transform.position;

		foreach (Actor actor in Actor._pListActors)
		{
			if (actor == null)
			{
				continue;
			}
			if (!CanTargetBeAddedToThisSquad(actor._pAllegiance))
			{
				continue;
			}
			if (!IsValidTarget(actor._pIdActor))
			{
				continue;
			}
			if (!HasRoomForTargeter(actor._pIdActor, member))
			{
				continue;
			}

			float distSqr = (actor.transform.position - pos).sqrMagnitude;
			if (distSqr < nearestDistSqr)
			{
				nearestDistSqr = distSqr;
				nearestId = actor._pIdActor;
			}
		}

		return nearestId;
	}

	private void SetMemberTarget(SquadMember member, int idTarget)
	{
		if (member._idActorTarget == idTarget)
		{
			return;
		}

		SquadTarget target = null;
		if (member._pHasTarget && _targets.TryGetValue(member._idActorTarget, out target))
		{
			target.DecrementNumTargeters();
			if (target._numTargeters == 0)
			{
				_targets.Remove(target._idActor);
			}
		}

		member._idActorTarget = idTarget;
		member._targetingStartTime = idTarget == -1 ? -1.0f : Time.time;
		if (idTarget == -1)
		{
			return;
		}

		if (!_targets.TryGetValue(idTarget, out target))
		{
			target = new SquadTarget();
			target._idActor = idTarget;
			Actor.FindActor(idTarget, ref target._targetActor);
			_targets.Add(idTarget, target);
		}
		target.IncrementNumTargeters();
	}
	#endregion

	#region Position
	protected void SetPosition(Vector3 pos)
	{
		Vector3 move = pos - _position;
		move.y = 0;
		if (move.sqrMagnitude > 0.0001f)
		{
			_forward = move.normalized;
		}

		_position = pos;
		_positionNeedsSeeding = false;
	}

	/// <summary>
	/// Sends every member to its slot around the squad's point; with teleport they are put there.
	/// Slots ring the point, each member at half its rank offset from it.
	/// </summary>
	protected void IssueFormationOrders(bool teleport)
	{
		int count = _memberNumbers.Count;
		for (int i = 0; i < count; i++)
		{
			Actor actor = _members[_memberNumbers[i]]._memberActor;
			Vector3 slot = _position;
			if (count > 1)
			{
				slot += Quaternion.Euler(new Vector3(0, 360.0f * i / count, 0)) * (-_forward * actor._pSquadRankOffset * 0.5f);
			}

			if (teleport)
			{
				actor.transform.position = slot;
				actor.StopAllMovement(true);
			}
			else
			{
				actor.IssueMoveOrder(ref slot);
			}
		}
	}
	#endregion

	#region Overridables
	public virtual bool CanMemberBeAddedToThisSquad(GlobalDefines.ALLEGIANCE allegiance)
	{
		return false;
	}

	public virtual bool CanTargetBeAddedToThisSquad(GlobalDefines.ALLEGIANCE allegiance)
	{
		return false;
	}

	/// <summary>
	/// A target is an actor that exists, lives and has an allegiance this squad may target.
	/// </summary>
	protected virtual bool IsValidTarget(int targetIdActor)
	{
		_dummyActor = null;
		if (!Actor.FindActor(targetIdActor, ref _dummyActor))
		{
			return false;
		}
		if (!_dummyActor._pIsAlive)
		{
			return false;
		}

		return CanTargetBeAddedToThisSquad(_dummyActor._pAllegiance);
	}

	protected virtual void OnNumMembersChanged(int change)
	{
		UpdateMemberNumbers();
	}

	protected virtual void OnAllMembersDead()
	{
	}
	#endregion
}
