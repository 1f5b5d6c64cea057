using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DeepThought;

public class GUIFont : Neuron
{
    public GUIFont(Neuron parent, CreationParameters parameters) : base(parent, parameters) { }
    public static void StaticInitialise(int index, FontPack[] fonts) { }
    public void Initialise() { }
    public string _pFontName { get { return null; } }
    public bool _pFontDistance { get { return false; } }
    public float _pFontLineHeight { get { return 0; } }
    public Texture GetPageFromId(byte page) { return null; }
    public void CreateSpriteList(string text, float scale, ref BetterList<GUIFontSpriteData> sprites) { }
    public void SeparateSpriteListIntoLines(ref BetterList<GUIFontSpriteData> sprites, float width, float scale, float lineHeight, bool wordWrap) { }
    public void FormatSpriteBlock(BetterList<GUIFontSpriteData> sprites, Rect area, GUIObjectTextData.Alignment align, GUIObjectTextData.Anchor anchor, float scale, float lineHeight) { }
}
