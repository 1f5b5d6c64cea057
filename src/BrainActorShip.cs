using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BrainsAndBehaviours;
using DeepThought;

public class BrainActorShip : BrainsAndBehaviours.BrainActorBase { public BrainActorShip(Actor a) : base(a) { } }
