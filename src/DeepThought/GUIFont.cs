using System.Globalization;
using System.Xml;
using UnityEngine;
using DeepThought;

/// <summary>
/// A font of the GUI: a neuron under GUILayoutFacade/fonts whose value names a FontPack. It reads the AngelCode XML
/// description of the pack's font set (the one the localisation names for the current language, else the first),
/// loads its page textures, and lays text out into glyph sprites for GUIObjectTextData.
/// </summary>
public class GUIFont : Neuron
{
	#region Members
	private static FontPack[] _sFontPacks;
	private static int _sFontSetIndex = -1;

	private GUIFontCashedData _data = new GUIFontCashedData();
	private FontSet _fontSet;
	#endregion

	public GUIFont(Neuron parent, CreationParameters parameters) : base(parent, parameters)
	{
		Initialise();
	}

	#region Properties
	/// The name of the FontPack this font reads, which is the name GUIEd_Object.fontPack asks for.
	public string _pFontName
	{
		get
		{
			string packName = Text;
			return string.IsNullOrEmpty(packName) ? getName() : packName;
		}
	}

	public bool _pFontDistance { get { return _data._fontDistance != null && (bool)_data._fontDistance; } }

	public float _pFontLineHeight { get { return _data._fontLineHeight != null ? (float)_data._fontLineHeight : 0f; } }
	#endregion

	#region Implementation
	/// Hands in the font packs the fonts read. index picks that font set of every pack; -1 picks by language.
	public static void StaticInitialise(int index, FontPack[] fonts)
	{
		_sFontSetIndex = index;
		_sFontPacks = fonts;
	}

	public void Initialise()
	{
		_data.ClearCashedData();
		_fontSet = FindFontSet();
		if (_fontSet == null || _fontSet.font == null)
		{
			Debug.LogWarning("GUIFont::Initialise - no font description for font " + _pFontName);
			return;
		}
		Parse(_fontSet.font.text);
	}

	public Texture GetPageFromId(byte page)
	{
		Texture texture;
		return _data._pageDictionary.TryGetValue(page, out texture) ? texture : null;
	}

	/// One sprite per glyph of text the font has, placed along a single line at the given scale.
	public void CreateSpriteList(string text, float scale, ref BetterList<GUIFontSpriteData> sprites)
	{
		if (text == null)
		{
			return;
		}

		float scaleW = _data._fontScaleW != null ? (float)_data._fontScaleW : 1f;
		float scaleH = _data._fontScaleH != null ? (float)_data._fontScaleH : 1f;
		int lineBreaks = 0;
		foreach (char c in text)
		{
			if (c == '\n')
			{
				++lineBreaks;
				continue;
			}

			GUIFontChar glyph;
			if (!_data._charDictionary.TryGetValue(unchecked((short)c), out glyph))
			{
				continue;
			}

			GUIFontSpriteData sprite = new GUIFontSpriteData();
			sprite._character = c;
			sprite._lineBreaks = lineBreaks;
			sprite._pageNumber = glyph._page;
			sprite._channelNumber = glyph._channel;
			sprite._uvCoOrds = new Rect(glyph._x / scaleW, 1f - glyph._y / scaleH, glyph._width / scaleW, glyph._height / scaleH);
			sprite._quadCoOrds = new Rect(glyph._xOffset * scale, -glyph._yOffset * scale, glyph._width * scale, glyph._height * scale);
			sprite._advance = glyph._xAdvance * scale;
			sprites.Add(sprite);
			lineBreaks = 0;
		}
	}

