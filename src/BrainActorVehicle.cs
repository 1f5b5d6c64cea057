using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BrainsAndBehaviours;
using DeepThought;

public class BrainActorVehicle : BrainsAndBehaviours.BrainActorBase { public BrainActorVehicle(Actor a) : base(a) { } }
