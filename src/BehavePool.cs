using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BrainsAndBehaviours;
using DeepThought;

public class BehavePool
{
    public static BehavePool _pInstance { get { return null; } }
    public void GetBehaviour(BrainsAndBehaviours.BEHAVIOUR behaviour, ref BehaveBase result) { }
}
