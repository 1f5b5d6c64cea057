using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DeepThought
{
	public static class NeuronFactoryStore
	{
	    public static void add<T>(string typeName) where T : Neuron { }
	    public static void getNames(List<string> names) { }
	}
}
