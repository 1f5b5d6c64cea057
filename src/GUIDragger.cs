/*
 * Lets a GUI object be dragged within a container and mirrors its offset as xPercentage and
 * yPercentage properties from 0 to 1. The constructor finds the dragee and the container from
 * optional children or from the parent chain. Property changes are ignored until an INITIALISE
 * message arrives, and each TICK message processes input against the dragee's screen bounds.
 * During a drag, the cursor sets both the offsets and the percentages; otherwise, writing a
 * percentage moves the dragee to that fraction of the drag range.
 */
using UnityEngine;
using System;
using DeepThought;

// This neuron allows a GUI Object (dragee) to be dragged around within some bounds (container).
// The container can be the gui dragee itself. It basically just moves the dragee around.
public partial class GUIDragger : Neuron 
{    
    private const int  MOUSE_NONE = -1;
    private const int  MOUSE_LEFT = 0;
    private const int  MOUSE_MIDDLE = 1;
    private const int  MOUSE_RIGHT = 2;

    private GUIObject               _dragee;            // Object to be dragged.
    private GUIObject               _container;         // Bounds for the object to be in.
    /// <summary>
    /// Holds the cursor position minus the dragee offset at the moment of the press, so the grabbed
    /// point stays under the cursor instead of the dragee's corner jumping to it.
    /// </summary>
    private Vector2                 _clickOffset        = Vector2.zero;
    private GUIRect                 _drageeBounds;
    private bool                    _dragging;
    private bool                    _initialised;
    private IGUIClippingArea        _clippingArea;
    private TimelineNeuron          _onDrag;            // Fire Off a neuron when we are dragging it around
    private Neuron                  _xPercentage;
    private Neuron                  _yPercentage;

	public GUIDragger(Neuron parent, CreationParameters parameters) : base(parent, parameters)
	{
        // Both children are optional; when they are absent, the dragee defaults to this neuron's
        // parent and the container to the dragee's parent.
        var draggableChild    = tryGetChild("dragee");
        var containerChild    = tryGetChild("container");

        // If we don't have a child called dragee then our parent is the dragee
        if (draggableChild == null)
            _dragee = this.getParent() as GUIObject;
        else
            _dragee = draggableChild.NeuronRef as GUIObject;

        if (_dragee == null)
        {
            Debug.LogError("The dragee must be a GUIObject");
			return;
		}

        // If we don't have a child called container then our containing parent
        // is the dragee
        if (containerChild == null)
            _container = _dragee.getParent() as GUIObject;
        else
            _container = containerChild.NeuronRef as GUIObject;

        if (_container == null)
        {
            Debug.LogError("The container must be a GUIObject");
            return;
        }

        _drageeBounds = _dragee.bounds;

        this.VerifyProperty(ENABLED_STRING, true);
        _xPercentage = this.VerifyProperty("xPercentage", 0.0f);
        _yPercentage = this.VerifyProperty("yPercentage", 0.0f);
        _onDrag = tryGetChild("Drag") as TimelineNeuron;
	}
	
    private void Initialise()
    {
        _initialised        = true;
    }
    
    // Called Every frame, update the movement of the dragee if it is dragging
    
	private void Update()
	{
        ProcessInput(_dragee.screenBounds);
	}	

    public override bool onChange(string changePath)
    {
        if (!_initialised)
            return true;

        if (!_dragging)
        {
            if (changePath.Contains("xPercentage"))
            {
                Vector2 dragBounds;
                GetDragBounds(out dragBounds);
                // Example: a drag range of 200 and an xPercentage of 0.25 put the x offset at 50.
                _drageeBounds.xoffset = _xPercentage.Number * dragBounds.x;
            }
            else if (changePath.Contains("yPercentage"))
            {
                Vector2 dragBounds;
                GetDragBounds(out dragBounds);
                _drageeBounds.yoffset = _yPercentage.Number * dragBounds.y;
            }
        }

        return true;
    }

