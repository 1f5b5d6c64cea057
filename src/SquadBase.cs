using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BrainsAndBehaviours;
using DeepThought;

public class SquadBase
{
    internal Dictionary<int, SquadMember> _members;
    public int _pNumMembers { get { return 0; } }
    public bool _pHasMembers { get { return false; } }
    public Vector3 _pPosition { get; set; }
    public Vector3 _pPositionAverage { get { return default(Vector3); } }
    public Vector3 _pSquadForward { get { return default(Vector3); } }
    public int _pMaxTargetersPerTarget { get; set; }
    public bool _pAnyMembersVisiblePart { get { return false; } }
    public bool _pAllMembersVisibleFull { get { return false; } }
    public void AddMember(Actor actor) { }
    public void RemoveMember(int idActor) { }
    public void OnSquadMemberDeath(int idActor) { }
    public void ClearAllMembers(bool b) { }
    public int GetNearestSquadMember(ref Vector3 pos, int excludeIdActor) { return 0; }
    public void Update() { }
    public void FixedUpdate() { }
    protected void UpdateMemberNumbers() { }
    public virtual bool CanMemberBeAddedToThisSquad(GlobalDefines.ALLEGIANCE allegiance) { return false; }
    public virtual bool CanTargetBeAddedToThisSquad(GlobalDefines.ALLEGIANCE allegiance) { return false; }
    protected virtual bool IsValidTarget(int targetIdActor) { return false; }
    protected virtual void OnNumMembersChanged(int change) { }
}
