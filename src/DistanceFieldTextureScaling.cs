/*
 * Gives the material its main texture's pixel size and reciprocals as _TexturePixelScaling, and
 * does nothing if the material or texture is missing.
 */
using UnityEngine;

public class DistanceFieldTextureScaling : MonoBehaviour
{
	void Start ()
	{
		Adjust(renderer.material);
	}
	
	public static void Adjust (Material mat)
	{
		if (mat == null) return;
		Texture tex = mat.GetTexture("_MainTex");
		if (tex == null) return;		
		mat.SetVector("_TexturePixelScaling", new Vector4(tex.width, tex.height, 1.0f / tex.width, 1.0f / tex.height));
	}
}
