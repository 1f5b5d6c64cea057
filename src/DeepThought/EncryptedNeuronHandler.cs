using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DeepThought;

public class EncryptedNeuronHandler
{
    public EncryptedNeuronHandler(string text) { }
    public float safeFloat { get; set; }
    public int safeInt { get; set; }
    public bool safeBool { get; set; }
    public string safeString { get; set; }
}
