using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DeepThought;

public class GUIFontSpriteData
{
    public byte _pageNumber;
    public int _channelNumber;
    public Rect _glyphRectScreen;
    public Rect _glyphRectWorld;
    public Rect _quadCoOrds;
    public Rect _uvCoOrds;
    public Vector2 _worldCoOrds;
}
