using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DeepThought;

public class Statistic
{
    public Statistic(Neuron definition, string playerName, string category) { }
    public Neuron valueNueron;
}