	/// Gives each sprite its line and its pen position along that line; with wrap, a word that would run past
	/// width starts the next line.
	public void SeparateSpriteListIntoLines(ref BetterList<GUIFontSpriteData> sprites, float width, float scale, float lineHeight, bool wordWrap)
	{
		int line = 0;
		int lineStart = 0;
		int wordStart = 0;
		float penX = 0f;
		for (int i = 0; i < sprites.Count; ++i)
		{
			GUIFontSpriteData sprite = sprites[i];
			if (sprite._lineBreaks > 0)
			{
				line += sprite._lineBreaks;
				lineStart = wordStart = i;
				penX = 0f;
			}
			else if (sprite._character == ' ')
			{
				wordStart = i + 1;
			}
			else if (wordWrap && wordStart > lineStart && penX + sprite._advance > width)
			{
				++line;
				lineStart = wordStart;
				penX = 0f;
				for (int j = wordStart; j < i; ++j)
				{
					PlaceOnLine(sprites[j], line, ref penX);
				}
			}
			PlaceOnLine(sprite, line, ref penX);
		}
	}

	/// Moves the lines into the area (world space, y up, area.y its top edge) by alignment and anchor.
	public void FormatSpriteBlock(BetterList<GUIFontSpriteData> sprites, Rect area, GUIObjectTextData.Alignment align, GUIObjectTextData.Anchor anchor, float scale, float lineHeight)
	{
		if (sprites.Count == 0)
		{
			return;
		}

		float lineStep = _pFontLineHeight * scale * lineHeight;
		float[] lineWidths = new float[sprites[sprites.Count - 1]._line + 1];
		foreach (GUIFontSpriteData sprite in sprites)
		{
			if (sprite._character != ' ')
			{
				lineWidths[sprite._line] = Mathf.Max(lineWidths[sprite._line], sprite._worldCoOrds.x + sprite._advance);
			}
		}

		float blockHeight = lineWidths.Length * lineStep;
		float top = area.y;
		if (anchor == GUIObjectTextData.Anchor.CENTRE)
		{
			top -= (area.height - blockHeight) * 0.5f;
		}
		else if (anchor == GUIObjectTextData.Anchor.BOTTOM)
		{
			top -= area.height - blockHeight;
		}

		foreach (GUIFontSpriteData sprite in sprites)
		{
			float left = area.x;
			if (align == GUIObjectTextData.Alignment.CENTRE)
			{
				left += (area.width - lineWidths[sprite._line]) * 0.5f;
			}
			else if (align == GUIObjectTextData.Alignment.RIGHT)
			{
				left += area.width - lineWidths[sprite._line];
			}
			sprite._worldCoOrds = new Vector2(left + sprite._worldCoOrds.x, top - sprite._line * lineStep);
		}
	}

	private static void PlaceOnLine(GUIFontSpriteData sprite, int line, ref float penX)
	{
		sprite._line = line;
		sprite._worldCoOrds = new Vector2(penX, 0f);
		penX += sprite._advance;
	}

	private FontSet FindFontSet()
	{
		if (_sFontPacks == null)
		{
			return null;
		}

		foreach (FontPack pack in _sFontPacks)
		{
			if (pack == null || pack.name != _pFontName || pack.fontsets == null || pack.fontsets.Length == 0)
			{
				continue;
			}
			if (_sFontSetIndex >= 0 && _sFontSetIndex < pack.fontsets.Length)
			{
				return pack.fontsets[_sFontSetIndex];
			}
			string languageSet = LanguageFontSetName();
			foreach (FontSet set in pack.fontsets)
			{
				if (set != null && set.name == languageSet)
				{
					return set;
				}
			}
			return pack.fontsets[0];
		}
		return null;
	}

	/// The font set the localisation names for its current language: its fontsets nodes hold
	/// &lt;node name="Chinese" values="ZHSI"/&gt;.
	private static string LanguageFontSetName()
	{
		LocalisationFacade localisation = Facades<LocalisationFacade>.Instance;
		if (localisation == null || string.IsNullOrEmpty(localisation.Language))
		{
			return null;
		}

		foreach (Neuron group in localisation)
		{
			if (group.getName() != "fontsets")
			{
				continue;
			}
			foreach (Neuron set in group)
			{
				if (set.getText("values") == localisation.Language)
				{
					return set.getName();
				}
			}
		}
		return null;
	}

