/*
 * A follower for when a player-squad member comes in range. It signals onPlayerEnterRange and sets
 * a target point distanceFromTarget short of the squad member nearest to this actor, on the line
 * from this actor towards them. The target is recomputed on every throttled update while a squad
 * is known.
 */
using UnityEngine;

public class NPCBehaviourFollower : NPCBehaviourBase
{
    public SignalSender onPlayerEnterRange;
    
    //Last position on player to move to
    private Vector3 _targetPos;

    //Player Follow distance
    public float distanceFromTarget = 5;

    //Squad to get position of
    private SquadBase _followingSquad;

    void Start()
    {
        if (!_actorRef)
        {
            return;
        }
    }

    /// <summary>
    /// Chsnge Follow positon
    /// </summary>
    public override void OnEnterPlayerRange(Actor actor)
    {
        base.OnEnterPlayerRange(actor);

        if (_inRangePlayer != null)
        {
            // The squad is kept after the player leaves range, because OnExitPlayerRange does not
            // clear it, so the target keeps updating.
            _followingSquad = _inRangePlayer._pSquad;

            if (onPlayerEnterRange != null)
                onPlayerEnterRange.SendSignals(this);

            UpdateMovePosition();

        }
    }

    //What position do we want to move to
    private void UpdateMovePosition()
    {
        if (_followingSquad == null)
        {
            return;
        }

        //Get Nearest Friendly to us
        Vector3 actorPos = _actorRef._pCharacter.transform.position;
        int nearestActorId =  _followingSquad.GetNearestSquadMember(ref actorPos, _actorRef._pIdActor);

        Actor nearFriendly = null;
        Actor.FindActor(nearestActorId, ref nearFriendly); 
        
        Vector3 offset = nearFriendly._pCharacter.transform.position - _actorRef._pCharacter.transform.position;
        offset.Normalize();

        // Example: with this actor at (0,0,0), the nearest friendly at (10,0,0) and distance 5,
        // the offset is (1,0,0) and the target is (5,0,0).
        _targetPos = nearFriendly._pCharacter.transform.position - (offset * distanceFromTarget);
    }

    protected override void OnUpdate()
    {
        if (!CanUpdate())
        {
            return;
        }
       
        base.OnUpdate();

        // Runs only on throttled ticks; the check above fails until updateRate has passed, the
        // same test the base repeats before it updates _lastUpdate.
        UpdateMovePosition();
    }

    public override void OnExitPlayerRange(Actor actor)
    {
        base.OnExitPlayerRange(actor);
    }
}
