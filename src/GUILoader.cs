/*
 * Checks the node tree that an XML load produced and keeps its top node as Root. Under a ui object
 * parent the top node must be a ui object that is not a screen dock; under any other parent it
 * must be a screen dock; a tree failing either rule is killed and Root cleared.
 */
using DeepThought;
using UnityEngine;

/// <summary>
/// Loads an XML document of type ScreenDock into the GUILoader.
/// Utilises XMLLoader to do most of the work.
/// </summary>
public class GUILoader : XMLLoader
{
    public GUILoader(Neuron parent, CreationParameters parameters)
        : base(parent, parameters)
    {
    }

    public bool Active
    {
        get { return getBoolean("isActive"); }
    }

    public string Name
    {
        get { return getName(); }
    }

    public IGUIObject Root
    {
        get { return _root; }
    }

    private IGUIObject _root;

    protected override void HandleLoadComplete(Neuron parent, Neuron child)
    {
        _root = child as IGUIObject;
        if (_root == null)
        {
            Debug.LogWarning("Could not add loaded GUI. Root node must be a ui object");
            Clear();
            return;
        }

        if (parent is IGUIObject)
        {
            if (_root is GUIScreenDock)
            {
                Debug.LogWarning("Could not add loaded GUI. Root node must NOT be a screen dock if parent IS a ui object");
                Clear();
                return;
            }
        }
        else
        {
            if (!(_root is GUIScreenDock))
            {
                Debug.LogWarning("Could not add loaded GUI. Root node must be a screen dock if parent is NOT a ui object.");
                Clear();
                return;
            }
        }

        // When the loader's "isActive" boolean is false, the loaded root starts inactive;
        // otherwise its active state is left as built.
        if (!Active)
            _root.active = false;
    }

    /// <summary>
    /// Kills the root neuron and forgets it; a second call does nothing.
    /// </summary>
    public void Clear()
    {
        if (_root != null)
        {
            (_root as Neuron).kill();
            _root = null;
        }
    }
}
