using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DeepThought;

public class GUIObjectImageData
{
    public float alphaInShader { get; set; }
    public void Initialise(bool force) { }
}
