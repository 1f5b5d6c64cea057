/*
 * Holds named font sets whose textures are looked up by name, first among the serialized textures
 * and then among ones added at runtime.
 */
using System;
using UnityEngine;

public class FontPack : MonoBehaviour
{
	public FontSet[] fontsets;
}

[Serializable]
public class FontSet
{
	public string name;
	public TextAsset font;	
	public Texture2D []textures;
	[NonSerialized]
	public Texture2D []cachedTextures;
	
	private static Texture2D FindTexture(Texture2D[] textureArray, string name)
	{
		if (textureArray == null)
			return null;
		
		foreach (Texture2D tex in textureArray) 
		{
			if (tex != null && tex.name == name)
				return tex;
		}
		
		return null;
	}
	
	/// <summary>
	/// Returns the first texture with a matching name, and the serialized array wins when both
	/// arrays hold one; null means neither does.
	/// </summary>
	public Texture2D FindTexture(string name)
	{
		Texture2D result = FindTexture(textures, name); // Try the asset database first
		if (result == null)
		{
			result = FindTexture(cachedTextures, name); // Try the proprietary cache next
		}
		return result;		
	}
	
	public void AddTexture(Texture2D newTexture)
	{
		// Grows the cache by one slot per call and copies the old entries; a null cache starts
		// empty, and duplicate names are kept.
		int cachedTextureCount = cachedTextures != null ? cachedTextures.Length : 0;
		
		Texture2D[] newCachedTextures = new Texture2D[cachedTextureCount + 1];
		
		if (cachedTextureCount > 0)
		{
			Array.Copy(cachedTextures, newCachedTextures, cachedTextureCount);
		}
		
		newCachedTextures[cachedTextureCount] = newTexture;
		
		cachedTextures = newCachedTextures;
	}
}
