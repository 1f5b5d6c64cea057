using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DeepThought;

public class GUIScrollArea : Neuron { public GUIScrollArea(Neuron parent, CreationParameters parameters) : base(parent, parameters) { } }
