using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DeepThought;

public class LUFConfig : Neuron { public LUFConfig(Neuron parent, CreationParameters parameters) : base(parent, parameters) { } }
