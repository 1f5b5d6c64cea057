using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DeepThought;

public class ActorDummyTarget : MonoBehaviour { }
