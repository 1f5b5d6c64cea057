using System;
using DeepThought;
using UnityEngine;

public class GUIInputButton : NeuronEx
{
    // Mouse buttons, for clarity
    const int MOUSE_NONE   = -1;
    const int MOUSE_LEFT   = 0;
    const int MOUSE_MIDDLE = 2;
    const int MOUSE_RIGHT  = 1;

    const string DRAG_ON_HELD_STRING = "dragOnHeld";
    const string LEAVE_ON_DRAG_STRING = "leaveOnDrag";

    public const string INSIDE_CLIPPING_AREA_STRING = "insideClippingArea";

    GUIObject _guiObject;
    //For pressing on the GUIEditor
    public GUIEd_Object _editorObject;

    // Interaction state flags
    internal enum InteractionType { None, Press, Release, Held, Over, Leave, Enable, Disable }
    InteractionType _interaction;
    InteractionType _previousInteraction = InteractionType.None;

    // Mouse/touch state flags
    int _mouseButton = MOUSE_NONE;

    bool _active        = false;
    bool _interactive   = true;
    bool _over          = false;

    int  _fingerId = -1;
    bool _touchCancelled = false;
    bool _touchInside = false;

    int _heldOutside = MOUSE_NONE;

    Vector2 _currentPosition;
    Vector2 _pressPosition;
    float _pressXOffset;
    float _pressYOffset;

    public bool _releaseOutside = false;

    IGUIClippingArea _clippingArea;

    Events _internalEvents;

    public GUIInputButton(Neuron parent, CreationParameters parameters) : base(parent, parameters)
    {
        Neuron container = tryGetChild("container");

        if(container == null)
        {
            _guiObject = getParent() as GUIObject;
        }
        else
        {
            _guiObject = container.NeuronRef as GUIObject;
        }

        if(_guiObject == null)
        {
            Debug.LogError("A GUIInputButton must be a child of a GUIObject");
        }

        this.VerifyProperty(ENABLED_STRING, true);

        _internalEvents = new Events(this);
    }

    public bool touchInsideBounds
    {
        get
        {
            return _touchInside;
        }
    }

    public Vector2 currentInputPosition_Screen
    {
        get
        {
            return _currentPosition;
        }
    }

    public Vector2 currentInputPosition_Object
    {
        get
        {
            Rect r = _guiObject.screenBounds;
            return _currentPosition - new Vector2(r.x, r.y);
        }
    }

    public Vector2 currentInputPosition_Clamped
    {
        get
        {
            Rect r = _guiObject.screenBounds;
            return new Vector2(Mathf.Clamp(_currentPosition.x - r.x, 0, r.width),
                               Mathf.Clamp(_currentPosition.y - r.y, 0, r.height));
        }
    }

    public bool Enabled
    {
        get
        {
            return getBoolean(ENABLED_STRING);
        }

        set
        {
            setValue(ENABLED_STRING, value);
        }
    }

    public override void onMessage(Neuron messageItem, Neuron resultItem)
    {
        base.onMessage(messageItem, resultItem);

        switch(messageItem.getName())
        {
            case TICK_STRING:
                Update();
                break;

            case INSIDE_CLIPPING_AREA_STRING:
                _clippingArea = (IGUIClippingArea)getNeuron(messageItem.Text);
                break;

            case INTERACTIVE_STRING:
                _interactive = true;
                Enabled = _active && _interactive;
                break;

            case NONINTERACTIVE_STRING:
                _interactive = false;
                Enabled = _active && _interactive;
                break;

            case ACTIVATE_STRING:
                _active = true;
                Enabled = _active && _interactive;
                break;

            case DEACTIVATE_STRING:
                _active = false;
                Enabled = _active && _interactive;

                if(_editorObject != null)
                {
                    if(_interaction == InteractionType.Over || _interaction == InteractionType.Held)
                    {
                        _editorObject.ObjectStateChanged("Leave");
                    }
                }
                break;
        }
    }

    public void ResetState(bool active = true)
    {
        _internalEvents.SetStateVis(_editorObject.onPressState, false);
        _internalEvents.SetStateVis(_editorObject.onReleaseState, false);
        _internalEvents.SetStateVis(_editorObject.onHeldState, false);
        _internalEvents.SetStateVis(_editorObject.onOverState, false);
        _internalEvents.SetStateVis(_editorObject.onLeaveState, active);
    }

