using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DeepThought
{
	public class Sequence : Neuron { public Sequence(Neuron parent, CreationParameters parameters) : base(parent, parameters) { } }
}
