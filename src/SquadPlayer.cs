using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BrainsAndBehaviours;
using DeepThought;

public class SquadPlayer : SquadBase
{
    public static SquadPlayer _pInstance { get { return null; } }
    public GlobalDefines.GROUP _pMemberGroup { get { return default(GlobalDefines.GROUP); } }
    public int _pCamerTier { get { return 0; } }
    public float _pAverageSpeed { get { return 0; } }
    public bool _pHasManualTarget { get { return false; } }
    public GlobalDefines.CHARACTER[] GetCharacterList() { return null; }
    public int GetNumMembersOfCharacterType(GlobalDefines.CHARACTER type) { return 0; }
    public int GetMemberOfCharacterType(GlobalDefines.CHARACTER type) { return 0; }
    public void GetMemberActorByIndex(int index, ref Actor actor) { }
    public GlobalDefines.GROUP GetFirstSquadMemberGroup() { return default(GlobalDefines.GROUP); }
    public void ForceSquadPosition(Vector3 pos) { }
    public void OnBuildScreenStatusChange(bool value) { }
    public void DamageAllMembers(float amount, GlobalDefines.DAMAGE_TYPE type) { }
    public void RestoreAllMemberHealth() { }
    public void OnDrawGizmos() { }
}
