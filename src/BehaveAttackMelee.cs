using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BrainsAndBehaviours;
using DeepThought;

public class BehaveAttackMelee : BehaveBase
{
    protected float _timeOfLastRequest;
    protected float _rangeMelee;
    protected bool _pHasMeleeAttacks { get { return false; } }
}
