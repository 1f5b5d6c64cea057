using UnityEngine;

/// <summary>
///  Internal class for storing data loaded from an XML font file
///  Saves re-reading the file to discover the same thing whenever a GetValueFromString is made. 
/// </summary>
internal class GUIFontCashedData
{
    // Store all parameters found in an AngelCode XML file
    // As I don't know which ones we will be using...
    internal string _fontName;
    internal string _fontCharset;
    internal object _fontSize;
    internal object _fontBold;
    internal object _fontItalic;
    internal object _fontUnicode;
    internal object _fontStretchH;
    internal object _fontSmooth;
    internal object _fontOutline;
    internal object _fontLineHeight;
    internal object _fontBase;
    internal object _fontScaleW;
    internal object _fontScaleH;
    internal object _fontPacked;
    internal object _fontPages;
    internal object _fontAlphaChnl;
    internal object _fontRedChnl;
    internal object _fontGreenChnl;
    internal object _fontBlueChnl;
    internal object _fontCharCount;
    internal object _fontDistance;

    internal System.Collections.Generic.Dictionary<short, GUIFontChar> _charDictionary;
	internal System.Collections.Generic.Dictionary<byte, Texture> _pageDictionary;

    /// <summary>
    /// Constructor
    /// </summary>
    internal GUIFontCashedData()
    {
        _charDictionary = new System.Collections.Generic.Dictionary<short, GUIFontChar>();
        _pageDictionary = new System.Collections.Generic.Dictionary<byte, Texture>();
        ClearCashedData();
    }

    /// <summary>
    /// Clear the cash
    /// Every member not NULL after this is invlaid data stored from previous garbage
    /// </summary>
    internal void ClearCashedData()
    {
        _fontName = null;
        _fontCharset = null;
        _fontSize = null;
        _fontBold = null;
        _fontItalic = null;
        _fontUnicode = null;
        _fontStretchH = null;
        _fontSmooth = null;
        _fontOutline = null;
        _fontLineHeight = null;
        _fontBase = null;
        _fontScaleW = null;
        _fontScaleH = null;
        _fontPacked = null;
        _fontPages = null;
        _fontAlphaChnl = null;
        _fontRedChnl = null;
        _fontGreenChnl = null;
        _fontBlueChnl = null;
        _fontCharCount = null;
        _fontDistance = null;
		
        _charDictionary.Clear();
		_pageDictionary.Clear();
    }
}
