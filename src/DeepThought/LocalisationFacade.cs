using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DeepThought;

public class LocalisationFacade : Neuron, ILocalisationProvider
{
    public LocalisationFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters) { }
    public static void StaticInitialise(MonoBehaviour owner) { }
    public string Language { get; set; }
    public string GetString(string path) { return null; }
    public string GetStringOrEmpty(string path) { return null; }
    public string GetStringDescription(string path) { return null; }
    public Neuron GetMetadata(string path, string data) { return null; }
    public LocalisationNode GetNode(string path) { return null; }
}
