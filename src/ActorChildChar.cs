/*
 * A sub-actor built into a parent character that turns only about its local Y axis, within a set
 * angle range, toward its brain's target, while the parent takes its damage and carries its
 * position. Each instance adds itself to a shared static list in Awake, takes the next child id,
 * and leaves the list on destroy; the Find method scans that list by actor id. Start works out the
 * swing range and centre angle, caches the unrotated forward and right, then registers with the
 * parent actor reached through _parentCharacter. After a death it registers again on the next
 * enable, and it counts as alive only while that parent actor is alive.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActorChildChar : Actor
{
    /// <summary>
    /// When true, the cached forward and right vectors and the reported look direction are all
    /// negated.
    /// </summary>
    public bool  _forwardDirectionInverted = false;
    /// <summary>
    /// Local Y limits in degrees; Start centres the rotation on their midpoint and swings it by up
    /// to half their span.
    /// </summary>
    public Vector2 _yRotRange = Vector2.zero;

	public Character    _parentCharacter = null;

    private const float _cMoveLookDirAngle = 2.5f;

    /// <summary>
    /// Shared by every instance; ids only count up and are never handed out again after a destroy.
    /// </summary>
    private static int _nextIdActorChildChar = 0;
	private static List<ActorChildChar> _actorChildChars = new List<ActorChildChar>();

    private int _idActorChildChar;

    /// <summary>
    /// Set by OnDeath so that the next OnEnable registers with the parent actor again.
    /// </summary>
    private bool _needToRegisterOnUse = false;
    private float _midRotation = 0;
    private float _rotRange = 0;
    private float _currentRotation = 0;

	private Actor _parentActor = null;

    private Vector3 _originalForwardLocal;
    private Vector3 _originalRightLocal;
    /// <summary>
    /// Captured in Awake; Update puts the transform back to it whenever the parent hierarchy shifts
    /// it.
    /// </summary>
    private Vector3 _localPosition;
    private Vector3 _dummyVec;

    public static List<ActorChildChar> _pListActorChildChars
    {
        get { return (_actorChildChars); }
    }

	public int _pIdActorChildChar
	{
		get { return (_idActorChildChar); }
	}

	public override Vector3 _pLookOrigin
	{
		get { return (transform.position); }
	}

	public override bool _pIsAlive
	{
		get { return (_parentActor != null && _parentActor._pIsAlive); }
	}

	// we override the look at dir because we want it to always conform to the direction oure baked in child character actor is looking at
	// not as AI drives it but as animations etc drive the child
	public override  Vector3 _pLookAtDir
	{
		// Unit vector from the origin toward the look position, negated when the forward direction
		// is inverted.
		get { return (((_pLookAtPos - _pLookOrigin).normalized) * (_forwardDirectionInverted ? -1.0f : 1.0f)); }
		set { _pLookAtPos = _pLookOrigin + value.normalized * 5.0f; }          // if we try to set the look at direction we just set the look at pos a ways out along the look at possible
	}

    /// <summary>
    /// Returns the first non-null entry whose actor id matches; on no match the ref argument is
    /// left as it was.
    /// </summary>
    public static bool FindActorChildChar(int idActor, ref ActorChildChar foundActorChildChar)
    {
        foreach (ActorChildChar character in _pListActorChildChars)
        {
            if (character == null)
                continue;

            if (character._pIdActor == idActor)
            {
                foundActorChildChar = character;
                return (true);
            }
        }
        return (false);
    }

    protected override void Awake()
    {
        // These are assigned before base.Awake runs, so they are already in place during the base
        // initialization.
        _class = GlobalDefines.CLASS.CHILD;
        _createLifeBar = false;
        _isChildActor = true;

	    _localPosition = transform.localPosition;

	    base.Awake();

        // The Contains check keeps a second Awake from adding the instance again and using up
        // another child id.
        if (!_actorChildChars.Contains(this))
        {
            _actorChildChars.Add(this);
            _idActorChildChar = _nextIdActorChildChar++;

            // _pIdActor is read after base.Awake, so the base id is in place when the name is
            // built.
            gameObject.name = "Actor" + _pIdActor.ToString() + "_ChildChar" + _pIdActorChildChar.ToString();
        }
    }

    protected override void Start()
    {
        base.Start();

		// Example: limits (-30, 60) give a range of 45 and a centre of (-30 + 60) / 2 = 15, so the actor
		// turns between -30 and 60 degrees.
		_rotRange = Mathf.Abs(_yRotRange.x - _yRotRange.y)*0.5f;
		_midRotation = (_yRotRange.x + _yRotRange.y)*0.5f;
		_currentRotation = _midRotation;
		_dummyVec.Set(0, _currentRotation, 0);
		transform.localEulerAngles = _dummyVec;

		// Forward and right are turned into local space and flattened onto the horizontal plane;
		// UpdateLookAtPos turns them back into world space each frame.
		_originalForwardLocal = transform.InverseTransformDirection(transform.forward);
		_originalForwardLocal.y = 0;
		_originalForwardLocal.Normalize();

		_originalRightLocal = transform.InverseTransformDirection(transform.right);
		_originalRightLocal.y = 0;
		_originalRightLocal.Normalize();

		if (_forwardDirectionInverted)
		{
			_originalForwardLocal *= -1.0f;
			_originalRightLocal *= -1.0f;
		}

        // Runs after the rotation setup, so the parent sees a child already turned to its centre
        // angle.
        FindAndRegisterWithParentActor();
    }

    private void OnEnable()
    {
        if (_needToRegisterOnUse)
        {
            FindAndRegisterWithParentActor();
        }
    }

    private void FindAndRegisterWithParentActor()
    {
		// If _parentCharacter is null, _parentActor keeps its old value; after a death that value
		// is null, so the warning fires.
		if (_parentCharacter != null)
		    _parentActor = _parentCharacter._pOwnerActor;

        if (_parentActor == null || _parentCharacter == null)
        {
            Debug.LogWarning("ActorChildChar::FindAndRegisterWithParentActor - a child actor doesn't seem to have a parent actor or character set. this actor child will not work correctly. ChildActorName: " + gameObject.name);
            return;
        }

        _parentActor.RegisterChildActor(this);
    }

    // override for child actors which don't use the nav mesh at all
    protected override void SetUpNavMeshAgent()
    {
        // Marks the agent as set up with none, leaving this actor with no nav mesh agent.
        _navMeshAgentSetUp = true;
        _navMeshAgent = null;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        _actorChildChars.Remove(this);
    }

    protected override void OnDeath()
    {
        base.OnDeath();

        // Clearing the parent makes _pIsAlive false until FindAndRegisterWithParentActor sets it
        // again.
        _needToRegisterOnUse = true;
        _parentActor = null;
    }

    protected override void Update()
    {
        base.Update();

        //if our parent object moves/rotates our game object also
	    if (transform.localPosition != _localPosition)
	    {
		    transform.localPosition = _localPosition;
	    }

		if (!_pIsAlive)
            return;
    }

    protected override  void FixedUpdate()
    {
        base.FixedUpdate();

        if (!_pIsAlive)
            return;
    }

    protected override void UpdateLookAtPos()
    {
        if (!_pIsAlive)
            return;

        // With no valid target or no brain, the actor turns back toward its centre angle.
        float wantedRotation = _midRotation;

		// we need to look towards our target too if we are are close enough in terms of rotation
		if (_pHasTargetValid && _pBrain != null)
		{
			_dummyVec1 = _pBrain._pTargetInfo._dirToTarget;
			_dummyVec1.y = 0;
			_dummyVec1.Normalize();

			// The actor's world rotation turned back to its centre angle.
			Quaternion centreRotation = transform.rotation * Quaternion.Euler(0, _midRotation - _currentRotation, 0);

            _dummyVec2 = centreRotation * _originalForwardLocal;
			// Unsigned angle between the world forward at the centre angle and the flattened target
			// direction, capped at the half range.
			float angRotValueFromMid = Mathf.Clamp(Vector3.Angle(_dummyVec2, _dummyVec1), 0.0f, _rotRange);

            _dummyVec2 = centreRotation * _originalRightLocal;
			// The sign comes from which side of the centre-angle right vector the target lies on.
			bool  dirForward = Vector3.Dot(_dummyVec2, _dummyVec1) >= 0.0f;

			// Example: with a centre of 15, a range of 45 and a target 30 degrees to the right,
			// the wanted angle is 45; on the left it is -15. A target beyond the range stops at
			// centre plus or minus 45.
			wantedRotation += angRotValueFromMid*(dirForward ? 1.0f : -1.0f);
		}

		// _angVelLook is turned from radians to degrees per second; for example 2 rad/s over a
		// 0.02 s frame allows about 2.29 degrees of turn.
		_currentRotation = Mathf.MoveTowards(_currentRotation, wantedRotation, _angVelLook*Mathf.Rad2Deg*Time.deltaTime);     // always move at full turn speed

		_dummyVec.Set(0, _currentRotation, 0);
		transform.localEulerAngles = _dummyVec;

		// The actual look point is set 5 units out along the forward this rotation produced.
		_lookAtPosActual = _pLookOrigin + transform.forward * 5.0f;
	}

    protected override  void UpdateOrientation()
    {
        // empty prevents the base class from updating orientation
		// child actor drives itself with its parent actor
		return;
    }

    protected override void UpdateMovePermisstions()
    {
		return;
    }

    /// <summary>
    /// Left empty; damage is taken by the parent.
    /// </summary>
    public override void TakeDamage(float amount, GlobalDefines.DAMAGE_TYPE type, Vector3 pos, Vector3 dir)
    {
        // parent takes damage so do nothing
    }

    protected override void CreateBrainForActorTypeClass()
    {
        _brain = new BrainActorChildChar(this);
    }

    protected override void OnSetUpCharacter()
    {
        base.OnSetUpCharacter();
    }
    
    protected override void UpdateInCameraView()
    {
		_dummyVec = transform.position;
		// Only the actor's position is tested against the viewport, so partly and fully in view
		// always get the same value.
		_isInCameraViewPart = GlobalInGameData._pActiveCamera.IsInViewport(ref _dummyVec);
		_isInCameraViewFull = _isInCameraViewPart;
    }
}
