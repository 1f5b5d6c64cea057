/*
 * Outside the BONUS_5 mission, the Rancor keeps no knowledge system and picks its best target
 * itself. Each FixedUpdate, before the base update, it tests one player squad member for a clear
 * line and takes that member as the target if no target is held or the member is nearer.
 * _playerIndexToRaycast cycles through the squad by index, so only one raycast is cast per physics
 * step.
 */
using UnityEngine;

/// Basic Rancor Brain
public class BrainActorRancor : BrainActorVehicle
{
    private int _playerIndexToRaycast;
    private Actor _dummyActor;
    private Vector3 _dummyVec;
    private RaycastHit _raycastInfo;

    public BrainActorRancor(Actor actorOwner) : base(actorOwner)
    {

    }

    public override void Update()
    {
        base.Update();
    }

    public override void FixedUpdate()
    {
        if (GlobalInGameData._pCurrentMission != GlobalDefines.MISSION.BONUS_5)
        {
            UpdateRancorThreat();
        }

        base.FixedUpdate();
    }

    override public void OnOwnerDeath()
    {
        base.OnOwnerDeath();
    }
    
    override protected void CreateAndInitialiseKnowledge()
    {
        if (GlobalInGameData._pCurrentMission == GlobalDefines.MISSION.BONUS_5)
        {
            base.CreateAndInitialiseKnowledge();
            return;
        }

        // With the knowledge system null, target choice outside BONUS_5 comes from
        // UpdateRancorThreat.
        _knowledgeSystem = null;
    }

    private void UpdateRancorThreat()
    {
        // An empty squad clears the target by setting the id to -1.
        if (SquadPlayer._pInstance._pNumMembers == 0)
        {
            _pIdActorBestTarget = -1;
            return;
        }

        // The index wraps when it passes the last member, for example 0, 1, 2, 0 with three
        // members, and also when the squad shrinks.
        if (_playerIndexToRaycast >= SquadPlayer._pInstance._pNumMembers)
        {
            _playerIndexToRaycast = 0;
        }

        SquadPlayer._pInstance.GetMemberActorByIndex(_playerIndexToRaycast, ref _dummyActor);
        if (_dummyActor != null)
        {
            int layers = 512;

            _dummyVec = _dummyActor._pTargetPos - _pOwnerActor._pTargetPos;
            float dist = _dummyVec.magnitude;
            _dummyVec.Normalize();
            Physics.Raycast(_pOwnerActor._pTargetPos, _dummyVec, out _raycastInfo, dist, layers);

            // No collider in the mask between the two target positions counts as a clear line of
            // sight.
            if (_raycastInfo.collider == null)
            {
                if (_pHasTarget)
                {
                    // The Rancor switches only to a nearer member, for example one at 8 when the
                    // current target is at 12.
                    if (dist < _pTargetInfo._distToTarget)
                    {
                        _pIdActorBestTarget = _dummyActor._pIdActor;
                    }
                }
                else
                {
                    _pIdActorBestTarget = _dummyActor._pIdActor;
                }
            }
        }

        _playerIndexToRaycast++;
    }
}