    // Sets the scalar height of the dragee, given a percentage of the container height.
    public void SetYRatio(float ratio)
    {
        // The ratio is clamped to 0..1, so with a container 400 high, a ratio of 1.5 gives a
        // height of 400 and -0.2 gives 0.
        _drageeBounds.height = _container.screenBounds.height * Mathf.Clamp01(ratio);
    }

    // Sets the scalar width of the dragee, given a percentage of the container width.
    public void SetXRatio(float ratio)
    {
        _drageeBounds.width = _container.screenBounds.width * Mathf.Clamp01(ratio);
    }    
    
    /// Begin Concrete Implementation    
    
    private void ProcessInput(Rect? bounds)
    {
        ProcessMouse(bounds);
    }
    
    private void ProcessMouse(Rect? bounds)
    {
        var pointOffset = Vector2.zero;

        if (_clippingArea != null && _clippingArea.cursorIsInsideArea)
        {
                pointOffset = _clippingArea.inputPositionOffset;
        }
        
        // Input.mousePosition counts y up from the bottom of the screen, so y is flipped against
        // the screen height to match GUI coordinates, which count down from the top.
        Vector2 curPos = new Vector2((Input.mousePosition.x),
                      (Facades<GUILayoutFacade>.Instance.ScreenHeight - Input.mousePosition.y)) 
                      + pointOffset; // Do no take into account any backbuffer scaling that we may have

        Rect tmp = new Rect(0, 0, 0, 0);
        
        if (bounds != null)
            tmp = (Rect)(bounds);

        // A drag starts only on the frame the left button goes down with the cursor inside the
        // bounds, and it ends on the first frame the button is no longer held.
        if (bounds != null && tmp.Contains(curPos) && Input.GetMouseButtonDown(MOUSE_LEFT))
        {
            // Example: a press at x 120 on a dragee at x offset 100 stores 20.
            _clickOffset.x = curPos.x - _drageeBounds.xoffset;
            _clickOffset.y = curPos.y - _drageeBounds.yoffset;
            _dragging        = true;
        }
        else if (!Input.GetMouseButton(MOUSE_LEFT) && _dragging)
        {
            _dragging = false;
        }
        
        if (_dragging)
        {
            Vector2 newScreenPos = curPos - _clickOffset;
            Vector2 dragBounds;
            GetDragBounds(out dragBounds);

            // Continuing the example, moving the cursor to x 300 gives 280, which a drag range of
            // 200 clamps to 200, for a percentage of 1.
            _drageeBounds.xoffset = Mathf.Clamp(newScreenPos.x, 0, dragBounds.x);
            _drageeBounds.yoffset = Mathf.Clamp(newScreenPos.y, 0, dragBounds.y);

            // A zero or negative range leaves no room to move, so the percentage is forced to 0
            // instead of dividing by the range.
            if (dragBounds.x <= 0)
                _xPercentage.Number = 0.0f;
            else
                _xPercentage.Number = _drageeBounds.xoffset / dragBounds.x;

            if (dragBounds.y <= 0)
                _yPercentage.Number = 0.0f;
            else
                _yPercentage.Number = _drageeBounds.yoffset / dragBounds.y;

            if (_onDrag != null)
            {
                // The Drag timeline restarts from its beginning on every frame of an active drag,
                // even on frames where the cursor did not move.
                _onDrag.reset();
                _onDrag.start();
            }
        }
    }
    
    private void ProcessTouches(Rect? bounds)
    { 
    }   
        
    public override void onMessage(Neuron messageItem, Neuron resultItem)
    {
        base.onMessage(messageItem, resultItem);
 
		switch(messageItem.getName())
		{
            case INITIALISE_STRING:
                {
                    Initialise();
                    break;
                }

            case TICK_STRING:
                {
                    Update();
                    break;
                }

            case "insideClippingArea":
                {
                    // The message text names the neuron to use as the clipping area, and each
                    // later message of this kind replaces it.
                    _clippingArea = (IGUIClippingArea)getNeuron(messageItem.Text);
                    break;
                }

            default:
                {
                    break;
                }
		}
	}    
}
