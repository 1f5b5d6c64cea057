/*
 * On Awake, starts the named looping world sound attached to this object when a sound manager
 * exists.
 */
using UnityEngine;

public class AttachLoopingSound : MonoBehaviour 
{
	public string soundToAttach;
	// Use this for initialization
	void Awake () 
	{
		Debug.Log("attach");
		if(SoundManager.Instance != null)
		{
			SoundManager.Instance.PlayLooping3DSound(soundToAttach, this.transform);
		}
	}
}
