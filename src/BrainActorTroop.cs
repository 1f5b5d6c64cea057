using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BrainsAndBehaviours;
using DeepThought;

public class BrainActorTroop : BrainsAndBehaviours.BrainActorBase
{
    public BrainActorTroop(Actor a) : base(a) { }
    public ActorTroop _pOurActorTroop { get { return null; } }
}
