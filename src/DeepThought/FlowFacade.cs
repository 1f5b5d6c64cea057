using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DeepThought;

public class FlowFacade : Neuron
{
    public FlowFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters) { }
    public string CurrentLocation { get { return null; } }
    public string PreviousLocation { get { return null; } }
    public void FollowLink(string linkName) { }
    public void GoBack(string param) { }
    public void AddLocationChangeTarget(Neuron target) { }
}
