using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BrainsAndBehaviours;
using DeepThought;

public class BehaveReturnHome : BehaveBase { public bool _pDestroyOnArrival { get; set; } }
