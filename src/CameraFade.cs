/*
 * Animates visibility from its current value to 0 or 1 over fadeTime real seconds, after an
 * optional delay, and can fire a one-shot callback when the fade ends. A request that arrives
 * while a fade is running is ignored, except that FadeOut with a callback cancels a running
 * fade-in.
 */
using UnityEngine;

public class CameraFade : MonoBehaviour {
	public float visibility = 1.0f;
	public float fadeTime = 0.5f;
	public Material screenFadeMaterial;
	
	private float _animTime;
	private float _targetVisibility;
	private float _startVisibility;
	private bool _animate;
	
	public delegate void OnFadeCompleteCallback();
	private OnFadeCompleteCallback _callbackDelegate;
	
	public void FadeIn( float wait )
	{
		if(_animate == true)
			return;
		
		// Real time is used so that the delay and the fade still advance when the time scale is
		// zero.
		_animTime = Time.realtimeSinceStartup + wait;
		_startVisibility = visibility;
		_targetVisibility = 1.0f;
		_animate = true;
	}
	
	public bool IsFading()
	{
		return _animate;
	}
	
	public void FadeOut (float wait, OnFadeCompleteCallback onCompleteCallback)
	{
		// If a fade-out is already running, it keeps going, and it fires this new callback when it
		// finishes.
		if(_animate == true && _targetVisibility == 1.0f)
			_animate = false;
		
		_callbackDelegate = onCompleteCallback;
		FadeOut(wait);
	}
	
	public void FadeOut( float wait )
	{
		if(_animate == true)
			return;
		
		_animTime = Time.realtimeSinceStartup + wait;
		_startVisibility = visibility;
		_targetVisibility = 0.0f;
		_animate = true;
	}

	private void Update()
	{
		if( !_animate )
			return;
		
		if( Time.realtimeSinceStartup < _animTime)
			return;
		
		// E.g. with fadeTime 0.5, at 0.25 s in t is 0.5 and visibility is halfway; Lerp clamps t
		// above 1.
		float t = (Time.realtimeSinceStartup - _animTime) / fadeTime;
		visibility = Mathf.Lerp(_startVisibility, _targetVisibility, t );
		
		if(t >= 1.0f)
		{
			visibility = _targetVisibility;
			_animate = false;
			
			if(_callbackDelegate != null)
			{
				// The delegate is cleared before the call, so a callback that starts another fade
				// with a callback is not wiped.
				OnFadeCompleteCallback callback = _callbackDelegate;
				_callbackDelegate = null;
				callback();
			}
		}
	}

}
