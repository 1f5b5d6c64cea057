/*
 * Builds and keeps up to date the text mesh of one GUI object. It resolves the localised string,
 * asks the font for one sprite per glyph, lays the sprites out inside the parent's world rect and
 * writes one quad per glyph into a child "text" GameObject with a shader picked from the font type
 * and channel use. Objects whose name starts with "[BAKED]" instead render their glyphs through a
 * bake camera into a texture shown on a single quad. OnChange records dirty flags from a change
 * path, and Refresh then runs a rotation-only, fitting-only or full rebuild and clears the flags.
 * Initialise needs a parent and does the first full build; Deinitialise releases the mesh,
 * materials, child object and baked texture.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;
using Neuron = TorroNor.Neuron;


/// <summary>
/// Per-glyph results (screen and parent-relative rects) are written back into the sprite data
/// during each full build, and the character queries and gizmo drawing read them from there.
/// </summary>
public class GUIObjectTextData
{
    public enum Alignment
    {
        LEFT,
        CENTRE,
        RIGHT
    }
    public enum Anchor
    {
        TOP,
        CENTRE,
        BOTTOM
    }
    public enum Fitting
    {
        KEEP,
        FIT_SMALLER,
        FIT_LARGER,
        FIT_ALWAYS
    }
    /// <summary>
    /// Packed into _guiTextFlags through SetFlag; ShouldRefresh has the same bit as
    /// RefreshRequested. RefreshImpl only looks at RefreshRotation and RefreshFitting, so every
    /// other combination ends in a full rebuild.
    /// </summary>
    [Flags]
    private enum GUITextFlags
    {
        RefreshRequested = 1,
        IsRefreshing = 2,
        ForceFullRefresh = 4,
        RefreshSprites = 8,
        RefreshFormat = 16,
        RefreshSize = 32,
        RefreshFitting = 64,
        RefreshRotation = 128,

        ShouldRefresh = RefreshRequested,
    }

    private GUITextFlags _guiTextFlags;
    internal GUIFont _font = null;
    /// <summary>
    /// Child named "text" under the parent's GameObject, found or created by ValidateGameObject; it
    /// carries the MeshFilter and MeshRenderer that show the text.
    /// </summary>
    internal GameObject _textGameObject = null;
    private GUIObject _parentGuiObject = null;
    /// <summary>
    /// Holds the last shader chosen by CreateInGameTextBlock; in the baked path it ends up as the
    /// display shader, not the one used while baking.
    /// </summary>
    internal string _shaderName = null;
    /// <summary>
    /// One entry per glyph, filled by the font; null before the first build and after Deinitialise,
    /// which is why textLength then reports 0.
    /// </summary>
    private BetterList<GUIFontSpriteData> _spriteData = null;
    /// <summary>
    /// Screen-space rect with a top-left origin, derived from _worldTextBounds in RefreshFitting.
    /// </summary>
    internal Rect _textBounds = new Rect(0.0f, 0.0f, 0.0f, 0.0f);
    /// <summary>
    /// World-space min/max of all glyph corners, with y moved up to the top edge after the glyph
    /// loop.
    /// </summary>
    internal Rect _worldTextBounds = new Rect(0.0f, 0.0f, 0.0f, 0.0f);
    /// <summary>
    /// Texture read back from the bake camera; destroyed here before each new bake and on
    /// Deinitialise.
    /// </summary>
    private Texture2D _bakedText = null;
    private bool _active = true;
    /// <summary>
    /// Reset to false on every full build, so the next alpha write clones the newly assigned shared
    /// material again.
    /// </summary>
    private bool _materialIsUnique = false;
    /// <summary>
    /// Cached after the first successful lookup; once set, GetLocalisedText no longer re-reads the
    /// localisation root.
    /// </summary>
    internal LocalisationNode _locNode = null;

    //style
    private Material _textMaterial = null;

    /// <summary>
    /// Only stores the parent; no Unity objects exist until Initialise runs the first build.
    /// </summary>
    internal GUIObjectTextData(GUIObject parentObj = null)
    {
        _parentGuiObject = parentObj;

        _shaderName = null;
        _font = null;

        _active = true;

        _spriteData = null;
        _materialIsUnique = false;
    }

    /// <summary>
    /// The setter stores the value even without a text object, and both ValidateGameObject and the
    /// end of a full build overwrite it with the parent's active state.
    /// </summary>
    public bool active
    {
        get { return _active; }
        set {
            if (_textGameObject != null)
            {
                _textGameObject.renderer.enabled = value;
            }
            _active = value; }
    }

    public float alphaInShader
    {
        // Falls back to the renderer's shared material when none is cached; returns 0 and logs
        // when there is no material or it lacks a _Color property.
        get
        {
            if (_textMaterial == null && _textGameObject != null)
            {
                _textMaterial = _textGameObject.renderer.sharedMaterial;
            }
            if (_textMaterial == null)
            {
                Debug.LogError(_parentGuiObject.monoObject.textid + ": has no material");
                return 0.0f;
            }
            if (_textMaterial.HasProperty("_Color"))
            {
                return _textMaterial.color.a;
            }
            else
            {
                Debug.LogError(_parentGuiObject.monoObject.textid + ": material has no color");
                return 0.0f;
            }
        }
        set
        {
            // Cloning first means fading this element does not change other elements drawing with
            // the same shared material; without a material or _Color the write is dropped
            // silently.
            MakeMaterialUnique();
            if (_textMaterial != null)
            {
                if (_textMaterial.HasProperty("_Color"))
                {
                    Color col = _textMaterial.color;
                    col.a = value;
                    _textMaterial.color = col;
                }
            }
        }
    }
    /// <summary>
    /// Reading renderer.material gives this renderer its own material instance; storing it back as
    /// sharedMaterial keeps that instance as the one drawn. Does nothing if already unique, with no
    /// text object, or with no MeshRenderer.
    /// </summary>
    private void MakeMaterialUnique()//create a new instance which is unique to this element only
    {
        if (_materialIsUnique || _textGameObject == null)
        {
            return;
        }
        MeshRenderer renderer = _textGameObject.GetComponent<MeshRenderer>();
        if (renderer == null)
        {
            return;
        }

        _textMaterial = renderer.material;
        renderer.sharedMaterial = _textMaterial;

        _materialIsUnique = true;
    }

    /// <summary>
    /// Read live from the parent's mono object each time; nothing is cached here.
    /// </summary>
    public Alignment alignment
    {
        get { return _parentGuiObject.monoObject.textalign; }
    }

    public Anchor anchor
    {
        get { return _parentGuiObject.monoObject.textanchor; }
    }

    public Fitting fitting
    {
        get { return _parentGuiObject.monoObject.textfitting; }
    }



    ~GUIObjectTextData() //destructor
    {
    }

    /// <summary>
    /// Returns false without a parent; otherwise returns the result of a full build, which fails
    /// for a missing font pack or font, empty text, glyphs on more than one page or a missing page
    /// texture.
    /// </summary>
    internal bool Initialise()
    {
        if (_parentGuiObject == null)
        {
            return false;
        }

        if (CreateInGameTextBlock())
        {
            return true;
        }
        Debug.LogWarning("CreateInGameTextBlock failed");
        return false;
    }

    public void Deinitialise()
    {
        // The mesh and material instances are destroyed explicitly before the GameObject goes, so
        // they are released rather than left behind with it.
        active = false;

        if (_textGameObject != null)
        {
            MeshFilter mFilter = _textGameObject.GetComponent<MeshFilter>();
            explitlyDestroyOldMesh(mFilter);

            MeshRenderer mRenderer = _textGameObject.GetComponent<MeshRenderer>();
            explicitlyDestroyMaterials(mRenderer);
        }
        _font = null;

        //CLEANUP GAME OBJECT AND THINGS
        Neuron.hardDestroyGameObject(ref _textGameObject);
        // Dropping the list makes textLength return 0 and the character queries return zero values
        // until the next build.
        if (_spriteData != null)
        {
            _spriteData.Clear();
            _spriteData = new BetterList<GUIFontSpriteData>();
            _spriteData = null;
        }
        _textMaterial = null;
        if (_bakedText != null)
        {
            DestroyObject(_bakedText);
            _bakedText = null;
        }
    }

    /// <summary>
    /// Only updated by RefreshFitting, so it reflects the last build that got that far.
    /// </summary>
    public Rect TextBounds { get { return _textBounds; } }

    /// <summary>
    /// Checks substrings in order and the first match wins, so "textanchor" is already caught by
    /// "anchor" and "textscaleAsPercentage" by "textscale". Layout keys force a full rebuild,
    /// "textrotation" marks only rotation, "zdepth" moves the object at once, and any other path
    /// marks RefreshSprites.
    /// </summary>
    internal void OnChange(string changePath)
    {
        //change to the parent very likely has an effect
        SetFlag(GUITextFlags.RefreshRequested, true);
        //refresh all text shader data etc (essentially almost everything refreshed)?
        if (changePath.Contains("bounds") ||
            changePath.Contains("anchor") ||
            changePath.Contains("textsize") ||
            changePath.Contains("textid") ||
            changePath.Contains("fontPack") ||
            changePath.Contains("wordwrap")||
            changePath.Contains("textanchor")||
            changePath.Contains("textalign")||
            changePath.Contains("lineheight")||
            changePath.Contains("textscale")||
            changePath.Contains("textfitting")||
            changePath.Contains("textscaleAsPercentage"))
        {
            SetFlag(GUITextFlags.ForceFullRefresh, true);
        }
        else if (changePath.Contains("textrotation"))
        {
            SetFlag(GUITextFlags.RefreshRotation, true);
        }
        else if (changePath.Contains("zdepth"))
        {
            // Keeps x and y and replaces z with the parent's inverseDepth. No flag beyond
            // RefreshRequested is set, so a later Refresh still does a full rebuild.
            if (_parentGuiObject != null)
            {
                if (_textGameObject != null)
                {
                    Vector3 pos = _textGameObject.transform.position;
                    pos.Set(_textGameObject.transform.position.x, _textGameObject.transform.position.y, _parentGuiObject.inverseDepth);
                    _textGameObject.transform.position = pos;
                }
            }
        }
        else//anything else
        {
            // RefreshImpl never checks RefreshSprites itself; the flag leads to the full-rebuild
            // branch.
            SetFlag(GUITextFlags.RefreshSprites, true);
        }
    }

    /// \brief Number if characters in current text string.
    public int textLength { get { return _spriteData == null ? 0 : _spriteData.Count; } }

    /// \brief Return character position (account for sprite offset).
    /// \arg index - Index of character.
    public Vector2 GetCharacterPosition(int index)
    {
        // The index is clamped, so with 5 glyphs index 9 reads glyph 4 and -1 reads glyph 0. The
        // result is the glyph's rect relative to the parent's screen bounds, stored during the
        // last build.
        if (_spriteData == null || _spriteData.Count == 0)
        {
            return Vector2.zero;
        }
         index = Mathf.Clamp(index, 0, _spriteData.Count - 1);

         return new Vector2(_spriteData[index]._glyphRectWorld.x,_spriteData[index]._glyphRectWorld.y);
    }

    /// \brief Return character width (account for sprite offset).
    /// \arg index - Index of character.
    public int GetCharacterWidth(int index)
    {
        if (_spriteData == null || _spriteData.Count == 0)
        {
            return default(int);
        }
        // Same clamping as GetCharacterPosition; the width is truncated by the cast, so 12.7
        // becomes 12.
        index = Mathf.Clamp(index, 0, _spriteData.Count - 1);

        return (int)_spriteData[index]._glyphRectWorld.width;
    }

    public void Refresh(bool force = false)
    {
        // After RefreshImpl every refresh flag is cleared, whichever branch ran, so requests that
        // the chosen branch did not handle are discarded too.
        if (force)
        {
            SetFlag(GUITextFlags.ForceFullRefresh, true);
        }

        RefreshImpl();

        //set flags
        SetFlag(GUITextFlags.RefreshRequested, false);
        SetFlag(GUITextFlags.ForceFullRefresh, false);
        SetFlag(GUITextFlags.RefreshFormat, false);
        SetFlag(GUITextFlags.RefreshSprites, false);
        SetFlag(GUITextFlags.RefreshSize, false);
        SetFlag(GUITextFlags.RefreshFitting, false);
        SetFlag(GUITextFlags.RefreshRotation, false);
    }
    
    /// <summary>
    /// Rotation takes precedence over fitting, and fitting over a full rebuild. For example, if
    /// both RefreshRotation and ForceFullRefresh are set, only the rotation is applied.
    /// </summary>
    private void RefreshImpl()
    {
        SetFlag(GUITextFlags.IsRefreshing, true);
        if (CheckFlag(GUITextFlags.RefreshRotation))
        {
            RefreshRotation();
        }
        else if (CheckFlag(GUITextFlags.RefreshFitting))
        {
            RefreshFitting();
        }
        else//don't care what anymore, just do everything now
        {
            // The build's success value is not used here; a failed build leaves the previous mesh
            // or an empty one.
            CreateInGameTextBlock();
        }
        SetFlag(GUITextFlags.IsRefreshing, false);
    }

    /// <summary>
    /// Falls back to the raw textid when there is no localisation facade or no node at the queried
    /// root. A non-empty per-object override root replaces the screen's localisation root.
    /// </summary>
    public string GetLocalisedText()
    {
        if (_locNode == null)
        {
            if (Facades<LocalisationFacade>.Instance == null)
            {
                return _parentGuiObject.monoObject.textid;
            }
            string queryPath = _parentGuiObject.Screen.localisationRoot;
            if (_parentGuiObject.monoObject._pOverrideLocalisationRoot != null && _parentGuiObject.monoObject._pOverrideLocalisationRoot != string.Empty)
            {
                queryPath = _parentGuiObject.monoObject._pOverrideLocalisationRoot;
            }
            _locNode = Facades<LocalisationFacade>.Instance.GetNode(queryPath);
            
            if (_locNode == null)
            {
                return _parentGuiObject.monoObject.textid;
            }
        }

        string locretval = _locNode.GetStringOrEmpty(_parentGuiObject.monoObject.textid);

        // Only null falls back to the textid; an empty string from the node is returned as it is.
        if (locretval == null)
        {
            locretval = _parentGuiObject.monoObject.textid;
        }

        return locretval;
    }

    /// <summary>
    /// Runs in a fixed order: resolve the font, find or create the child object, fetch the text,
    /// build and lay out sprites, position the object, fill the mesh arrays, choose a shader,
    /// optionally bake, assign the material, then apply fitting and rotation. Fitting needs
    /// _worldTextBounds from the glyph loop, so the order matters.
    /// </summary>
    private bool CreateInGameTextBlock()
    {
        //create in game text block for editor and play in unity

        if (_parentGuiObject == null)
        {
            Debug.LogError("#0");
            return false;
        }
        if (_parentGuiObject.monoObject == null)
        {
            Debug.LogError(_parentGuiObject.Screen.getName() + " - " + _parentGuiObject.getName() + "#1");
            return false;
        }
        if (_parentGuiObject.monoObject.fontPack == null)
        {
            Debug.LogError(_parentGuiObject.Screen.getName() + " - " + _parentGuiObject.getName() + "#2");
            return false;
        }
        // The font is looked up again by the font pack's name on every build, so changing the pack
        // takes effect on the next rebuild.
        _font = Facades<GUILayoutFacade>.Instance.GetFont(_parentGuiObject.monoObject.fontPack.name);
        if (_font == null)
        {
            Debug.LogError(_parentGuiObject.Screen.getName() + " - " + _parentGuiObject.getName() + " - " + _parentGuiObject.monoObject.fontPack.name);

            return false;
        }

        MeshFilter filter; MeshRenderer renderer;

        ValidateGameObject("text", _parentGuiObject.gameObject, out filter, out renderer);

        Rect area = _parentGuiObject.GetWorldSpaceRect();

        if (_spriteData == null)
        {
            _spriteData = new BetterList<GUIFontSpriteData>();
        }

        //--------------------------------------
        //CONFIRM TEXT ID
        string textstring = GetLocalisedText();

        //--------------------------------------
        ////TEXT SCALE
        float fScale = _parentGuiObject.monoObject.textscale;

        ////scale as percentage of this object's height, defaults to false
        if (_parentGuiObject.monoObject.textscaleAsPercentage)
        {
            // With textscaleAsPercentage, textscale is a fraction of the parent's screen height;
            // for example 0.5 with a height of 80 gives a scale of 40.
            fScale *= _parentGuiObject.screenBounds.height;
        }
        //--------------------------------------
        ///CREATE SPRITE LIST

        _spriteData.Clear();
        // The list is emptied first so the font fills it from scratch rather than adding to the
        // previous text's glyphs.
        _font.CreateSpriteList(textstring, fScale, ref _spriteData);

        //--------------------------------------
        ///FORMAT SPRITE LIST
        //new in 3.1 - takes a sprite list and splits it into lines (rectangle area, width)
        _font.SeparateSpriteListIntoLines(ref _spriteData, area.width, fScale, _parentGuiObject.monoObject.lineheight, _parentGuiObject.monoObject.wordwrap);
        // Runs after line splitting, so the glyphs are placed inside the parent's area according
        // to alignment, anchor and line height.
        _font.FormatSpriteBlock(_spriteData, area, _parentGuiObject.monoObject.textalign, _parentGuiObject.monoObject.textanchor, fScale, _parentGuiObject.monoObject.lineheight);

        //alignment x [l,c,r], y [b,c,t] (origin is always top left as the drawing is done from top down an left to right)
        Vector3 localpos = Vector3.zero;
        // Moves the object's origin to the aligned point. For a 200×50 area, CENTRE gives x 100
        // and an anchor of CENTRE gives y -25; y is negative because world y points up while text
        // runs downward from the top.
        switch (_parentGuiObject.monoObject.textalign)
        {
            case Alignment.CENTRE :
                localpos.x = area.width * 0.5f;
                break;
            case Alignment.LEFT :
                localpos.x = 0.0f;
                break;
            case Alignment.RIGHT :
                localpos.x = area.width;
                break;
        }
        switch (_parentGuiObject.monoObject.textanchor)
        {
            case Anchor.BOTTOM :
                localpos.y = -area.height;
                break;
            case Anchor.TOP :
                localpos.y = 0.0f;
                break;
            case Anchor.CENTRE:
                localpos.y = -area.height * 0.5f;
                break;      
        }
        // The text object sits at the area's corner plus that offset, at the parent's inverseDepth
        // for z.
        _textGameObject.transform.position = new Vector3(area.x, area.y, _parentGuiObject.inverseDepth) + localpos;
        
        //construct mesh here, get texture from character
        GUITextStyle style = _parentGuiObject.GetTextStyleRef();

        // Seeded with the extremes so the first glyph's corners replace them.
        float minx = float.MaxValue, maxx = float.MinValue, miny = float.MaxValue, maxy = float.MinValue;

        // Half the screen size converts from world coordinates (centre origin, y up) to screen
        // coordinates (top-left origin, y down).
        float halfw = Facades<GUILayoutFacade>.Instance.ScreenWidth * 0.5f;
        float halfh = Facades<GUILayoutFacade>.Instance.ScreenHeight * 0.5f;

        // GUIObject._ppos is applied as a vertex offset only when the absolute scale is exactly 1;
        // any other scale uses 0.
        float pp = Mathf.Abs(fScale) == 1.0f ? GUIObject._ppos : 0.0f;

        Rect parentsBounds = _parentGuiObject.screenBounds;

        // Forgets any cloned material so the material assigned below becomes the one alphaInShader
        // works on.
        _textMaterial = null;
        _materialIsUnique = false;
        //create a single mesh from these characters
        //walk string and for each character a new character
        
        bool baked = _parentGuiObject.getName().StartsWith("[BAKED]");

        // Each glyph takes 4 vertices and 6 triangle indices; 10 glyphs give 40 vertices and 60
        // indices.
        int verts = _spriteData.Count * 4;
        Vector3[] vectors = new Vector3[verts];
        Vector2[] uvs = new Vector2[verts];
        Vector2[] tisU3s = new Vector2[verts];
        int vertI = 0;
        int indi = _spriteData.Count*6;
        int[] tris = new int[indi];

        int iii = 0;
        int trianglecount = 0;//book keeping

        Color[] vertColours = null;
        // Vertex colours are allocated only when the parent defines them; otherwise null is
        // written to mesh.colors.
        if (_parentGuiObject.HasVertexColours())
        {
            vertColours = new Color[verts];
        }

        // Empty text clears the mesh and reports failure, skipping fitting, rotation and the
        // material update.
        if (_spriteData.Count == 0)
        {
            Debug.Log("No sprites!");
            filter.mesh.Clear();
            return false;
        }

        // The first glyph's page is the reference; a glyph on another page stops the build before
        // the mesh is touched, so the previous mesh stays.
        byte currentPage = _spriteData[0]._pageNumber;//used to check if there are more than one

        //foreach character, add the quad data such as texture data to mesh
        foreach (GUIFontSpriteData spriteData in _spriteData)
        {
            if (currentPage != spriteData._pageNumber)
            {
                Debug.LogError("Font system no longer supports multi-texture fonts (>1 page of glyphs)");
                return false;
            }

            //resultant text
            Vector3 lastSpriteRelativePosition = new Vector3(spriteData._worldCoOrds.x, spriteData._worldCoOrds.y, _parentGuiObject.inverseDepth);
            // Vertices are made local to the text object by subtracting its position. The four are
            // written in the order top-left, top-right, bottom-left, bottom-right, with y falling
            // toward the bottom.
            Vector3 vertoffset = lastSpriteRelativePosition - _textGameObject.transform.position;
            //remove the sprites offset (offset is added to the position in a shader)
            vectors[vertI] = vertoffset + new Vector3(spriteData._quadCoOrds.x-pp,
                                                    spriteData._quadCoOrds.y+pp, pp); vertI++;
            vectors[vertI] = vertoffset + new Vector3(spriteData._quadCoOrds.x + spriteData._quadCoOrds.width-pp,
                                                    spriteData._quadCoOrds.y + pp, pp); vertI++;
            vectors[vertI] = vertoffset + new Vector3(spriteData._quadCoOrds.x-pp,
                                                    spriteData._quadCoOrds.y - spriteData._quadCoOrds.height + pp, pp); vertI++;
            vectors[vertI] = vertoffset + new Vector3(spriteData._quadCoOrds.x + spriteData._quadCoOrds.width-pp,
                                                    spriteData._quadCoOrds.y - spriteData._quadCoOrds.height +pp, pp); vertI++;

            //triangles
            tris[iii++] = trianglecount;
            // The two triangles are (0,1,2) and (1,3,2) over that corner order; the second glyph
            // uses 4,5,6 and 5,7,6.
            tris[iii++] = trianglecount + 1;
            tris[iii++] = trianglecount + 2;

            tris[iii++] = trianglecount + 1;
            tris[iii++] = trianglecount + 3;
            tris[iii++] = trianglecount + 2;
            trianglecount += 4;

            //uvs
            vertI-=4;
            // vertI is rewound by 4 so the UVs go to the same four vertices, with v falling for
            // the bottom row to match the quad.
            uvs[vertI] = new Vector2(
                spriteData._uvCoOrds.x,
                spriteData._uvCoOrds.y); vertI++;
            uvs[vertI] = new Vector2(
                spriteData._uvCoOrds.x + spriteData._uvCoOrds.width,
                spriteData._uvCoOrds.y); vertI++;
            uvs[vertI] = new Vector2(
                spriteData._uvCoOrds.x,
                spriteData._uvCoOrds.y - spriteData._uvCoOrds.height); vertI++;
            uvs[vertI] = new Vector2(
                spriteData._uvCoOrds.x + spriteData._uvCoOrds.width,
                spriteData._uvCoOrds.y - spriteData._uvCoOrds.height); vertI++;

            //tints // =-= // uvs[channelnumber][greyscale,r,g,b]
            bool isAlpha = (spriteData._channelNumber & (1 << 0)) == 1;
            // Later checks override earlier ones, so when several bits are set, bit 0 wins with 3,
            // then bit 2 with 2, then bit 1 with 1. For example 6 gives 2, and 15 gives 3.
            bool isRed = (spriteData._channelNumber & (1 << 1)) == 2;
            bool isGreen = (spriteData._channelNumber & (1 << 2)) == 4;
            float channel = 0.0f;
            if (isRed)
            {
                channel = 1.0f;
            }
            if (isGreen)
            {
                channel = 2.0f;
            }
            if (isAlpha)
            {
                channel = 3.0f;
            }
            // Packs channel and tint into uv2.x; channel 2 gives 2 × 256 + 1 = 513.
            float channelandtint = channel * 256.0f + 1.0f;//1.0f = no colour

            // Despite the name, this is the font line height × scale × line-height multiplier; 32
            // × 0.5 × 1.2 gives 19.2. uv2.y is then the vertex's depth below the origin in lines:
            // y = -38.4 gives 2.0.
            float glyphWidth = _font._pFontLineHeight * fScale * _parentGuiObject.monoObject.lineheight;

            vertI -= 4;
            tisU3s[vertI] = new Vector2(channelandtint, -vectors[vertI].y / glyphWidth); vertI++;
            tisU3s[vertI] = new Vector2(channelandtint, -vectors[vertI].y / glyphWidth); vertI++;
            tisU3s[vertI] = new Vector2(channelandtint, -vectors[vertI].y / glyphWidth); vertI++;
            tisU3s[vertI] = new Vector2(channelandtint, -vectors[vertI].y / glyphWidth); vertI++;

            if (vertColours != null)
            {
                vertI -= 4;

                // Each vertex's colour is sampled at the vertex raised by one line height, passing
                // that height to the parent's lookup.
                vertColours[vertI] = _parentGuiObject.FindVertexColourForPosition(new Vector2(vectors[vertI].x, vectors[vertI].y + glyphWidth), glyphWidth); vertI++;
                vertColours[vertI] = _parentGuiObject.FindVertexColourForPosition(new Vector2(vectors[vertI].x, vectors[vertI].y + glyphWidth), glyphWidth); vertI++;
                vertColours[vertI] = _parentGuiObject.FindVertexColourForPosition(new Vector2(vectors[vertI].x, vectors[vertI].y + glyphWidth), glyphWidth); vertI++;
                vertColours[vertI] = _parentGuiObject.FindVertexColourForPosition(new Vector2(vectors[vertI].x, vectors[vertI].y + glyphWidth), glyphWidth); vertI++;

            }


            //--------
            //BOUNDS
            Vector2 upperLeft = new Vector2(
                vectors[vertI-4].x + _textGameObject.transform.position.x,
                vectors[vertI-4].y + _textGameObject.transform.position.y);
            // World corners are rebuilt by adding the object's position back. Only vertices 0 and
            // 3 feed the min/max, and they are opposite corners of the axis-aligned quad.
            minx = Mathf.Min(upperLeft.x, minx);
            miny = Mathf.Min(upperLeft.y, miny);
            maxx = Mathf.Max(upperLeft.x, maxx);
            maxy = Mathf.Max(upperLeft.y, maxy);

            Vector2 lowerRight = new Vector2(
                vectors[vertI-4+3].x + _textGameObject.transform.position.x,
                vectors[vertI-4+3].y + _textGameObject.transform.position.y);
            minx = Mathf.Min(lowerRight.x, minx);
            miny = Mathf.Min(lowerRight.y, miny);
            maxx = Mathf.Max(lowerRight.x, maxx);
            maxy = Mathf.Max(lowerRight.y, maxy);

            // Built from upper-left and lower-right, so y + height equals lowerRight.y. On a
            // 1024×768 screen, corners (-100, 50) and (-60, 20) give a screen x of 412 and a
            // screen y of 384 − 20 = 364.
            spriteData._glyphRectScreen = Rect.MinMaxRect(upperLeft.x, upperLeft.y, lowerRight.x, lowerRight.y);
            //offset
            spriteData._glyphRectScreen.x = halfw + spriteData._glyphRectScreen.x;
            spriteData._glyphRectScreen.y = halfh - (spriteData._glyphRectScreen.y + spriteData._glyphRectScreen.height);

            // The parent-relative rect is the screen rect minus the parent's screen origin;
            // GetCharacterPosition and GetCharacterWidth return parts of it.
            spriteData._glyphRectWorld = spriteData._glyphRectScreen;
            spriteData._glyphRectWorld.x -= parentsBounds.x;
            spriteData._glyphRectWorld.y -= parentsBounds.y;
        }

        renderer.castShadows = false;
        renderer.receiveShadows = false;

        //MESH
        if (filter.mesh == null)
        {
            filter.mesh = new Mesh();
        }
        else
        {
            filter.mesh.Clear();
        }

        // The per-glyph arrays are uploaded only for non-baked text; the baked path later replaces
        // the mesh with one quad.
        if (!baked)
        {
            filter.mesh.name = (_parentGuiObject == null || _parentGuiObject.monoObject == null) ? "text" : _parentGuiObject.monoObject.name;
            filter.mesh.vertices = vectors;
            filter.mesh.triangles = tris;
            filter.mesh.uv = uvs;
            filter.mesh.uv2 = tisU3s;
            filter.mesh.colors = vertColours;
        }

        // The one page all glyphs were checked against supplies the texture.
        Texture texture = _font.GetPageFromId(currentPage);

        if (texture == null)
        {
            Debug.LogError("no font page texture found: " + _font.getName() + ", page " + currentPage);
            return false;
        }

        // Only the first glyph's channel value is tested, and 15 counts as single-channel.
        bool isTextMultiChannel = 15 != _spriteData[0]._channelNumber;

        // Distance-field fonts pick DistanceFieldMultiChannel, or its Simple variant on Android,
        // or DistanceField; bitmap fonts pick TextMultiChannel or VertexColorUnlit.
        if (_font._pFontDistance)
        {
            if (isTextMultiChannel)
            {
                if (Application.platform == RuntimePlatform.Android)
                {
                    //Android has no multi target shaders, default to single target
                    _shaderName = "Custom/DistanceFieldMultiChannelSimple";
                }
                else
                {
                    _shaderName = "Custom/DistanceFieldMultiChannel";
                }
            }
            else
            {
                _shaderName = "Custom/DistanceField";
            }
        }
        else //bitmap fonts
        {
            if (isTextMultiChannel)
            {
                _shaderName = "Custom/TextMultiChannel";
            }
            else
            {
                _shaderName = "Custom/VertexColorUnlit";
            }
        }


        // y is moved from the bottom to the top edge; with miny 20 and maxy 50 the rect gets y 50
        // and height 30.
        _worldTextBounds = Rect.MinMaxRect(minx, miny, maxx, maxy); 
        _worldTextBounds.y += _worldTextBounds.height;

        // The bake uses a bake-specific material, renders with a dedicated camera into a padded
        // render texture, copies it into _bakedText, then swaps the mesh for one quad showing that
        // texture.
        if (baked)
        {
            //---bake the text

            //material for rendering to bake text texture
            string bakeShader;
            if (_font._pFontDistance)
            {
                bakeShader = "Custom/DistanceField";
            }
            else
            {
                bakeShader = "Custom/VertexColorUnlit";
            }
            if (isTextMultiChannel)
            {
                _shaderName = "Custom/BakeTextMultiChannel";
            }
            else
            {
                _shaderName = "Custom/VertexColorUnlitAdd";
            }

            // The name works as a sharing key, so elements with the same font, page, shader,
            // texture and style reuse one material.
            string matName = string.Format("{0}-{1}-{2}-{3}", _font._pFontName, currentPage, _shaderName.Replace("/","-"), texture.name);
            if (style != null)
            {
                matName += "-" + style.getName();
            }

            renderer.sharedMaterial = Facades<GUIRenderFacade>.Instance.GetSharedGuiMaterial(matName, texture, _shaderName, string.Empty, _font._pFontDistance);

            
            //create camera if it doesn't exist
            if (!Facades<GUIRenderFacade>.Instance.HasCamera("textBakeCamera"))
            {
                Facades<GUIRenderFacade>.Instance.AddCamera("textBakeCamera");
            }
            //set temporary layer to GUIBake
            _textGameObject.layer = LayerMask.NameToLayer("GUIBake");

            //configure camera
            Camera camera = Facades<GUIRenderFacade>.Instance.GetCamera("textBakeCamera");
            camera.gameObject.SetActive(true);
            camera.clearFlags = CameraClearFlags.SolidColor;
            camera.backgroundColor = new Color(0,0,0,0.0f);
            // The viewport width is the bounds' aspect ratio; orthographicSize (h + 20) / 2 adds
            // 10 units on each side, matching the 20-pixel padding of the render texture. Bounds
            // of 200×40 give a 220×60 texture and a size of 30.
            camera.rect = new Rect(0.0f, 0.0f, _worldTextBounds.width / _worldTextBounds.height, 1.0f);
            Vector3 camPos = _worldTextBounds.center;
            // Bounds y was moved to the top, so the centre is half a height too high; with y 50
            // and height 30, 65 − 30 gives the true centre of 35.
            camPos.y -= _worldTextBounds.height;
            camPos.z = camera.transform.position.z;
            camera.transform.position = camPos;
            camera.orthographicSize = (_worldTextBounds.height + 20.0f) * 0.5f;
            camera.cullingMask = 1 << _textGameObject.layer;//only sees gui baker layer
            camera.renderingPath = RenderingPath.VertexLit;

            //create render texture
            RenderTexture bakeTexture = new RenderTexture((int)(_worldTextBounds.width + 20.0f), (int)(_worldTextBounds.height + 20.0f), 32);
            camera.targetTexture = bakeTexture;

            //create texture
            if (_bakedText != null)
            {
                DestroyObject(_bakedText);
            }
            _bakedText = new Texture2D(bakeTexture.width, bakeTexture.height, TextureFormat.ARGB32, false);
            _bakedText.wrapMode = TextureWrapMode.Clamp;

            //render
            camera.Render();//render text to texture

            //read texture
            RenderTexture.active = bakeTexture;
            _bakedText.ReadPixels(new Rect(0, 0, bakeTexture.width, bakeTexture.height), 0, 0);
            _bakedText.Apply(false);

            camera.targetTexture = null;
            camera.gameObject.SetActive(false);

            RenderTexture.active = null;
            UnityEngine.Object.DestroyImmediate(bakeTexture);

            //put the text back on the correct layer
            _textGameObject.layer = LayerMask.NameToLayer("GUI");

            texture = _bakedText;

            //redefine mesh to fit texture
            vectors = new Vector3[4];
            uvs = new Vector2[4];
            tris = new int[] { 0, 1, 2, 1, 3, 2 };
            vertI = 0;

            float boundsMoveX = _worldTextBounds.x - _textGameObject.transform.position.x;
            float boundsMoveY = _worldTextBounds.y - _textGameObject.transform.position.y;
            //uvs is clockwise since text is drawn left to right (magic clockwise enforced?)
            vectors[vertI++] = new Vector3(0.0f + boundsMoveX - 10.0f, boundsMoveY + 10.0f, 0.0f);
            vectors[vertI++] = new Vector3(0.0f + boundsMoveX + 10.0f + _worldTextBounds.width, boundsMoveY + 10.0f, 0.0f);
            vectors[vertI++] = new Vector3(0.0f + boundsMoveX - 10.0f, boundsMoveY -_worldTextBounds.height - 10.0f, 0.0f);
            vectors[vertI++] = new Vector3(0.0f + boundsMoveX + 10.0f + _worldTextBounds.width, boundsMoveY - _worldTextBounds.height - 10.0f, 0.0f);

            vertI -= 4;
            //uvs is clockwise since text is drawn left to right (magic clockwise enforced?)
            uvs[vertI++] = new Vector2(0.0f, 1.0f);//tl
            uvs[vertI++] = new Vector2(1.0f, 1.0f);//tr
            uvs[vertI++] = new Vector2(0.0f, 0.0f);//bl
            uvs[vertI++] = new Vector2(1.0f, 0.0f);//br

            //apply
            filter.mesh.name = _textGameObject.name;
            filter.mesh.vertices = vectors;
            filter.mesh.uv = uvs;
            filter.mesh.triangles = tris;
            // White vertex colours and no uv2 mean the baked quad no longer carries per-glyph tint
            // data.
            filter.mesh.colors = new Color[]{Color.white,Color.white,Color.white,Color.white};
            filter.mesh.uv2 = null;

            // From here on the display shader is used for the material name and lookup below.
            _shaderName = bakeShader;
        }
        string matN = string.Format("{0}-{1}-{2}", _font._pFontName, currentPage, _shaderName.Replace("/", "-"));
        if (style != null)
        {
            matN = string.Format("{0}-{1}", matN, style.getName());
        }

        // In play mode an existing shared material is kept; in the baked path that is the bake
        // material assigned above. In the editor it is always reassigned.
        if (!Application.isPlaying || renderer.sharedMaterial == null)
        {
            renderer.sharedMaterial = Facades<GUIRenderFacade>.Instance.GetSharedGuiMaterial(matN, texture, _shaderName, string.Empty, _font._pFontDistance);
        }

        //add material reference so that its shader variables can be manipulated over time
        if (style != null)
        {
            // Registering the material lets the style change its shader values over time.
            style.AddMaterial(renderer.sharedMaterial);
            style.ConfigureShaders();
        }
        RefreshFitting();

        RefreshRotation();

        active = _parentGuiObject.active;
        // Reports success whenever the child object exists.
        return HasCharacterGameObjects();
    }

    /// <summary>
    /// Destroys the mesh and clears the filter's reference so nothing points at the destroyed
    /// object.
    /// </summary>
    private void explitlyDestroyOldMesh(MeshFilter filter)
    {
        if (filter == null || filter.mesh == null)
        {
            return;
        }
        DestroyObject(filter.mesh);
        filter.mesh = null;
    }

    /// <summary>
    /// Destroys the single and array materials, then empties both instance and shared slots so the
    /// renderer references no material.
    /// </summary>
    private void explicitlyDestroyMaterials(MeshRenderer renderer)
    {
        if (renderer == null)
        {
            return;
        }
        if (renderer.material != null)
        {
            DestroyObject(renderer.material);
            renderer.material = null;
        }
        if (renderer.materials != null)
        {
            for (int i = renderer.materials.Length - 1; i >= 0; i--)
            {
                DestroyObject(renderer.materials[i]);
            }
            renderer.materials = new Material[0];
        }
        renderer.sharedMaterial = null;
        renderer.sharedMaterials = new Material[0];
    }

    /// <summary>
    /// Destroy is deferred and allowed only in play mode; in the editor DestroyImmediate is used
    /// instead.
    /// </summary>
    private void DestroyObject(UnityEngine.Object obj)
    {
        if (Application.isPlaying)
        {
            UnityEngine.Object.Destroy(obj);
        }
        else
        {
            UnityEngine.Object.DestroyImmediate(obj);
        }
    }

    /// <summary>
    /// Draws the whole text bounds in green and each glyph rect in magenta, converted to top-left
    /// screen space.
    /// </summary>
    public void OnDrawGizmos(Camera guiCamera)
    {
        Rect draw = _textBounds;
        GUIObject.NormalizeRect(_textBounds, ref draw, ScreenSpace.TLOrigin);
        GUIEd_Screen.DrawGizmos(guiCamera, draw, Color.green, GUIEd_Screen.EditorDrawStyle.Text);

        foreach (GUIFontSpriteData sprite in _spriteData)
        {
            draw = sprite._glyphRectScreen;
            GUIObject.NormalizeRect(sprite._glyphRectScreen, ref draw, ScreenSpace.TLOrigin);
            GUIEd_Screen.DrawGizmos(guiCamera, draw, Color.magenta, GUIEd_Screen.EditorDrawStyle.Text);
        }
    }

    /// <summary>
    /// Example: with an area of 200×40 and text of 100×50 the scales are 2 and 0.8, and the minimum
    /// is 0.8. FIT_ALWAYS gives 0.8, FIT_LARGER stays at 1, and FIT_SMALLER gives 0.8. KEEP and any
    /// unlisted value return early and leave the previous scale in place.
    /// </summary>
    private void RefreshFitting()
    {
        if (_textGameObject == null || _spriteData.Count == 0)
            return;

        float halfw = Facades<GUILayoutFacade>.Instance.ScreenWidth * 0.5f;
        float halfh = Facades<GUILayoutFacade>.Instance.ScreenHeight * 0.5f;

        // Converts the world bounds, whose y is the top edge, to a screen rect with a top-left
        // origin.
        _textBounds = new Rect(_worldTextBounds.x + halfw, halfh - _worldTextBounds.y, _worldTextBounds.width, _worldTextBounds.height);
        Rect area = _parentGuiObject.GetWorldSpaceRect();

        float x = 1.0f;

        switch (_parentGuiObject.monoObject.textfitting)
        {
            default://keep as is
                return;
            case Fitting.FIT_ALWAYS:
                float xScale = area.width / _textBounds.width;
                float yScale = area.height / _textBounds.height;
                x = Mathf.Min(xScale, yScale);
                break;
            case Fitting.FIT_LARGER:
                float xScaleLarger = area.width / _textBounds.width;
                float yScaleLarger = area.height / _textBounds.height;
                float smallestScale = Mathf.Min(xScaleLarger, yScaleLarger);
                if (smallestScale > 1.0f)
                {
                    x = smallestScale;
                }
                break;
            case Fitting.FIT_SMALLER:
                float xScaleSmaller = area.width / _textBounds.width;
                float yScaleSmaller = area.height / _textBounds.height;
                float largestScale = Mathf.Min(xScaleSmaller, yScaleSmaller);
                if (largestScale < 1.0)
                {
                    x = largestScale;
                }
                break;
        }

        // The scale is uniform in x and y and leaves z at 1.
        _textGameObject.transform.localScale = new Vector3(x, x, 1);
    }

    private void RefreshRotation()
    {
        // Sets the rotation about z in degrees, relative to the parent; it needs the text object
        // to exist.
        _textGameObject.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, _parentGuiObject.monoObject.textrotation);
    }

    private void ValidateGameObject(string name, GameObject parent, out MeshFilter filter, out MeshRenderer renderer)
    {
        // A child with this name replaces _textGameObject. Without one, an existing field is kept,
        // and only a new object is placed on the GUI layer under the parent with a MeshFilter and
        // a MeshRenderer added.
        Transform childTransform = parent.transform.FindChild(name);
        filter = default(MeshFilter);
        renderer = default(MeshRenderer);
        if (childTransform != null)
        {
            _textGameObject = childTransform.gameObject;
        }
        if (_textGameObject == null)
        {
            _textGameObject = new GameObject(name);
            if (_textGameObject != null)
            {
                _textGameObject.layer = LayerMask.NameToLayer("GUI");
                _textGameObject.transform.parent = parent.transform;
                filter = _textGameObject.AddComponent<MeshFilter>();
                renderer = _textGameObject.AddComponent<MeshRenderer>();
            }           
        }
        else
        {
            filter = _textGameObject.GetComponent<MeshFilter>();
            renderer = _textGameObject.GetComponent<MeshRenderer>();
        }
        active = _parentGuiObject.active;
    }

    public bool HasCharacterGameObjects()
    {
        return _textGameObject != null;
    }

    private bool CheckFlag(GUITextFlags flag)
    {
        // True if any bit of the given flag is set.
        return ((_guiTextFlags & flag) != 0);
    }

    private void ToggleFlag(GUITextFlags flag)
    {
        _guiTextFlags ^= flag;
    }

    private void SetFlag(GUITextFlags flag, bool set)
    {
        // Toggles only when the state differs, so setting a flag to its current value does
        // nothing.
        if (CheckFlag(flag) != set)
            ToggleFlag(flag);
    }
}
