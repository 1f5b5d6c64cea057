using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DeepThought
{
	public class Synapse : Neuron
	{
	    public Synapse(Neuron parent, CreationParameters parameters) : base(parent, parameters) { }
	    public void Send() { }
	}
}
