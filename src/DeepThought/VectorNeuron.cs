using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DeepThought
{
	public class VectorNeuron : Neuron { public VectorNeuron(Neuron parent, CreationParameters parameters) : base(parent, parameters) { } }
}
