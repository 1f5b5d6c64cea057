using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DeepThought
{
	public class Relay : Neuron
	{
	    public Relay(Neuron parent, CreationParameters parameters) : base(parent, parameters) { }
	    public Neuron Reference { get { return null; } }
	    public void SetTarget(Neuron target) { }
	    public void Send(Neuron message) { }
	}
}