    void Update()
    {
        if(!Enabled)
        {
            _mouseButton = MOUSE_NONE;
            return;
        }

        if(_guiObject.initialised)
        {
            ProcessInput(_guiObject.screenBounds);
        }
    }

    void ProcessInput(Rect? bounds)
    {
        #if UNITY_EDITOR || UNITY_STANDALONE
        _interaction = ProcessMouse(bounds);
        #else
        _interaction = ProcessTouches(bounds);
        #endif

        if(_interaction != InteractionType.None)
        {
            if(_editorObject != null)
            {
                _editorObject.ObjectStateChanged(_interaction.ToString());
            }

            if(_interaction == InteractionType.Press)
            {
                _pressPosition = _currentPosition;
                _pressXOffset = _guiObject.bounds.xoffset;
                _pressYOffset = _guiObject.bounds.yoffset;
            }

            if(_interaction == InteractionType.Held)
            {
                if(_guiObject.getBoolean(DRAG_ON_HELD_STRING))
                {
                    ProcessDrag();
                }
                else if(_guiObject.getBoolean(LEAVE_ON_DRAG_STRING) &&
                        Vector2.Distance(_pressPosition, _currentPosition) > 20)
                {
                    _touchCancelled = true;
                }
            }

            _internalEvents.Trigger(_interaction);
        }
    }

    bool PointInsideEllipse(Vector2 p, Rect bounds, float size)
    {
        Vector2 dist = p - bounds.center;

        float ellipseWidth = size * (bounds.width / 2.0f);
        float ellipseHeight = size * (bounds.height / 2.0f);

        return ((dist.x * dist.x) / (ellipseWidth * ellipseWidth)) + ((dist.y * dist.y) / (ellipseHeight * ellipseHeight)) < 1.0f;
    }

    bool Contains(Rect bounds, Vector2 p)
    {
        if(bounds.Contains(p))
        {
            switch(_guiObject.monoObject.buttonMask)
            {
                case GUIEd_Object.ButtonMask.Rectangle:
                default:
                    return true;
                case GUIEd_Object.ButtonMask.Ellipse:
                    return PointInsideEllipse(p, bounds, _guiObject.monoObject.ellipseMaskPercent / 100.0f);
            }
        }
        return false;
    }

    Vector3 GetTouchPosition(Touch touch)
    {
        Vector2 scrollOffset = Vector2.zero;

        if(_clippingArea != null && _clippingArea.cursorIsInsideArea)
        {
            scrollOffset = _clippingArea.inputPositionOffset;
        }

        return new Vector2(touch.position.x, Facades<GUILayoutFacade>.Instance.ScreenHeight - touch.position.y) + scrollOffset;
    }

    Touch? FindNewTouch(Rect? bounds)
    {
        if(!bounds.HasValue)
        {
            return null;
        }

        // Check all touches for one matching the criteria.
        foreach(Touch touch in Input.touches)
        {
            if(touch.phase != TouchPhase.Ended &&
               touch.phase != TouchPhase.Canceled &&
               Contains(bounds.Value, GetTouchPosition(touch)))
            {
                return touch;
            }
        }

        // Not a new press on a GUIItem.
        return null;
    }

    Touch? FindTouch(int fingerId, Rect? bounds, ref bool inside)
    {
        if(!bounds.HasValue)
        {
            return null;
        }

        // Are we checking our finger?
        foreach(Touch touch in Input.touches)
        {
            if(touch.fingerId == fingerId)
            {
                // Found it - check if it's in same GUIItem.
                inside = Contains(bounds.Value, GetTouchPosition(touch));

                // If we're not releasing, we're fine.
                if(touch.phase != TouchPhase.Ended &&
                   touch.phase != TouchPhase.Canceled)
                {
                    if(inside)
                    {
                        return touch;
                    }
                }

                // Released, or moved outside - treated as clicking.
                return null;
            }
        }

        // Touch release lost - treated as clicking in same GUIItem.
        return null;
    }

