using UnityEngine;
using DeepThought;

/// <summary>
/// Makes its parent GUIObject a clipping area that scrolls its content by scrollX and scrollY pixels. On
/// initialise and on activation it tells the buttons and draggers under that object (message insideClippingArea,
/// text = its own path), and they then move input by the scroll while the cursor is inside the area.
/// </summary>
public class GUIScrollArea : Neuron, IGUIClippingArea
{
	#region Members
	private GUIObject _area;
	private Neuron _scrollX;
	private Neuron _scrollY;
	#endregion

	public GUIScrollArea(Neuron parent, CreationParameters parameters) : base(parent, parameters)
	{
		_area = getParent() as GUIObject;
		if (_area == null)
		{
			Debug.LogError("GUIScrollArea::GUIScrollArea - a scroll area must be a child of a GUIObject");
		}
		_scrollX = this.VerifyProperty("scrollX", 0f);
		_scrollY = this.VerifyProperty("scrollY", 0f);
	}

	#region Properties
	public Vector2 inputPositionOffset { get { return new Vector2(_scrollX.Number, _scrollY.Number); } }

	public bool cursorIsInsideArea
	{
		get
		{
			if (_area == null)
			{
				return false;
			}
			Vector2 cursor = new Vector2(Input.mousePosition.x, Facades<GUILayoutFacade>.Instance.ScreenHeight - Input.mousePosition.y);
			return _area.screenBounds.Contains(cursor);
		}
	}
	#endregion

	#region Implementation
	public override void onMessage(Neuron messageItem, Neuron resultItem)
	{
		base.onMessage(messageItem, resultItem);
		switch (messageItem.getName())
		{
			case INITIALISE_STRING:
			case ACTIVATE_STRING:
				if (_area != null)
				{
					Neuron announce = GUIInputButton.INSIDE_CLIPPING_AREA_STRING.CreateMessage(DOWN_STRING);
					announce.Text = getPath();
					_area.message(announce);
				}
				break;
		}
	}
	#endregion
}
