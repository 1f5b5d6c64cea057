using UnityEngine;

/// <summary>
/// Text style script for editor components
/// </summary>
[ExecuteInEditMode]
public class GUIEd_TextStyle : MonoBehaviour {
	public GUITextStyle _style = null;
	
	public float aascale = 0;
	
	// Edge width
	public float edge = 0;
	
	// Outline properties
	public float outline = 0;
	public float outlinesize = 0;
	public Color outlineColor = Color.black;
	
	// Glow properties
	public float glowx = 0;
	public float glowy = 0;
	public float glowstart = 0;
	public float glowend = 0;
	public Color glowColor = Color.black;
	
	public void Refresh(bool force = false) {
		if(_style == null) { _style = new GUITextStyle(this); }
		_style.ConfigureShaders();
	}
}
