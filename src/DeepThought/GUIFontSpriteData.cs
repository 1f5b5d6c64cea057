using UnityEngine;

/// <summary>
/// One glyph of a laid-out text: its page and channel, its texture rectangle (uv, top edge first), its quad
/// relative to the pen (y up, top edge first), the pen's world position and, once drawn, its screen and
/// world rectangles.
/// </summary>
public class GUIFontSpriteData
{
	#region Members
	public byte _pageNumber;
	public int _channelNumber;
	public Rect _glyphRectScreen;
	public Rect _glyphRectWorld;
	public Rect _quadCoOrds;
	public Rect _uvCoOrds;
	public Vector2 _worldCoOrds;

	// layout state, kept between CreateSpriteList, SeparateSpriteListIntoLines and FormatSpriteBlock
	internal char _character;
	internal float _advance;
	internal int _lineBreaks;
	internal int _line;
	#endregion
}
