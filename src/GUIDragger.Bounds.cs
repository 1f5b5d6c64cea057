using UnityEngine;

public partial class GUIDragger
{
	/// <summary>
	/// The drag range in pixels: how far the dragee's offsets can go before it leaves its container.
	/// </summary>
	private void GetDragBounds(out Vector2 dragBounds)
	{
		Rect container = _container.screenBounds;
		Rect dragee = _dragee.screenBounds;
		dragBounds = new Vector2(container.width - dragee.width, container.height - dragee.height);
	}
}
