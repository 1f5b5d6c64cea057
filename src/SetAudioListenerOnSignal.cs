/*
 * Exposes an inspector flag and an OnSignal handler whose body takes no action.
 */
using UnityEngine;

public class SetAudioListenerOnSignal  : MonoBehaviour 
{
	public bool useInternalListener = true;

	void OnSignal()
	{
	}
}
