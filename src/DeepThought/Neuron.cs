using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DeepThought
{
	public class Neuron : IEnumerable<Neuron>, IDisposable
	{
	    public const string TICK_STRING = "tick";
	    public const string INITIALISE_STRING = "initialise";
	    public const string DOWN_STRING = "down";
	    public const string ENABLED_STRING = "enabled";
	    public const string NEURON_STRING = "Neuron";
	    public const string ACTIVATE_STRING = "activate";
	    public const string DEACTIVATE_STRING = "deactivate";
	    public const string INTERACTIVE_STRING = "interactive";
	    public const string NONINTERACTIVE_STRING = "noninteractive";

	    public enum SerializationFormatting { Compact}

	    public static bool cheapMode;

	    public Neuron(Neuron parent, CreationParameters parameters) { }

	    // tree
	    public static Neuron generate(string xml) { return null; }
	    public static Neuron generate(string xml, object param) { return null; }
	    public Neuron add(string xml) { return null; }
	    public Neuron add(string xml, object param) { return null; }
	    public Neuron add(Neuron child) { return null; }
	    public Neuron addChild(string type, string name, string value) { return null; }
	    public Neuron addChild(string name, string value) { return null; }
	    public void merge(string xml) { }
	    public Neuron getChild(string name) { return null; }
	    public Neuron getChild(int index) { return null; }
	    public Neuron tryGetChild(string name) { return null; }
	    public bool containsChild(string name) { return false; }
	    public void getChildren(List<Neuron> result) { }
	    public void getChildren(string type, List<Neuron> result) { }
	    public int numChildren { get { return 0; } }
	    public Neuron getParent() { return null; }
	    public Neuron getRoot() { return null; }
	    public virtual Neuron getNeuron(String name) { return null; }
	    public Neuron getNeuron(String name, bool create) { return null; }
	    public Neuron tryGetNeuron(string path) { return null; }
	    public string getName() { return null; }
	    public string getFullName() { return null; }
	    public string getPath() { return null; }
	    public string getType() { return null; }
	    public bool Alive { get { return false; } }
	    public void kill() { }
	    public void Dispose() { }
	    public IEnumerator<Neuron> GetEnumerator() { return null; }
	    IEnumerator IEnumerable.GetEnumerator() { return null; }

	    // value access
	    public Value Value { get { return null; } }
	    public Value getValue() { return null; }
	    public Value getValue(bool create) { return null; }
	    public string Text { get; set; }
	    public float Number { get; set; }
	    public bool Boolean { get; set; }
	    public Neuron NeuronRef { get; set; }
	    public string getText(string childName) { return null; }
	    public float getNumber(string childName) { return 0; }
	    public bool getBoolean(string childName) { return false; }
	    public void setValue(string childName, object value) { }

	    // messaging
	    public void message(Neuron message) { }
	    public void message(string xml) { }
	    public virtual void onMessage(Neuron messageItem, Neuron resultItem) { }
	    public virtual void onChange(Int32 type, Neuron neuron) { }
	    public virtual bool onChange(string changePath) { return false; }

	    // serialisation
	    public string serialize() { return null; }
	    public string serialize(SerializationFormatting formatting) { return null; }
	}
}
