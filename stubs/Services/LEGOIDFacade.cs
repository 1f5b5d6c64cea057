using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DeepThought;

public class LEGOIDFacade : Neuron
{
    public LEGOIDFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters) { }
    public void LoadConfiguration(DeepThoughtBehaviour.ReturnFunction onSuccess, DeepThoughtBehaviour.ReturnFunction onFail) { }
    public void SetServiceConfiguration(string config) { }
    public void UpdateInternetRequest() { }
}
