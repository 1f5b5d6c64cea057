using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DeepThought;

public class GUIEd_Object : MonoBehaviour
{
    public enum ButtonMask { Rectangle, Ellipse }
    public GUIObject _object;
    public GUIEd_Object parent;
    public string _pOverrideLocalisationRoot { get; set; }
    // layout / anchoring (read+written through GUIRect / GUIAnchor / GUIVertexColours wrappers)
    public float xoffset, yoffset, width, height;
    public bool left, top, right, bottom;
    public float lockratio;
    public GUIAnchor.LockAspect lockaspect;
    public AnchorMode anchorModeH, anchorModeV;
    public Color topLeft, topRight, bottomLeft, bottomRight;
    // content
    public string textid;
    public Texture image;
    public float imagerot;
    public bool isInteractive;
    // button
    public ButtonMask buttonMask;
    public float ellipseMaskPercent;
    public GUIEd_Object onPressState, onReleaseState, onHeldState, onOverState, onLeaveState;
    public SignalSender onPressSignals, onReleaseSignals, onHeldSignals, onOverSignals, onLeaveSignals;
    // text
    public FontPack fontPack;
    public GUIObjectTextData.Alignment textalign;
    public GUIObjectTextData.Anchor textanchor;
    public GUIObjectTextData.Fitting textfitting;
    public float textscale;
    public bool textscaleAsPercentage;
    public float textrotation;
    public float lineheight;
    public bool wordwrap;
    public void ObjectStateChanged(string state) { }
    public void OnPlayAnimation(float speed) { }
    public float OnGetAnimParametric() { return 0; }
    public bool OnGetAnimPlaying() { return false; }
    public void OnRewindAnimation() { }
    public void OnStopAnimation() { }
    public void PollBounds() { }
    public void PollImageProperties() { }
    public void PollVertexColors() { }
    public void Refresh(Camera cam, Neuron parent) { }
    public void SetActive(bool active) { }
}
