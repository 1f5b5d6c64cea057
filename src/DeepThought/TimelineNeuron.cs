using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DeepThought
{
	public class TimelineNeuron : Neuron
	{
	    public TimelineNeuron(Neuron parent, CreationParameters parameters) : base(parent, parameters) { }
	    public void start() { }
	    public void reset() { }
	}
}
