/*
 * Gives child-class actors a brain that keeps a typed reference to its owner and scores noticed
 * knowledge by how far it lies ahead of the owner. Update, FixedUpdate and death handling pass
 * straight through to the base brain.
 */
using UnityEngine;

///BrainActorChildChar, handles high-level character decisions
/**based on BrainActorBase functions */
public class BrainActorChildChar : BrainsAndBehaviours.BrainActorBase
{
    protected ActorChildChar _ownerActorChildChar;

    public BrainActorChildChar(Actor actorOwner)
        : base(actorOwner)
    {
        if (actorOwner == null) return;

        // If the class check fails, _ownerActorChildChar stays null, so _pOurActorChildChar
        // returns null for this brain.
        if (actorOwner._pClass != GlobalDefines.CLASS.CHILD)
        {
            Debug.LogError("BrainActorChildChar::Const - trying to create a child char brain with a non-child charclass actor!! Class:" + actorOwner._pClass);
            return;
        }

        /*we're assuming this to be our derived class*/
        _ownerActorChildChar = (ActorChildChar)actorOwner;
    }

    public ActorChildChar _pOurActorChildChar
    {
        get { return _ownerActorChildChar; }
    }

    public override void Update()
    {
        base.Update();
    }

    public override void FixedUpdate()
    {
        base.FixedUpdate();
    }

    override public void OnOwnerDeath()
    {
        base.OnOwnerDeath();
    }

    override public float ScoreKnowledgeBrainSpecific(ref Knowledge knowledge)
    {
        float score = 50.0f;

        if (_pOwnerActor != null)
        {
            // For unit vectors the dot product scales 50 into -50..50, so knowledge straight ahead
            // scores 50, to the side 0, and behind -50.
            score *= Vector3.Dot(_pOwnerActor.transform.forward, knowledge._direction);
        }

        return score + base.ScoreKnowledgeBrainSpecific(ref knowledge);
    }
} // class BrainActorChildChar
