/*
 * Keeps a cached Vector2 in step with the node's x and y children. It is rebuilt on construction
 * and on every change notification, except while vector is being set.
 */
using UnityEngine;

using DeepThought;

public class GUIVector2: Neuron
{	
    #region Members	
	Vector2	_vector;
	bool	_refreshEnabled = true;
	#endregion
	
	#region Properties
    public	Vector2 vector {	get { return _vector;}
								set { SetVectorValue(value); }}
    public	float	x {			get { return _vector.x;} 
								set { setValue("x", value);}}
    public	float	y {			get { return _vector.y;} 
								set { setValue("y", value);}}
	#endregion
    
   	public GUIVector2(Neuron parent, CreationParameters parameters) : base(parent, parameters) 
    {
		RefreshVectorValue();
	}
 
	#region Implementation
    private void SetVectorValue(Vector2 value) 
    {
		// Suppresses the onChange refresh so the cache is not rebuilt after only x has changed.
		// The final assignment then stores the whole value once.
		_refreshEnabled = false;
    	x = value.x;
    	y = value.y;
		_refreshEnabled = true;
		_vector = value;
    }
    
    private void RefreshVectorValue() 
    {
    	_vector = new Vector2((float)getNumber("x"), (float)getNumber("y"));
    }

	// callbacks reimplmented from Neuron
	public override bool onChange(string changePath)
	{
		if (_refreshEnabled)
		{
			RefreshVectorValue();
		}
		return false;
	}
	#endregion
}
