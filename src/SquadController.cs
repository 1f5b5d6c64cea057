using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BrainsAndBehaviours;
using DeepThought;

public class SquadController : MonoBehaviour { public void OnValidMove(object sender) { } }
