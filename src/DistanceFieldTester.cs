/*
 * Each frame redraws two 32x32 textures: a circle of radius 12 cut by a half-plane whose normal
 * turns with time. Edge softness comes from a GUI slider. The object gets the shape as alpha on
 * dark red, and comparison gets it in grayscale.
 */
using UnityEngine;

public class DistanceFieldTester : MonoBehaviour
{
	public GameObject comparison;
	
	float range = 2.0f;
	float radius = 12;
	Texture2D tex;
	Texture2D tex2;
	void Update () {
		
		if (tex == null) tex = new Texture2D(32, 32, TextureFormat.ARGB32, true);
		if (tex2 == null) tex2 = new Texture2D(32, 32, TextureFormat.ARGB32, true);
		
		gameObject.renderer.material.mainTexture = tex;
		
		for(int y = 0; y < tex.height; y++)
		{
			for(int x = 0; x < tex.width; x++)
			{
				Vector2 pos = new Vector3(x - tex.height/2, y-tex.height/2);
				float distA = radius - pos.magnitude;
				// Range turns distance into a 0..1 ramp centred on the edge: with range 2, a pixel
				// 0.25 inside gives 0.25*2+0.5 = 1.0.
				float finalA = Mathf.Clamp01(distA * range + 0.5f);
				
				Vector2 normal = new Vector2(Mathf.Cos(Time.time), Mathf.Sin(Time.time));
				
				float distB = Vector2.Dot(pos, normal);
				float finalB = Mathf.Clamp01(distB * range + 0.5f);
				// Min intersects the circle and the half-plane.
				float finalY = Mathf.Min(finalA , finalB);
				
				Color c = new Color(0.5f, 0, 0, finalY);
				Color c2 = new Color(finalY,finalY,finalY);
								
				tex.SetPixel(x, y, c);
				tex2.SetPixel(x,y,c2);
			}
		}
		
		tex.Apply();
		tex2.Apply();
		
		gameObject.renderer.material.mainTexture = tex;
		comparison.renderer.material.mainTexture = tex2;
		
	}
	
	void OnDestroy()
	{
		if (tex != null) Destroy(tex);
		if (tex2 != null) Destroy(tex2);
	}
	
	void OnGUI()
	{
		 range = GUI.HorizontalSlider(new Rect(25,25,100,30), range, 0.0f, 2.0f);
	}
}
