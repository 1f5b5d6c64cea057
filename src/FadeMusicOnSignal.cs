/*
 * On an OnSignal message, fades the music out over fadeTime seconds.
 */
using UnityEngine;

public class FadeMusicOnSignal : MonoBehaviour 
{

	public float fadeTime = 1.0f;
	
	void OnSignal () 
	{
		Debug.Log("Fade out");
		if(SoundManager.Instance != null)
		{
			SoundManager.Instance.FadeMusicOut(fadeTime);
		}
	}
}
