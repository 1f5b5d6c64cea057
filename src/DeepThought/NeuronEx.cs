using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DeepThought
{
	public class NeuronEx : Neuron { public NeuronEx(Neuron parent, CreationParameters parameters) : base(parent, parameters) { } }
}
