/*
 * Exposes a GUIEd_Object's anchoring settings through IGUIAnchor without holding any state of its
 * own. Every property reads and writes the wrapped object's fields directly, so changes made
 * through the anchor show on the object at once.
 */
using DeepThought.Media;
using DeepThought.Media.Util;
using DeepThought.Resources;
using UnityEngine;

/// <summary>
/// Anchor class for editor GUIObjects
/// </summary>
public class GUIAnchor : IGUIAnchor
{
	public enum LockAspect { None, Horizontal, Vertical }

	private GUIEd_Object _o = null;
	
	public GUIAnchor(GUIEd_Object o) {
		_o = o;
	}
	
	#region IGUIAnchor implementation
	public bool left {
		get { return _o.left; }
		set { _o.left = value; }
	}
	public bool top {
		get { return _o.top; }
		set { _o.top = value; }
	}
	public bool right {
		get { return _o.right; }
		set { _o.right = value; }
	}
	public bool bottom {
		get { return _o.bottom; }
		set { _o.bottom = value; }
	}
	public bool horizontal {
		// True only when both left and right are set. Setting it writes the same value to both
		// sides.
		get { return _o.left && _o.right;  }
		set {
			_o.left = _o.right = value;
		}
	}
	public bool vertical {
		// True only when both top and bottom are set. Setting it writes one value to both.
		get { return _o.top && _o.bottom; }
		set { _o.top = _o.bottom = value; }
	}
	public float lockratio {
		get { return _o.lockratio; }
		set { _o.lockratio = value; }
	}
	public LockAspect lockaspect {
		get { return _o.lockaspect; }
		set { _o.lockaspect = value; }
	}
	public AnchorMode anchorModeH {
		get { return _o.anchorModeH; }
		set { _o.anchorModeH = value; }
	}
	public AnchorMode anchorModeV {
		get { return _o.anchorModeV; }
		set { _o.anchorModeV = value; }
	}
	#endregion
}
