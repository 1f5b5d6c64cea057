using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BrainsAndBehaviours;
using DeepThought;

public class BehaveMoveToPosition : BehaveBase
{
    public Vector3 _pMoveToPos { get; set; }
    public bool _pFiniahOnDamage { get; set; }
    public bool _pFiniahOnThreat { get; set; }
}
