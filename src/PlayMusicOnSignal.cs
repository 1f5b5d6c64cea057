/*
 * On an OnSignal message, starts soundName as music, restarting it if already playing.
 */
using UnityEngine;

public class PlayMusicOnSignal : MonoBehaviour 
{
	public string soundName;
	void OnSignal () 
	{
		if(SoundManager.Instance != null)
		{
			SoundManager.Instance.PlayMusic(soundName);
		}
	}
}
