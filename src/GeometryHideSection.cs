/*
 * Fades target objects out when the trigger fires and fades them back in when every unit has left.
 * On trigger, the renderers switch to the transparent material and Update lerps their alpha from 1
 * to 0 over fadeTime, then disables them. On exit, the renderers are re-enabled and their alpha is
 * lerped from its current value up to 1, after which the opaque material is restored. The
 * renderers are collected once in Awake.
 */
using UnityEngine;
using System.Collections.Generic;


public class GeometryHideSection : TriggerBase {
	
	//----------------------------------------------------------------------------------------------
	
	public Material opaqueMaterial;
	public Material transparentMaterial;
	public GameObject[] targetObjects;
	public float fadeTime = 0.25f;
	
	//---------------------------------------------------------------------------------------
	private float _startTime;
	private float _lerpTarg;
	private float _lerpStart;
	private bool _fading;
	private MeshRenderer[] _renderers;

	
	//----------------------------------------------------------------------------------------------
	
	void Awake() {
	
		List<MeshRenderer> rends = new List<MeshRenderer>();

		for (int i=0; i<targetObjects.Length; i++) {
			// Only the first MeshRenderer found in each target's hierarchy is faded; a target
			// without one is skipped.
			MeshRenderer rend = targetObjects[i].GetComponentInChildren<MeshRenderer>();
			if (rend != null) {
				rends.Add(rend);
			}
		}
		_renderers = rends.ToArray();
	
	}
	
	
	//----------------------------------------------------------------------------------------------
	
	protected override void OnTrigger() {
		// A trigger during any fade, including a fade-in, is ignored.
		if (!_fading) {
			_startTime = Time.time;
			_lerpTarg = 0f;
			_lerpStart = 1f;
			_fading = true;
			for (int i=0; i<_renderers.Length; i++) {
				// Reading material later returns a per-renderer copy, so alpha changes do not
				// affect other objects that share the transparent material.
				_renderers[i].material = transparentMaterial;
			} // for
		} // if
	}
	
	
	//----------------------------------------------------------------------------------------------
	// Update
	
	protected override void Update() {
		base.Update();
		
		if (_renderers == null) {
			return;
		}
		
		// Fading needs both materials, so with either one missing nothing fades.
		if (opaqueMaterial == null) {
			return;
		}
		
		if (transparentMaterial == null) {
			return;
		}
		
		if (_fading) {
			float timeElapsed = Time.time - _startTime;
			float frac = timeElapsed / fadeTime;
			// Mathf.Lerp clamps frac, so overshoot stays in range; for example, 0.1 s into a 0.25
			// s fade-out gives alpha 0.6.
			float thisLerp = Mathf.Lerp(_lerpStart, _lerpTarg, frac);
			
			if (frac >= 1f) {
				// At the end, a fade-in restores the shared opaque material and a fade-out
				// disables the renderers.
				if (_lerpTarg == 1f) {
					for (int i=0; i<_renderers.Length; i++) {
						_renderers[i].sharedMaterial = opaqueMaterial;
					} // for				
				} else if (_lerpTarg == 0f) {
					for (int i=0; i<_renderers.Length; i++) {
						_renderers[i].enabled = false;
					} // for					
				} // if

				_fading = false;
			} else {
				for (int i=0; i<_renderers.Length; i++) {
					Color col = _renderers[i].material.GetColor("_Color");
					col.a = thisLerp;
					_renderers[i].material.SetColor("_Color", col);
				} // for
			} // if
		} // if
		
	}
	
	
	//----------------------------------------------------------------------------------------------
	// OnAllUnitExit
	
	protected override void OnAllUnitExit() {
	
		// Runs when idle or during a fade-out; an exit during a fade-in changes nothing.
		if (!_fading || _lerpTarg == 0f) {
		
			// A fade-out in progress hands its current alpha to the fade-in so there is no jump,
			// for example starting at 0.6 at 0.1 s of 0.25. From idle, the fade-in starts at 0.
			float currentLerp = _fading ? Mathf.Lerp(_lerpStart, _lerpTarg, (Time.time - _startTime) / fadeTime) : 0f;
		
			for (int i=0; i<_renderers.Length; i++) {
				// The renderers must be re-enabled because a completed fade-out disables them.
				_renderers[i].enabled = true;
			} // for
			
			_startTime = Time.time;
			_lerpTarg = 1f;
			_lerpStart = currentLerp;
			_fading = true;
			
		} // if
	
	}
}
