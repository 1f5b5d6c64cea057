/*
 * Calls whatever delegate is assigned on every Unity OnGUI event, so code outside this component
 * can draw immediate-mode GUI; with none assigned, it does nothing.
 */
using UnityEngine;

// OnGUIForwarder has no need to know what it forwards to and will just call the delegate every OnGui call
public class OnGUIForwarder : MonoBehaviour
{
	// Define a delegate type named onGUIFunction with the structure of the function to re-direct.
	public delegate void OnGUIFunction();
	
	// Declare an instance of this delegate.
	public OnGUIFunction onGUIFunctionToForwardTo;
	
	public void OnGUI()
	{
		if (onGUIFunctionToForwardTo!= null)
			onGUIFunctionToForwardTo();
	}		
}
