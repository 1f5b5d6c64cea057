using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DeepThought;

public class TermsAndConditionsFacade : Neuron
{
    public TermsAndConditionsFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters) { }
    public void showPage(string page) { }
}
