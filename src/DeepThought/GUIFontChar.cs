/// <summary>
/// One glyph of an AngelCode font description: where it sits on its page texture and how it is placed and
/// advanced along a line, in the font's own pixels.
/// </summary>
public class GUIFontChar
{
	#region Members
	internal short _id;
	internal float _x;
	internal float _y;
	internal float _width;
	internal float _height;
	internal float _xOffset;
	internal float _yOffset;
	internal float _xAdvance;
	internal byte _page;
	internal int _channel;
	#endregion
}
