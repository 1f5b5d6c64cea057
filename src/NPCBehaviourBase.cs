/*
 * Base behaviour that scans the global actor list at most once every updateRate seconds for a
 * player-squad member within range on the horizontal plane, and remembers the first one it finds.
 * While a player is remembered, it only checks whether that actor has moved out of range.
 * Subclasses override OnEnterPlayerRange and OnExitPlayerRange and call the base versions, which
 * set and clear _inRangePlayer. Update calls OnUpdate every frame, and subclasses may override it.
 */
using System.Collections.Generic;
using UnityEngine;

public class NPCBehaviourBase : MonoBehaviour
{
    protected Actor _actorRef;

    //Rate of checking for Actors in range updates per second
    public float updateRate = 1;

    /// <summary>
    /// The player actor currently in range, or null; while it is set, no other actors are searched.
    /// </summary>
    protected Actor _inRangePlayer;

    /// <summary>
    /// Time.time of the last check; it starts at 0, so the first check runs once updateRate seconds
    /// of game time have passed.
    /// </summary>
    private float _lastUpdate;

    //How close to be considered in range of player
    public float activeRangeSqr = 25;

    void Awake()
    {
        _actorRef = GetComponent<Actor>();
    }

    void Update()
    {
        OnUpdate();
    }

    /// <summary>
    /// Update
    /// </summary>
    protected virtual void OnUpdate()
    {
        if (!CanUpdate())
        {
            return;
        }

        _lastUpdate = Time.time;

        if (_inRangePlayer == null)
        {
            CheckForActorsInRange();
        }
        else
        {
            CheckActorHasLeftRange(_inRangePlayer);
        }

    }

    /// <summary>
    /// updateRate is used as the number of seconds between checks: 1 gives one check per second,
    /// and 0.5 gives two.
    /// </summary>
    protected bool CanUpdate()
    {
        if (Time.time - _lastUpdate < updateRate)
        {
            return false;
        }

        return true;
    }

    //Checks for any actors in range
    private void CheckForActorsInRange()
    {
        List<Actor> actors = Actor._pListActors;
        int numActors = actors.Count;

        for (int i = 0; i < numActors; ++i)
        {
            //Ignore Myself
            if (actors[i] == _actorRef)
                continue;

            //Check if actor is a member of my squad
            if (ActorAllegiance.IsUsingPlayerSquad(actors[i]._pAllegiance))
            {
                //Check if they are close enough to count
                Transform targetTransform = actors[i]._pCharacter.transform;
                Transform thisTransform = transform;

                float deltaX = targetTransform.position.x - thisTransform.position.x;
                float deltaZ = targetTransform.position.z - thisTransform.position.z;

                // Height is ignored; distance is measured on X and Z and compared squared, so
                // activeRangeSqr 25 means a radius of 5 units.
                float distSqr = (deltaX * deltaX) + (deltaZ * deltaZ);

                if (distSqr < activeRangeSqr)
                {
                    // Only the first qualifying actor in list order is taken.
                    OnEnterPlayerRange(actors[i]);
                    return;
                }
            }
        }
    }

    private void CheckActorHasLeftRange(Actor actor)
    {
        Transform targetTransform = actor._pCharacter.transform;
        Transform thisTransform = transform;

        float deltaX = targetTransform.position.x - thisTransform.position.x;
        float deltaZ = targetTransform.position.z - thisTransform.position.z;

        float distSqr = (deltaX * deltaX) + (deltaZ * deltaZ);

        // Leaving requires strictly greater and entering strictly less, so an actor exactly on the
        // range edge neither enters nor leaves.
        if (distSqr > activeRangeSqr)
        {
            OnExitPlayerRange(actor);
            return;
        }
    }

    public virtual void OnEnterPlayerRange(Actor actor)
    {
        _inRangePlayer = actor;
    }

    public virtual void OnExitPlayerRange(Actor actor)
    {
	    _inRangePlayer = null;
    }
}
