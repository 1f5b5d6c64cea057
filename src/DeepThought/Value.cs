using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DeepThought
{
	public class Value
	{
	    public Value(Neuron owner, string text) { }
	    public bool Bool { get { return false; } }
	    public float Float { get { return 0; } }
	    public string String { get { return null; } }
	    public string getType() { return null; }
	    public float getNumber() { return 0; }
	    public string getText() { return null; }
	    public bool getBoolean() { return false; }
	    public void setNumber(float value) { }
	    public void setNumber(float value, bool b) { }
	    public void setText(string value) { }
	    public void setText(string value, bool b) { }
	    public void setBoolean(bool value) { }
	    public void setBoolean(bool value, bool b) { }
	    public void setNeuron(Neuron value) { }
	    public void copyWithType(Value other) { }
	    public void copy(Value other) { }
	    public static void getTypes(List<string> names) { }
	}
}
