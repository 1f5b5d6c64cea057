/*
 * Pushes the values of a GUIEd_TextStyle into a set of registered materials as the shader vectors
 * and colours for edge, outline and glow. Materials are matched by name, so at most one material
 * per name is kept. ConfigureShaders writes the current style into each one and drops any entries
 * that have become null.
 */
using UnityEngine;

public class GUITextStyle
{
	private			GUIEd_TextStyle		_textStyle;
	private 		BetterList<Material>	_materials = new BetterList<Material>(16);
	
	public string getName() { return this._textStyle.name; }
	
	public GUITextStyle(GUIEd_TextStyle textStyle)
	{
		_textStyle = textStyle;
	}
	
	/// <summary>
	/// A material with the same name replaces the older one: the old one is removed and the new one
	/// is appended at the end.
	/// </summary>
	public	void AddMaterial(Material material)
	{
		for (int i = _materials.Count - 1; i >= 0; --i)
		{
			if (_materials[i].name == material.name)
			{
				_materials.RemoveAt(i);
				break;
			}
		}
					 		
		 _materials.Add(material);
	}

	public	void RemoveMaterial(Material material)
	{
		_materials.Remove(material);
	}

	Vector4 Edge
	{
		get 
		{ 
			float edge = _textStyle.edge;
			// Example: edge 0.5 and aascale 0.1 give a smoothing value of 0.4.
			float smooth = edge - _textStyle.aascale;
    		return new Vector4 (edge, smooth, 0, 0); 
		}
	}
	Vector4 Outline
	{ 
		get
		{ 
			float softness = _textStyle.outline * 0.1f;
			// Example: an outlinesize of 5 gives 1.5. The inner line equals the outer line, and
			// the smoothing bound sits aascale below it.
			float outerline = 1.0f + _textStyle.outlinesize * 0.1f;
			float innerline = outerline;
			float outlineSmooth = innerline - _textStyle.aascale;
   			return new Vector4 (softness, outerline, innerline, outlineSmooth);
		} 
	}
	Color OutlineColor		{ get { return _textStyle.outlineColor;} }
	Vector4 Glow(Texture texture)			
	{ 
		// Glow offsets go from pixels to texture fractions with y negated; for example, glowx 4 on
		// a 256-wide texture gives 0.015625.
		float x = _textStyle.glowx / (texture == null ? 1f : texture.width);
		float y = _textStyle.glowy / (texture == null ? -1f : -texture.height);
		float s = _textStyle.glowstart;
		float e = _textStyle.glowend;
		
   		return new Vector4(x, y, s, e); 
	}

	Color GlowColor			{ get { return _textStyle.glowColor;} }

	public void ConfigureShaders()
	{
		if (_materials == null || _materials.Count == 0)
			return;
		
		int count = _materials.Count;
		int idx = 0;
		// count tracks how many original entries are left to visit. idx advances only when nothing
		// was removed, because RemoveAt shifts the later entries down.
		while (count > 0)
		{
			Material mat = _materials[idx];
			if (mat != null)
			{
				ConfigureShader(mat);
				idx++;		
			}
			else
			{
				_materials.RemoveAt(idx);
			}
			count--;
		}
	}
	
	void ConfigureShader(Material material)
	{
		Texture maintex = material.GetTexture("_MainTex");

		Vector4 edge 		= Edge;
    	Vector4 outline 	= Outline;
    	Vector4 glow 		= Glow(maintex);

    	Color outlineColor 	= OutlineColor;
    	Color glowColor 	= GlowColor;
				
		material.SetVector( "_Edge", edge);
		material.SetVector( "_Outline", outline);
		material.SetVector( "_Glow", glow);
		material.SetColor( "_OutlineColor", outlineColor);
		material.SetColor( "_GlowColor", glowColor);
	}
}
