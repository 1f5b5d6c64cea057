using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DeepThought;

public class GUIObject : Neuron, IGUIObject
{
    public GUIObject(Neuron parent, CreationParameters parameters) : base(parent, parameters) { }
    public static float _ppos;
    public static void StaticInitialise() { }
    public static void NormalizeRect(Rect rect, ref Rect result, ScreenSpace screenSpace) { }
    public GUIEd_Object monoObject { get { return null; } }
    public GUIScreenDock Screen { get { return null; } }
    public IGUIObject uiGroup { get { return null; } }
    public IGUIAnchor anchor { get { return null; } }
    public GUIRect bounds { get { return null; } }
    public Rect screenBounds { get { return default(Rect); } }
    public float depth { get { return 0; } }
    public float inverseDepth { get { return 0; } }
    public Rect GetNormalizedScreenRect(ScreenSpace screenSpace) { return default(Rect); }
    public bool active { get; set; }
    public bool interactive { get; set; }
    public bool visible { get; set; }
    public bool initialised { get { return false; } }
    public GameObject gameObject { get { return null; } }
    public string guiText { get; set; }
    public float alphaInShader { get; set; }
    public Rect GetWorldSpaceRect() { return default(Rect); }
    public GUITextStyle GetTextStyleRef() { return null; }
    public bool HasVertexColours() { return false; }
    public Color FindVertexColourForPosition(Vector2 position, float glyphWidth) { return default(Color); }
    public GUIObjectImageData imageData { get { return null; } }
    public void CheckForImageData() { }
    public void SetImageAsset(Texture texture) { }
    public void Refresh() { }
}
