using UnityEngine;

public interface IGUIClippingArea
{
	/// <summary>
	/// Returns the inputPositionOffset for parenting GUIObjects that will be clipped by a different GUIObject
	/// </summary>
	/// <value>The input position offset.</value>
	Vector2 inputPositionOffset { get; }


	/// <summary>
	/// True if this clipping area's boundary are encompassing the mouse
	/// </summary>
	bool cursorIsInsideArea { get; }
}
