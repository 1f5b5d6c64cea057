using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DeepThought;

public class AdFacade : Neuron
{
    public AdFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters) { }
    public static void StaticInitialise() { }
}
