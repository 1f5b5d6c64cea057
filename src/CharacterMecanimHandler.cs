/*
 * Drives the Animator on the same GameObject from gameplay requests: callers set motion speed and
 * angle, layer weights and flags (one-shot id, hit reaction, death, bespoke looping id), and
 * Update clamps them and forwards them to animator parameters every frame. Update also clears the
 * hit and one-shot parameters once their named transitions are running, and eases the firing and
 * special layer weights toward the requested values. The torso transform turns toward lookAt, or
 * toward the body's forward when there is none, and during death LateUpdate blends it by the
 * state's progress. For shot sync, StartTrackingFireTimes sets a baseline and each
 * IsAnimationReadyToFire call reports whether the firing layer's time crossed a configured shot
 * time since the previous call. Awake must run first, as it caches the Animator and the layer
 * indices.
 */
using UnityEngine;
public class CharacterMecanimHandler : MonoBehaviour {
	/// <summary>
	/// Returns only the fractional part of the base layer's normalized time, so a looping state on
	/// its third pass at 2.3 reads 0.3.
	/// </summary>
	public float							_pGetAnimTime(){return _animator.GetCurrentAnimatorStateInfo( 0 ).normalizedTime % 1.0f;}
#region Editor serialized
	public Transform    					controllableTransform;
	public Transform    					lookAt;
	public float        					controllableTransformSmoothing = 0.1f;
	/// <summary>
	/// Normalised times, from 0 to 1, in the firing layer's current state at which a shot should go
	/// off; null or empty turns sync off, and IsAnimationReadyToFire then always returns true.
	/// </summary>
	public float[]      					firingAnimationShotTimes;
	/// <summary>
	/// Nonzero values are pushed to "OneShotAnim" on every Update; 0 means no one-shot.
	/// </summary>
	public int								triggerOneShotAnimation;
	public bool								usesBespokeLoopingAnims;
	public int								triggerBespokeLoopingAnim;
	/// <summary>
	/// One-frame latch: Update forwards it to "HitReaction" and clears it at once.
	/// </summary>
	public bool								hitReaction;
	/// <summary>
	/// Stays set until Reset; it stops look tracking in Update and switches on the death blend in
	/// LateUpdate.
	/// </summary>
	public bool								deathAnim;
	public bool								debugFiringTimes;
#endregion
#region Public 'pixie dust'
	public bool                 			_pHasCoontrollableTransform		{ get {return controllableTransform != null;} }
	public Transform            			_pLookOrigin					{ get {return controllableTransform;} }
	public float                			_pMotionSpeed					{ set {_motionSpeed = value;} }
	public float                			_pMotionAngle					{ set {_animAngle = value;} }
	/// <summary>
	/// The getter returns the eased weight actually applied, and the setter only sets the target
	/// that UpdateFiringLayer moves toward.
	/// </summary>
	public float                			_pFireLayerWeight				{
		get {return _firingLayerWeightActual;}
		set {_firingLayerWeightRequested = value;}
	}
	public float                			_pSpecialLayerWeight			{
		get {return _specialLayerWeightActual;}
		set {_specialLayerWeightRequested = value;}
	}
#endregion
#region Magic parameter names
    private const string     				FIRING_LAYER_NAME				= "FiringLayer";
    private const string     				SPECIAL_CASE_LAYER_NAME			= "SpecialCaseLayer";
    int										movementStateNameHash;
#endregion
#region Firing animation control
	private const float						_cFireLayerTweenTime			= 0.5f;
	/// <summary>
	/// Stays 0 when no layer is named FiringLayer, so the weight and time calls then act on layer
	/// 0.
	/// </summary>
	int										firingLayer;
	/// <summary>
	/// Set by TriggerOneShot and cleared by Update once the id is forwarded; the EnterOneShot
	/// transition zeroes the id only while this is false.
	/// </summary>
	bool									oneShotRequested;
	/// <summary>
	/// -1 means no layer named SpecialCaseLayer was found, and UpdateSpecialLayer then does
	/// nothing.
	/// </summary>
	int 									specialLayer					= -1;
#endregion
#region Member data
    Animator    							_animator;
    Vector3     							_controllableTransformDefaultOrientation;
    /// <summary>
    /// Firing layer time, wrapped into 0..1, at the previous readiness check; this is the start of
    /// the window tested for crossings.
    /// </summary>
    float       							_lastFiringShotSample;
	float       							_firingLayerWeightActual;
	float       							_firingLayerWeightRequested;
	float       							_specialLayerWeightActual;
	float       							_specialLayerWeightRequested;
    float       							_motionSpeed;
    float       							_animAngle;
#endregion
#region Public Interface
	//Main
	void Awake()
	{
		_animator = GetComponent<Animator>();
		
		if( _animator )
		{
			
			int _layerIterationCount		= _animator.layerCount;
			// If several layers share a name, the last matching index wins.
			for( int i = 0; i < _layerIterationCount; ++i )
			{
				if( _animator.GetLayerName( i ) == FIRING_LAYER_NAME )
				{
					firingLayer				= i;
				}
				
				if( _animator.GetLayerName( i ) == SPECIAL_CASE_LAYER_NAME )
				{
					specialLayer			= i;
				}
				
			}
			
		}
		
		if( controllableTransform != null )
		{
			_controllableTransformDefaultOrientation	= controllableTransform.forward; //the direction the mech starts looking
		}
		
		movementStateNameHash				= Animator.StringToHash( "Axial Style" );
	}
	#region Look At
	public void SetLookAt( Transform lookTransform )	{lookAt = lookTransform;}
	#endregion
	#region Trigger States
	public void TriggerOneShot( int id )
	{
		triggerOneShotAnimation				= id;
		oneShotRequested					= true;
	}
	/// <summary>
	/// Skips the request while the base layer is blending, so a one-shot does not replace a
	/// transition that is still in progress.
	/// </summary>
	public void TriggerOneShotIfNotInTransition( int id )
	{
		if( !_animator.IsInTransition( 0 ) )
		{
			TriggerOneShot( id );
		}
	}
	/// <summary>
	/// Any base-layer state without the "Move" tag counts as a one-shot. During a transition the
	/// destination state is checked instead, unless includeTransition makes any transition count.
	/// </summary>
	public bool IsPlayingOneShotAnim( bool includeTransition = false )
	{
		if( _animator == null )
		{
			return false; //no animator
		}
		
		if( !_animator.IsInTransition(0 ) )
		{
			AnimatorStateInfo _stateInfo = _animator.GetCurrentAnimatorStateInfo(0);
			if( _stateInfo.IsTag("Move") )
			{
				return false;
			}
		}
		else
		{
			if( includeTransition )
			{
				return true;
			}
			AnimatorStateInfo _stateInfo = _animator.GetNextAnimatorStateInfo(0);
			if( _stateInfo.IsTag("Move") )
			{
				return false;
			}
		}
		return true;
	}
	public bool UsesFiringAnimationSync()
	{
		return !( firingAnimationShotTimes == null || firingAnimationShotTimes.Length == 0 );
	}
	public void StartTrackingFireTimes()
	{
		if( firingAnimationShotTimes == null || firingAnimationShotTimes.Length == 0 )
		{
			return;
		}
		
		// Records the current time as the baseline, so the first readiness check does not count
		// shot times passed before tracking started.
		_lastFiringShotSample		= Mathf.Repeat( _animator.GetCurrentAnimatorStateInfo( firingLayer ).normalizedTime, 1.0f );
	}
	public bool IsAnimationReadyToFire()
	{
		if( firingAnimationShotTimes == null || firingAnimationShotTimes.Length == 0 )
		{
			return true;
		}
		
		float	_currentTime		= Mathf.Repeat( _animator.GetCurrentAnimatorStateInfo( firingLayer ).normalizedTime, 1.0f ); //the repeat is to prevent looping anims failing when looping over 1
		float	_wrapTime			= 0.0f;
		// Detects a loop wrap. With a last sample of 0.9 and a current time of 0.1, _wrapTime
		// becomes 0.9 and the window restarts at 0. A shot at 0.95 then fires through the wrap
		// test, and a shot at 0.05 fires through the range test.
		if( _currentTime < _lastFiringShotSample )
		{
			_wrapTime				= _lastFiringShotSample;
			_lastFiringShotSample	= 0.0f;
		}
		
		bool 	_shouldFire 		= false;
		for( int i = 0; i < firingAnimationShotTimes.Length; ++i )
		{
			if( _lastFiringShotSample <= firingAnimationShotTimes[ i ] && _currentTime >= firingAnimationShotTimes[ i ] ) //fire if the timing range is crossed
			{
				_shouldFire			= true;
				break;
			}
			
			if( _wrapTime != 0.0f && _wrapTime <= firingAnimationShotTimes[ i ] ) //if we have looped we need to catch any firing points after the last sample
			{
				_shouldFire			= true;
				break;
			}
		}
		
		// Every call moves the window forward, so calling this only once per frame keeps each
		// crossing from being tested again.
		_lastFiringShotSample		= _currentTime;
		return _shouldFire;
	}
	public void TriggerHitReaction()
	{
		hitReaction					= true;
	}
	public void TriggerBespokeLoopingAnim( int id )
	{
		triggerBespokeLoopingAnim 	= id;
	}
	public void Die()
	{
		deathAnim					= true;
	}
	/// <summary>
	/// True only after Die, once the base layer is not transitioning and its current state has
	/// reached normalized time 1; it does not check which state that is.
	/// </summary>
	public bool IsDeathAnimComplete()
	{
		if( !deathAnim )
		{
			return false;
		}
		if( !_animator.IsInTransition( 0 ) )
		{
			AnimatorStateInfo _stateInfo = _animator.GetCurrentAnimatorStateInfo(0);
			if( _stateInfo.normalizedTime >= 1.0f )
			{
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// The actual layer weights are not reset; they ease back to zero over the following Updates.
	/// Unity's editor also calls a method named Reset when the component is reset in the Inspector.
	/// </summary>
	public void Reset()
	{
		deathAnim					= false;
		hitReaction					= false;
		_animAngle					= 0.0f;
		_motionSpeed				= 0.0f;
		_firingLayerWeightRequested	= 0.0f;
		_specialLayerWeightRequested= 0.0f;
		triggerOneShotAnimation		= 0;
		triggerBespokeLoopingAnim	= 0;
	}
	
	
	#endregion
#endregion
#region Main Update
    void Update()
    {
        //sanity checking
        if( _animator == null )
        {
            return;
        }

        // Warns on every frame while no controller is assigned.
        if( _animator.runtimeAnimatorController == null )
        {
            Debug.LogWarning( "Missing RuntimeAnimator on: " + gameObject.name );
            return;
        }

        // Clamping here means the write-only setters accept any value; for example, a speed of 1.4
        // is sent as 1.
        _animAngle									= Mathf.Clamp( _animAngle, 0.0f, 360.0f );
        _motionSpeed								= Mathf.Clamp( _motionSpeed, 0.0f, 1.0f );

        //forward all the data we need
        _animator.SetFloat( "MotionSpeed", _motionSpeed );

        //turn the torso towards the look target
        if( controllableTransform != null )
        {
            if( !deathAnim )
			{
				if( lookAt != null )
	            {
	                Vector3 _lookPos						= lookAt.position - controllableTransform.position;
	                _lookPos.Normalize();

	                // The lerp factor is deltaTime times the smoothing. At 0.1 and about 30 fps
	                // each frame covers roughly 0.33% of the remaining gap, so turning is gradual.
	                controllableTransform.forward					= Vector3.Lerp( controllableTransform.forward, _lookPos, Time.deltaTime * controllableTransformSmoothing );
	            }
				else
				{
	                // With no target, the rest direction follows the body's current forward each
	                // frame, so the torso drifts back to face where the body faces.
	                _controllableTransformDefaultOrientation		= transform.forward;
	                controllableTransform.forward					= Vector3.Lerp( controllableTransform.forward, _controllableTransformDefaultOrientation, Time.deltaTime * controllableTransformSmoothing );
	            }
			}
        }

        //forward any triggers we may have, this gives us a single update of latency allowing transitions to complete
        if( hitReaction )
        {
            _animator.SetBool( "HitReaction", true );
            hitReaction												= false;
        }
        // The id is re-sent every frame while it is nonzero. Clearing oneShotRequested here lets
        // the EnterOneShot check below zero it once that transition runs, so the one-shot does not
        // retrigger.
        if( triggerOneShotAnimation != 0 )
        {
            _animator.SetInteger( "OneShotAnim", triggerOneShotAnimation );
            oneShotRequested										= false;
        }
        // Sent every frame, so Reset also clears the animator's death parameter.
        _animator.SetBool( "DeathAnim", deathAnim );


        //clear out active codes when state transitions are fully completed
        if( _animator.IsInTransition( 0 ) )
        {
            AnimatorTransitionInfo transitionInfo					= _animator.GetAnimatorTransitionInfo( 0 );

            // The names are the transition names set in the controller; clearing the parameter
            // during the transition stops the state from being entered again.
            if( transitionInfo.IsUserName( "EnterHitReaction" ) )
            {
                _animator.SetBool( "HitReaction", false );
            }
            else if( transitionInfo.IsUserName( "EnterOneShot" ) )
            {
                //if we -were- on an anim, but requested it not to be, kill it here
                if( !oneShotRequested )
                {
                    triggerOneShotAnimation							= 0;
                    _animator.SetInteger( "OneShotAnim", 0 );
                }
            }
        }

        if( usesBespokeLoopingAnims )
        {
            // Sent every frame, including 0, so clearing the id stops the looping anim.
            _animator.SetInteger( "BespokeLoopingAnim", triggerBespokeLoopingAnim );
        }
        _animator.SetFloat( "MotionAngle", _animAngle );

        // Layer weights are updated last, after every parameter for this frame is set.
        UpdateFiringLayer();
        UpdateSpecialLayer();


    }
#endregion
#region Look Slerp To Death
    void LateUpdate()
    {
        // Runs after animation. The lerp goes from the look direction at time 0 toward the
        // transform's current forward at time 1, so early in the death state the torso still faces
        // the target and then gives way.
        if( deathAnim && controllableTransform != null && lookAt != null )
        {
            AnimatorStateInfo _stateInfo;
            // During a transition the destination state's time is used, so the blend follows the
            // death state being entered.
            if( _animator.IsInTransition( 0 ) )
            {
                _stateInfo          = _animator.GetNextAnimatorStateInfo( 0 );
            }
            else
            {
                _stateInfo          = _animator.GetCurrentAnimatorStateInfo( 0 );
            }
            
            Vector3 _lookPos        = lookAt.position - controllableTransform.position;
            _lookPos.Normalize();
            controllableTransform.forward   = Vector3.Lerp( _lookPos, controllableTransform.forward, _stateInfo.normalizedTime );
        }
    }
#endregion
#region Private Interface
    void UpdateSpecialLayer()
    {
        if( specialLayer == -1 )
        {
            return;
        }

        _specialLayerWeightRequested= Mathf.Clamp( _specialLayerWeightRequested, 0.0f, 1.0f );

        if( _specialLayerWeightActual != _specialLayerWeightRequested )
        {
            // Rate-limited easing: each frame moves at most 2 × deltaTime, so going from 0 to 1
            // takes 0.5 s; at a deltaTime of 0.033 the step is 0.066.
            float _delta            = _specialLayerWeightRequested - _specialLayerWeightActual;
            const float _cTweenTime = 2.0f;
            float _timeFactor       = _cTweenTime * Time.deltaTime;
            _specialLayerWeightActual += Mathf.Clamp( _delta, -_timeFactor, _timeFactor );
        }
        _specialLayerWeightActual   = Mathf.Clamp( _specialLayerWeightActual, 0.0f, 1.0f );
        _animator.SetLayerWeight( specialLayer, _specialLayerWeightActual );
    }
    #region Firing Layer Control
    /// <summary>
    /// Same easing as the special layer, but it always runs, even when firingLayer stayed at its
    /// default of 0.
    /// </summary>
    void UpdateFiringLayer()
    {
        _firingLayerWeightRequested = Mathf.Clamp( _firingLayerWeightRequested, 0.0f, 1.0f );

        if( _firingLayerWeightActual != _firingLayerWeightRequested )
        {

            float _delta            = _firingLayerWeightRequested - _firingLayerWeightActual;
            const float _cTweenTime = 2.0f;
            float _timeFactor       = _cTweenTime * Time.deltaTime;
            _firingLayerWeightActual += Mathf.Clamp( _delta, -_timeFactor, _timeFactor );

        }
        _firingLayerWeightActual 	= Mathf.Clamp( _firingLayerWeightActual, 0.0f, 1.0f );
        _animator.SetLayerWeight( firingLayer, _firingLayerWeightActual );
    }
	#endregion
#endregion
	/// <summary>
	/// Does nothing before Awake or when there is no Animator.
	/// </summary>
	public void SetAnimationFloat(string paramName, float value)
	{
		if (_animator == null)
		{
			return;
		}

		_animator.SetFloat(paramName, value);
	}
}
