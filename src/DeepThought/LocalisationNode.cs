using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DeepThought;

public class LocalisationNode : Neuron
{
    public LocalisationNode(Neuron parent, CreationParameters parameters) : base(parent, parameters) { }
    public string GetStringOrEmpty(string id) { return null; }
}