	private void Parse(string description)
	{
		XmlDocument document = new XmlDocument();
		try
		{
			document.LoadXml(description);
		}
		catch (XmlException e)
		{
			Debug.LogError("GUIFont::Parse - font " + _pFontName + " has a bad description: " + e.Message);
			return;
		}

		XmlElement info = document.SelectSingleNode("font/info") as XmlElement;
		if (info != null)
		{
			_data._fontName = info.GetAttribute("face");
			_data._fontCharset = info.GetAttribute("charset");
			_data._fontSize = Number(info, "size");
			_data._fontBold = Number(info, "bold") != 0f;
			_data._fontItalic = Number(info, "italic") != 0f;
			_data._fontUnicode = Number(info, "unicode") != 0f;
			_data._fontStretchH = Number(info, "stretchH");
			_data._fontSmooth = Number(info, "smooth") != 0f;
			_data._fontOutline = Number(info, "outline");
		}

		XmlElement common = document.SelectSingleNode("font/common") as XmlElement;
		if (common != null)
		{
			_data._fontLineHeight = Number(common, "lineHeight");
			_data._fontBase = Number(common, "base");
			_data._fontScaleW = Number(common, "scaleW");
			_data._fontScaleH = Number(common, "scaleH");
			_data._fontPages = Number(common, "pages");
			_data._fontPacked = Number(common, "packed") != 0f;
			_data._fontAlphaChnl = Number(common, "alphaChnl");
			_data._fontRedChnl = Number(common, "redChnl");
			_data._fontGreenChnl = Number(common, "greenChnl");
			_data._fontBlueChnl = Number(common, "blueChnl");
			_data._fontDistance = Number(common, "distance") != 0f;
		}

		foreach (XmlElement page in document.SelectNodes("font/pages/page"))
		{
			Texture texture = LoadPage(page.GetAttribute("file"));
			if (texture != null)
			{
				_data._pageDictionary[(byte)Number(page, "id")] = texture;
			}
		}

		XmlNodeList chars = document.SelectNodes("font/chars/char");
		_data._fontCharCount = chars.Count;
		foreach (XmlElement c in chars)
		{
			GUIFontChar glyph = new GUIFontChar();
			glyph._id = unchecked((short)(int)Number(c, "id"));
			glyph._x = Number(c, "x");
			glyph._y = Number(c, "y");
			glyph._width = Number(c, "width");
			glyph._height = Number(c, "height");
			glyph._xOffset = Number(c, "xoffset");
			glyph._yOffset = Number(c, "yoffset");
			glyph._xAdvance = Number(c, "xadvance");
			glyph._page = (byte)Number(c, "page");
			glyph._channel = c.HasAttribute("chnl") ? (int)Number(c, "chnl") : 15;
			_data._charDictionary[glyph._id] = glyph;
		}
	}

	/// A page named by its file: a texture of the font set, else one loaded from Resources at that path.
	private Texture LoadPage(string file)
	{
		string path = file;
		int dot = path.LastIndexOf('.');
		if (dot >= 0)
		{
			path = path.Substring(0, dot);
		}
		string textureName = path.Substring(path.LastIndexOf('/') + 1);

		Texture2D texture = _fontSet.FindTexture(textureName);
		if (texture == null)
		{
			texture = Resources.Load(path) as Texture2D;
			if (texture == null)
			{
				Debug.LogWarning("GUIFont::LoadPage - font " + _pFontName + " has no page texture " + file);
				return null;
			}
			texture.name = textureName;
			_fontSet.AddTexture(texture);
		}
		return texture;
	}

	private static float Number(XmlElement element, string attribute)
	{
		float value;
		float.TryParse(element.GetAttribute(attribute), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
		return value;
	}
	#endregion
}