    InteractionType ProcessTouches(Rect? bounds)
    {
        if(_interaction != InteractionType.None)
        {
            _previousInteraction = _interaction;
        }

        // Is this a new touch?
        Touch? t = null;

        if(_fingerId == -1)
        {
            _touchCancelled = false;

            // Start the touch.
            t = FindNewTouch(bounds);

            if(t != null)
            {
                _currentPosition = GetTouchPosition(t.Value);
                _fingerId = t.Value.fingerId;
                return OneShotInteraction(InteractionType.Press);
            }
        }
        else
        {
            // Continue the touch.
            _touchInside = false;
            t = FindTouch(_fingerId, bounds, ref _touchInside);

            if(t != null)
            {
                if(_touchCancelled)
                {
                    return OneShotInteraction(InteractionType.Leave);
                }

                _currentPosition = GetTouchPosition(t.Value);
                return InteractionType.Held;
            }
            else
            {
                _fingerId = -1;

                if(_touchInside && !_touchCancelled)
                {
                    return OneShotInteraction(InteractionType.Release);
                }
                else
                {
                    return OneShotInteraction(InteractionType.Leave);
                }
            }
        }

        return InteractionType.None;
    }

    InteractionType OneShotInteraction(InteractionType current)
    {
        if(_previousInteraction == current)
        {
            return InteractionType.None;
        }

        return current;
    }

    void ProcessDrag()
    {
        Vector2 delta = _currentPosition - _pressPosition;

        if(_guiObject.anchor.right)
        {
            delta.x = -delta.x;
        }

        if(_guiObject.anchor.bottom)
        {
            delta.y = -delta.y;
        }

        IGUIObject parentNeuron = _guiObject.getParent() as IGUIObject;

        Rect r = _guiObject.screenBounds;
        Rect p = parentNeuron.screenBounds;
        float hMax = p.width - r.width;
        float vMax = p.height - r.height;

        float newX = _pressXOffset + delta.x;
        float newY = _pressYOffset + delta.y;

        float clampedNewX = Mathf.Clamp(newX, 0f, hMax);
        float clampedNewY = Mathf.Clamp(newY, 0f, vMax);

        _guiObject.bounds.xoffset = clampedNewX;
        _guiObject.bounds.yoffset = clampedNewY;

        _guiObject.setValue("dragOverflowX", Mathf.Abs(newX - clampedNewX));
        _guiObject.setValue("dragOverflowY", Mathf.Abs(newY - clampedNewY));
    }

    public void SetEditorObject(GUIEd_Object editorObject)
    {
        _editorObject = editorObject;
    }

    InteractionType ProcessMouse(Rect? bounds)
    {
        _previousInteraction = _interaction;
        int buttonDown = _mouseButton;
        _mouseButton = MOUSE_NONE;

        Vector2 scrollOffset = Vector2.zero;

        if(_clippingArea != null && _clippingArea.cursorIsInsideArea)
        {
            scrollOffset = _clippingArea.inputPositionOffset;
        }

        _currentPosition = new Vector2(Input.mousePosition.x, Facades<GUILayoutFacade>.Instance.ScreenHeight - Input.mousePosition.y) + scrollOffset;

        if(!(bounds.HasValue && Contains(bounds.Value, _currentPosition)))
        {
            if(_heldOutside == MOUSE_NONE)
            {
                if(_previousInteraction == InteractionType.Held && !Input.GetMouseButtonUp(buttonDown))
                {
                    _heldOutside = buttonDown;
                }
            }
            else if(_heldOutside == MOUSE_RIGHT && Input.GetMouseButtonUp(MOUSE_RIGHT))
            {
                _heldOutside = MOUSE_NONE;
            }
            else if(_heldOutside == MOUSE_LEFT && Input.GetMouseButtonUp(MOUSE_LEFT))
            {
                _heldOutside = MOUSE_NONE;
            }

            if(_over)
            {
                _over = false;

                if(_releaseOutside)
                {
                    return InteractionType.Release;
                }

                return InteractionType.Leave;
            }

            _over = false;
            return InteractionType.None;
        }

        int oldHeldOutside = _heldOutside;
        _heldOutside = MOUSE_NONE;

        if(Input.GetMouseButtonDown(MOUSE_LEFT) || oldHeldOutside == MOUSE_LEFT)
        {
            _over = true;
            _mouseButton = MOUSE_LEFT;
            return InteractionType.Press;
        }

        if(_previousInteraction == InteractionType.Press || _previousInteraction == InteractionType.Held)
        {
            if(buttonDown == MOUSE_LEFT && Input.GetMouseButtonUp(MOUSE_LEFT))
            {
                _over = false;
                _mouseButton = MOUSE_LEFT;
                return InteractionType.Release;
            }
        }

        if(_previousInteraction == InteractionType.Press || _previousInteraction == InteractionType.Held)
        {
            if(buttonDown == MOUSE_LEFT && Input.GetMouseButton(MOUSE_LEFT))
            {
                _mouseButton = MOUSE_LEFT;
                return InteractionType.Held;
            }
        }

        if(Input.GetMouseButtonDown(MOUSE_RIGHT) || oldHeldOutside == MOUSE_RIGHT)
        {
            _over = true;
            _mouseButton = MOUSE_RIGHT;
            return InteractionType.Press;
        }

        if(_previousInteraction == InteractionType.Press || _previousInteraction == InteractionType.Held)
        {
            if(buttonDown == MOUSE_RIGHT && Input.GetMouseButtonUp(MOUSE_RIGHT))
            {
                _over = false;
                _mouseButton = MOUSE_RIGHT;
                return InteractionType.Release;
            }
        }

        if(_previousInteraction == InteractionType.Press || _previousInteraction == InteractionType.Held)
        {
            if(buttonDown == MOUSE_RIGHT && Input.GetMouseButton(MOUSE_RIGHT))
            {
                _mouseButton = MOUSE_RIGHT;
                return InteractionType.Held;
            }
        }

        if(!_over)
        {
            _over = true;
            return InteractionType.Over;
        }

        return InteractionType.None;
    }

