using UnityEngine;

public partial class GUIDragger
{
	private void GetDragBounds(out Vector2 dragBounds) { dragBounds = default(Vector2); }
}
