using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DeepThought
{
	public class TransformNeuron : Neuron { public TransformNeuron(Neuron parent, CreationParameters parameters) : base(parent, parameters) { } }
}