    internal class Events
    {
        GUIInputButton _button;

        Synapse _onOver;
        Synapse _onLeave;
        Synapse _onPress;
        Synapse _onRelease;
        Synapse _onHeld;

        internal Events(GUIInputButton button)
        {
            _button = button;

            _onOver    = _button.tryGetChild("onOver") as Synapse;
            _onLeave   = _button.tryGetChild("onLeave") as Synapse;
            _onPress   = _button.tryGetChild("onPress") as Synapse;
            _onRelease = _button.tryGetChild("onRelease") as Synapse;
            _onHeld    = _button.tryGetChild("onHeld") as Synapse;
        }

        public void SetStateVis(GUIEd_Object state, bool vis)
        {
            if(state != null && state != _button._editorObject)
            {
                state._object.active = vis;
            }
        }

        internal void Trigger(GUIInputButton.InteractionType interactionType)
        {
            SetStateVis(_button._editorObject.onPressState, false);
            SetStateVis(_button._editorObject.onReleaseState, false);
            SetStateVis(_button._editorObject.onHeldState, false);
            SetStateVis(_button._editorObject.onOverState, false);
            SetStateVis(_button._editorObject.onLeaveState, false);

            switch(interactionType)
            {
                case GUIInputButton.InteractionType.None:
                break;

                case GUIInputButton.InteractionType.Press:
                    SetStateVis(_button._editorObject.onPressState, true);
                    if(_button._editorObject.onPressSignals != null)
                    {
                        _button._editorObject.onPressSignals.SendSignals(_button._editorObject);
                    }
                    Send(_onPress);
                break;

                case GUIInputButton.InteractionType.Release:
                    SetStateVis(_button._editorObject.onReleaseState, true);
                    if(_button._editorObject.onReleaseSignals != null)
                    {
                        _button._editorObject.onReleaseSignals.SendSignals(_button._editorObject);
                    }
                    Send(_onRelease);
                break;

                case GUIInputButton.InteractionType.Held:
                    SetStateVis(_button._editorObject.onHeldState, true);
                    if(_button._editorObject.onHeldSignals != null)
                    {
                        _button._editorObject.onHeldSignals.SendSignals(_button._editorObject);
                    }
                    Send(_onHeld);
                break;

                case GUIInputButton.InteractionType.Over:
                    SetStateVis(_button._editorObject.onOverState, true);
                    if(_button._editorObject.onOverSignals != null)
                    {
                        _button._editorObject.onOverSignals.SendSignals(_button._editorObject);
                    }
                    Send(_onOver);
                break;

                case GUIInputButton.InteractionType.Leave:
                    SetStateVis(_button._editorObject.onLeaveState, true);
                    if(_button._editorObject.onLeaveSignals != null)
                    {
                        _button._editorObject.onLeaveSignals.SendSignals(_button._editorObject);
                    }
                    Send(_onLeave);
                break;
            }
        }

        void Send(Synapse synapse)
        {
            if(synapse != null)
            {
                synapse.Send();
            }
        }
    }
}
