using UnityEngine;
using DeepThought;
using System.Linq;   
public interface IGUIObject
{
	IGUIObject uiGroup			{get;}
	IGUIAnchor anchor			{get;}
	GUIRect bounds				{get;}
	
	// note: on virtual GUIScroller, this bounds rectangle is offset from the clipping area rectangle
	Rect screenBounds			{get;}
	float depth					{get;}

	/// <summary>
	/// Gets the normalized screen rect.  Please note that this function doesn't cash and build up the rect value every touch
	/// so try to store and use the return value if possible instead of constantly recalcuating it every frame
	/// </summary>
	/// <returns>The normalized screen rect.</returns>
	/// <param name="screenSpace">Screen space.</param>
	Rect GetNormalizedScreenRect(ScreenSpace screenSpace);


	// tell the state service this object is useable or not
	bool active					{get;set;}
	bool interactive			{get;set;}

	GameObject gameObject {get;}
}
