using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DeepThought
{
	public class XMLLoader : Neuron
	{
	    public XMLLoader(Neuron parent, CreationParameters parameters) : base(parent, parameters) { }
	    protected virtual void HandleLoadComplete(Neuron parent, Neuron child) { }
	}
}
