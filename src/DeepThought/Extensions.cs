using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DeepThought
{
	public static class Extensions
	{
	    public static Neuron CreateMessage(this string name) { return null; }
	    public static Neuron CreateMessage(this string name, string direction) { return null; }
	    public static Neuron CreateNode(string name, string type, Neuron parent, string value) { return null; }
	    public static Neuron VerifyProperty(this Neuron neuron, string name, bool defaultValue) { return null; }
	    public static Neuron VerifyProperty(this Neuron neuron, string name, float defaultValue) { return null; }
	    public static Neuron VerifyProperty(this Neuron neuron, string name, string defaultValue) { return null; }
	}
}
