using System.Security;
using UnityEngine;
using DeepThought;

/// <summary>
/// One element of a screen, as the scene holds it: a component on a GameObject under the screen's GUIEd_Screen
/// (elements nest like their GameObjects). It keeps the element's layout, text, colours, image and button set-up;
/// Refresh makes its GUIObject neuron under the screen's dock (or its parent element's GUIObject) and, when the
/// element sends signals, a button neuron bound to it. While its GameObject is active it ticks the element's
/// buttons and draggers and redraws the element when its text id or its place changes.
/// </summary>
public class GUIEd_Object : MonoBehaviour
{
	public enum ButtonMask { Rectangle, Ellipse }

	#region Members
	public GUIObject _object;
	public GUIEd_Object parent;

	// layout, read and written through GUIRect and GUIAnchor (see GUIObject for how they place the element)
	public float xoffset, yoffset, width, height;
	public bool left = true, top = true, right, bottom;
	public float lockratio;
	public GUIAnchor.LockAspect lockaspect;
	public AnchorMode anchorModeH, anchorModeV;

	// corner colours, read and written through GUIVertexColours
	public Color topLeft = new Color(1f, 1f, 1f, 1f), topRight = new Color(1f, 1f, 1f, 1f);
	public Color bottomLeft = new Color(1f, 1f, 1f, 1f), bottomRight = new Color(1f, 1f, 1f, 1f);

	// image
	public Texture image;
	public float imagerot;

	// text
	public string textid;
	public FontPack fontPack;
	public GUIObjectTextData.Alignment textalign;
	public GUIObjectTextData.Anchor textanchor;
	public GUIObjectTextData.Fitting textfitting;
	public float textscale = 1f;
	public bool textscaleAsPercentage;
	public float textrotation;
	public float lineheight = 1f;
	public bool wordwrap;

	// button
	public bool isInteractive = true;
	public ButtonMask buttonMask;
	public float ellipseMaskPercent = 100f;
	public GUIEd_Object onPressState, onReleaseState, onHeldState, onOverState, onLeaveState;
	public SignalSender onPressSignals, onReleaseSignals, onHeldSignals, onOverSignals, onLeaveSignals;

	private string _overrideLocalisationRoot;
	#endregion

	#region Properties
	/// A localisation root for this element's text in place of its screen's.
	public string _pOverrideLocalisationRoot
	{
		get { return _overrideLocalisationRoot; }
		set
		{
			if (_overrideLocalisationRoot != value)
			{
				_overrideLocalisationRoot = value;
				if (_object != null)
				{
					_object.OnLocalisationRootChanged();
				}
			}
		}
	}
	#endregion

	#region Implementation
	/// Makes (once) this element's GUIObject under parentNeuron, with a button when it sends signals, and draws it.
	public void Refresh(Camera cam, Neuron parentNeuron)
	{
		GUIObject parentObject = parentNeuron as GUIObject;
		parent = parentObject != null ? parentObject.monoObject : null;

		if (_object != null && _object.Alive && _object.getParent() != parentNeuron)
		{
			_object.kill();
		}
		if (_object == null || !_object.Alive)
		{
			_object = parentNeuron.add(string.Format("<uiobj name=\"{0}\"/>", SecurityElement.Escape(name)), this) as GUIObject;
			if (HasSignals())
			{
				GUIInputButton button = _object.add("<button name=\"button\"/>") as GUIInputButton;
				button.SetEditorObject(this);
			}
		}
		if (!Application.isPlaying)
		{
			GUIEd_ExternalUpdater.Instance.Add(this);
		}
		_object.Refresh();
	}

	/// Shows or hides the element's object with everything under it.
	public void SetActive(bool active)
	{
		gameObject.SetActive(active);
	}

	/// The button's interaction changed (Press, Release, Held, Over, Leave): plays the element's clip of that name.
	public void ObjectStateChanged(string state)
	{
		if (animation != null && animation[state] != null)
		{
			animation.Play(state);
		}
	}

	public void PollBounds()
	{
		if (_object != null)
		{
			_object.onChange("bounds");
		}
	}

	public void PollImageProperties()
	{
		if (_object != null && image != null)
		{
			_object.CheckForImageData();
			_object.imageData.Initialise(false);
		}
	}

	public void PollVertexColors()
	{
		if (_object != null)
		{
			_object.RefreshColours();
		}
	}

	public void OnPlayAnimation(float speed)
	{
		if (animation == null)
		{
			return;
		}
		foreach (AnimationState state in animation)
		{
			state.speed = speed;
		}
		animation.Play();
	}

	/// How far the playing clip has got, 0 to 1.
	public float OnGetAnimParametric()
	{
		if (animation != null)
		{
			foreach (AnimationState state in animation)
			{
				if (animation.IsPlaying(state.name))
				{
					return state.normalizedTime;
				}
			}
		}
		return 0f;
	}

	public bool OnGetAnimPlaying()
	{
		return animation != null && animation.isPlaying;
	}

	public void OnRewindAnimation()
	{
		if (animation != null)
		{
			animation.Rewind();
		}
	}

	public void OnStopAnimation()
	{
		if (animation != null)
		{
			animation.Stop();
		}
	}

	private bool HasSignals()
	{
		return HasReceivers(onPressSignals) || HasReceivers(onReleaseSignals) || HasReceivers(onHeldSignals)
			|| HasReceivers(onOverSignals) || HasReceivers(onLeaveSignals);
	}

	private static bool HasReceivers(SignalSender signals)
	{
		return signals != null && signals.receivers != null && signals.receivers.Length > 0;
	}

	private void Update()
	{
		if (_object != null && _object.Alive)
		{
			_object.Tick();
		}
	}

	private void LateUpdate()
	{
		if (_object != null && _object.Alive)
		{
			_object.Poll();
		}
	}
	#endregion
}
