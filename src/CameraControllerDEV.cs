/*
 * Drives a camera that sits behind a moving base point, opposite its starting forward direction,
 * with the zoom distance picked from four tiers. Unless the controller is done or ending play,
 * each Update takes the destination from the squad's average position, recomputes the zoom offset,
 * lerps the base toward the destination, then places the camera at base plus offset. Awake rebases
 * the tier distances so that tier 1 becomes zero, and its old value becomes a fixed pull-back
 * applied in SetCameraDestination. A return-to-checkpoint sequence fades out and waits in
 * UpdateEndPlay, then either moves the squad to a build point or ends the mission.
 */
using UnityEngine;
using Mega;
using GlobalDefines;

public class CameraControllerDEV : MonoBehaviour {

	/// <summary>
	/// Only gates OnDrawGizmos.
	/// </summary>
	public bool _cameraDebugging = false;

	/// <summary>
	/// These are world distances along the negative of the starting forward; Awake makes them
	/// non-decreasing and then subtracts tier 1 from each of them.
	/// </summary>
	public float _distanceTier1 = 13f;
	public float _distanceTier2 = 17f;
	public float _distanceTier3 = 22f;
	public float _distanceMax = 26f;

	public bool _canMove = true;

	/// <summary>
	/// The tier seen last frame; when the requested tier differs from it, a zoom transition starts.
	/// </summary>
	private int _tierCurrent = 1;

	/// <summary>
	/// While true, the zoom steps at _zoomSpeedTransition toward the tier target, and it ends only
	/// when the clamped distance lands exactly on that target.
	/// </summary>
	private bool _isTransitioning = false;
	/// <summary>
	/// Lerp rate for the base while the build screen is active; otherwise the squad's average speed
	/// is used.
	/// </summary>
	private const float _cCameraSpeedToBuildPoint = 10f;
	private const float _cFadeOutDelay = 1f;
	private const float _cFadeInDelay = 0.5f;

	private float _zoomSpeedTransition = 5f;
	private float _zoomSpeedFineTune = 0.75f;
	private float _zoomSpeedCurrent = 0;

	private float _distanceTarget;
	private float _distanceActual;

	/// <summary>
	/// Holds the original tier 1 distance, used to pull every requested destination back along the
	/// forward direction.
	/// </summary>
	private float _baseOffsetf = 0;

	private Vector3 _baseDestinationRequested;
	private Vector3 _basePosition;

	/// <summary>
	/// Captured once in Awake, so later rotation of the transform does not change the offset
	/// direction.
	/// </summary>
	private Vector3 _baseForward;
	private Vector3 _baseFlatForward;

	private Vector3 _currentOffset;

	private Vector3 _positionClicked;

	/// <summary>
	/// Scratch vectors reused by the viewport and build-screen helpers.
	/// </summary>
	private Vector3 _dummyVec1;
	private Vector3 _dummyVec2;

	/// <summary>
	/// Holds the eight bounds corners passed on to the array overload of IsInViewport.
	/// </summary>
	private Vector3[] _dummyBoundsCorners;

	private Camera _camera;

	public Vector3 _pFlatDirForward{
		get{ return _baseFlatForward; }
	}
	public Vector3 _pFlatDirRight{
		get{ return this.transform.right; }
	}

	private CameraFade _cameraFade;
	private bool _endPlay = false;

	private BuildPoint _buildPointToReturnTo;

	public CameraFade _pCameraFade
	{
		get { return _cameraFade; }
	}

	/// <summary>
	/// Once set, Update returns immediately for the rest of the object's life.
	/// </summary>
	private bool _done = false;

	public void Awake()
	{
		_baseForward = this.transform.forward;
		_baseFlatForward.Set( _baseForward.x,0, _baseForward.z );
		_baseFlatForward.Normalize();


		//Fix tiers
		if( _distanceTier2 < _distanceTier1 )
		{
			_distanceTier2 = _distanceTier1;
		}
		if( _distanceTier3 < _distanceTier2 )
		{
			_distanceTier3 = _distanceTier2;
		}
		if( _distanceMax < _distanceTier3 )
		{
			_distanceMax = _distanceTier3;
		}

		_baseOffsetf = _distanceTier1;
		//Offset from the tier 1, which is the actual base.
		_distanceMax -= _distanceTier1;
		_distanceTier3 -= _distanceTier1;
		_distanceTier2 -= _distanceTier1;
		_distanceTier1 = 0f;

		// This must run after the rebasing, because SetCameraDestination applies _baseOffsetf; it
		// also reads the parent before Start detaches it.
		SetCameraDestination( this.transform.parent.transform.position );

		// Snaps the base to the destination so the first frames do not lerp in from the origin.
		_basePosition = _baseDestinationRequested;

		GlobalInGameData._pActiveCamera = this;

		_dummyBoundsCorners = new Vector3[8];
	}

	private void Start()
	{
		// Detaching keeps the parent's motion from dragging the camera; the position is driven
		// only from Update.
		this.gameObject.transform.parent = null;

		_camera = this.GetComponent< Camera >();
		// On Android no CameraFade is used, and every fade branch in this class falls back to
		// ScreenController when _cameraFade is null.
		if( Application.platform == RuntimePlatform.Android )
		{
			_cameraFade = null;
		}
		else
		{
			_cameraFade = this.GetComponent< CameraFade >();
		}
	}

	private void Update()
	{
		if( _done )
		{
			return;
		}

		if( _endPlay )
		{
			UpdateEndPlay();
			return;
		}

		if( !GlobalInGameData._pBuildScreenActive )
		{
			if( SquadPlayer._pInstance != null && _canMove )
			{
				SetCameraDestination( SquadPlayer._pInstance._pPositionAverage );
			}
		}

		// This measures the distance from last frame's camera position, so it must run before the
		// transform is moved below.
		UpdateOffsetFromBasePos();

		//Smooth transition
		if( !GameDefines.IsApproximately( _basePosition, _baseDestinationRequested, 0.001f ) )
		{
			// The lerp factor is speed times deltaTime, e.g. 10 * 0.016 = 0.16, so the base covers
			// 16% of the remaining gap per frame.
			float speed = _cCameraSpeedToBuildPoint;
			if( !GlobalInGameData._pBuildScreenActive )
			{
				speed = SquadPlayer._pInstance._pAverageSpeed;
			}
			_basePosition = Vector3.Lerp( _basePosition, _baseDestinationRequested, speed * Time.deltaTime );
		}

		this.transform.position = _basePosition + _currentOffset;

	}

	private void FixedUpdate()
	{

	}

	/// <summary>
	/// Polled each frame after ReturnToCheckPointFadeOut, and it proceeds once the CameraFade
	/// visibility is 0 or ScreenController has stopped fading.
	/// </summary>
	private void UpdateEndPlay()
	{
		bool doReturn = false;
		if( _cameraFade != null )
		{
			doReturn = _cameraFade.visibility == 0;
		}
		else
		{
			doReturn = !ScreenController._pIsScreenFading;
		}

		if( doReturn )
		{
			_endPlay = false;

			// A checkpoint captured by the enemy during the fade is replaced by a fresh search.
			if( (_buildPointToReturnTo != null ) && _buildPointToReturnTo._pEnemyOwned )
			{
				_buildPointToReturnTo = null;
				CheckpointMonitor._pInstance.FindCheckPointToReturnTo( ref _buildPointToReturnTo );
			}

			// If the tutorial is already in a mission-complete or mission-failed state, the
			// controller stops without moving or respawning anything.
			if( TutorialSystem.Instance != null )
			{
				if( TutorialSystem.Instance._pState == TutorialSystem.STATE.MISSION_COMPLETE ||
					TutorialSystem.Instance._pState == TutorialSystem.STATE.MISSION_FAILED ||
					TutorialSystem.Instance._pState == TutorialSystem.STATE.MISSION_FAILED_NO_PROMPT )
				{
					_done = true;
					return;
				}
			}

			// The squad is placed at the build point, the point is activated, the heroics are
			// respawned, and the fade back starts with no delay.
			if( _buildPointToReturnTo != null )
			{
				SquadPlayer._pInstance.ForceSquadPosition( _buildPointToReturnTo.transform.position );
				_buildPointToReturnTo.OnBuildPointClicked();

				RespawnHeroics( _buildPointToReturnTo );

				_buildPointToReturnTo = null;
				if( _cameraFade != null )
				{
					_cameraFade.FadeIn( 0 );
				}
				else
				{
					ScreenController.ShowFadeOut();
				}
			}
			else
			{
				// With no checkpoint to return to, the mission fails, with or without a prompt
				// depending on the global flag.
				_done = true;
				if( GlobalInGameData._pShowFailPromptOnFail )
				{
					TutorialSystem.Instance.ChangeState( TutorialSystem.STATE.MISSION_FAILED );
				}
				else
				{
					TutorialSystem.Instance.ChangeState( TutorialSystem.STATE.MISSION_FAILED_NO_PROMPT );
				}
			}
		}
	}

	/// <summary>
	/// Spawns one unit for each loadout heroic at the build point's spawn controller, and returns
	/// without spawning if the point, the loadout or the controller is null.
	/// </summary>
	private void RespawnHeroics( BuildPoint buildPoint )
	{
		if( buildPoint == null )
		{
			return;
		}

		if( GlobalInGameData._pLoadoutHeroics == null )
		{
			return;
		}
		if( buildPoint._pSpawnController == null )
		{
			return;
		}
	
		for( int heroicIndex = 0; heroicIndex < GlobalInGameData._pLoadoutHeroics.Length; heroicIndex++ )
		{
			buildPoint._pSpawnController.SpawnSpecificUnit(GlobalInGameData._pLoadoutHeroics[ heroicIndex ] );
		}

	}

	//sets _currentOffset
	private void UpdateOffsetFromBasePos()
	{
		_currentOffset = Vector3.zero;

		// The requested tier comes from the forced tier when that is active, otherwise from the
		// squad; 1 or any unknown value maps to the tier 1 distance, which is 0 after rebasing.
		int tierRequested = GlobalInGameData._pForcedCameraTierActive ? GlobalInGameData._pForcedCameraTier : SquadPlayer._pInstance._pCamerTier;
		if( _tierCurrent != tierRequested )
		{
			_isTransitioning = true;
			_tierCurrent = tierRequested;
		}

		switch( tierRequested )
		{
			case 2:
				_distanceTarget = _distanceTier2;
				break;
			case 3:
				_distanceTarget = _distanceTier3;
				break;
			case 4:
				_distanceTarget = _distanceMax;
				break;
			case 1:
			default:
				_distanceTarget = _distanceTier1;
				break;
		}

		_distanceActual = ( transform.position - _basePosition ).magnitude;

		_zoomSpeedCurrent = _isTransitioning? _zoomSpeedTransition : _zoomSpeedFineTune;


		float distanceNew;

		if( _isTransitioning )
		{
			// The distance steps 5 units/s toward the target and is clamped so it cannot
			// overshoot; e.g. from 0 to 4 at dt 0.02 that is 0.1 per frame, about 0.8 s in all.
			if( _distanceActual >= _distanceTarget )
			{
				distanceNew = _distanceActual - _zoomSpeedCurrent * Time.deltaTime;
				distanceNew = Mathf.Clamp( distanceNew, _distanceTarget, _distanceActual );
			}
			else
			{
				distanceNew = _distanceActual + _zoomSpeedCurrent * Time.deltaTime;
				distanceNew = Mathf.Clamp( distanceNew, _distanceActual, _distanceTarget );
			}
			if( distanceNew == _distanceTarget )
			{
				_isTransitioning = false;
			}
		}
		else
		{
			//Increase Zoom out if not all members are visible

			if( !SquadPlayer._pInstance._pAllMembersVisibleFull )
			{
				distanceNew = _distanceActual + _zoomSpeedCurrent * Time.deltaTime;
				distanceNew = Mathf.Clamp( distanceNew, 0, _distanceMax );
			}
			else
			{
				distanceNew = _distanceActual - _zoomSpeedCurrent * Time.deltaTime;
				distanceNew = Mathf.Clamp( distanceNew, _distanceTarget, _distanceMax );
			}
		}//Transition Else

		// A negative multiple of forward puts the camera behind the base point.
		_currentOffset = _baseForward * -distanceNew;
	}

	//Changes base position
	public void ForceCameraDestination( Vector3 pos )
	{
		_positionClicked = pos;
		_baseDestinationRequested = pos + _baseForward * ( -_baseOffsetf );
		_basePosition = _baseDestinationRequested;
		this.transform.position = _baseDestinationRequested;

		_distanceActual = _distanceTarget;
		_currentOffset = _baseForward * -_distanceActual;
	}

	//Changes base position
	public void SetCameraDestination( Vector3 pos )
	{
		_positionClicked = pos;
		_baseDestinationRequested = pos + _baseForward * ( -_baseOffsetf );
	}



	/// <summary>
	/// When the mission fails on a wipe, no checkpoint is searched, so UpdateEndPlay finds none and
	/// fails the mission.
	/// </summary>
	public void ReturnToCheckPointFadeOut()
	{
		if( _cameraFade != null )
		{
			_cameraFade.FadeOut( _cFadeOutDelay );
		}
		else
		{
			ScreenController.ShowFadeIn();
		}

		_endPlay = true;
		_buildPointToReturnTo = null;
		if( !GlobalInGameData._pMissionFailsOnWipe )
		{
			CheckpointMonitor._pInstance.FindCheckPointToReturnTo( ref _buildPointToReturnTo );
		}
	}

	/// <summary>
	/// Activates the checkpoint at once, without fading, moving the squad or respawning heroics.
	/// </summary>
	public void ReturnToCheckPointNoFadeOut()
	{
		_buildPointToReturnTo = null;
		CheckpointMonitor._pInstance.FindCheckPointToReturnTo( ref _buildPointToReturnTo );
		
		if( _buildPointToReturnTo != null )
		{
			_buildPointToReturnTo.OnBuildPointClicked();
			_buildPointToReturnTo = null;
		}
		else
		{
			Debug.LogWarning( "CameraControllerDEV::ReturnToCheckPointNoFadOut - no build point found to return to" );
		}
	}

	/// <summary>
	/// Visible means viewport x and y both lie in [0,1] and the depth is not negative, i.e. the
	/// point is not behind the camera; a point exactly at the world origin always counts as not
	/// visible.
	/// </summary>
	public bool IsInViewport( ref Vector3 position )
	{
		if( _camera == null )
		{
			return false;
		}
		
		if( position == Vector3.zero )
		{
			return false;
		}
		
		_dummyVec1 = _camera.WorldToViewportPoint( position );
		if( _dummyVec1.x < 0 || _dummyVec1.x > 1 )
		{
			return false;
		}
		if( _dummyVec1.y < 0 || _dummyVec1.y > 1 )
		{
			return false;
		}
		if( _dummyVec1.z < 0 )
		{
			return false;
		}
		
		return true;
	}

	public void OnBuildScreenStatusChange( bool activated )
	{
		if( activated && GlobalInGameData._pCurrentBuildPoint != null )
		{
			_dummyVec2 = GlobalInGameData._pCurrentBuildPoint.transform.position;
			_dummyVec2 = _dummyVec2 + ( _pFlatDirRight * GlobalDefines.GameDefines._cBuildPointOffset_Camera.x );
			_dummyVec2 = _dummyVec2 + ( _pFlatDirForward * GlobalDefines.GameDefines._cBuildPointOffset_Camera.z );
			SetCameraDestination( _dummyVec2 );
		}
	}

	/// <summary>
	/// With completely true, every point must be visible; with false, one visible point is enough;
	/// a null or empty array returns false.
	/// </summary>
	public bool IsInViewport( ref Vector3[] positions, bool completely )
	{
		if( _camera == null )
		{
			return false;
		}

		if( positions == null )
		{
			return false;
		}

		if( positions.Length == 0 )
		{
			return false;
		}

		for( int index = 0; index < positions.Length; ++index )
		{
			_dummyVec1 = _camera.WorldToViewportPoint( positions[ index ] );

			if( ( _dummyVec1.x >= 0 ) &&
				( _dummyVec1.x <= 1 ) &&
				( _dummyVec1.y >= 0 ) &&
				( _dummyVec1.y <= 1 ) &&
				( _dummyVec1.z >= 0 ) )
			{
				if( !completely )
				{
					return true;
				}
			}
			else
			{
				if( completely )
				{
					return false;
				}
			}

			//View port check completely is false, but return true if ANY of the points are in camera.
		}

		// Reaching here means no point failed when completely is true, or no point passed when it
		// is false.
		return completely? true : false;
	}

	/// <summary>
	/// Zero-size bounds return false; otherwise all eight corners are tested, so with completely
	/// true the whole box must be on screen.
	/// </summary>
	public bool IsInViewport( ref Bounds bounds, bool completely = true )
	{
		if( _camera == null )
		{
			return false;
		}

		if( bounds.size == Vector3.zero )
		{
			return false;
		}

		//Get the 8 corners of the bounds
		_dummyBoundsCorners[ 0 ].Set(
			bounds.center.x + bounds.extents.x,
			bounds.center.y + bounds.extents.y,
			bounds.center.z + bounds.extents.z );

		_dummyBoundsCorners[ 1 ].Set(
			bounds.center.x + bounds.extents.x,
			bounds.center.y + bounds.extents.y,
			bounds.center.z - bounds.extents.z );

		_dummyBoundsCorners[ 2 ].Set(
			bounds.center.x + bounds.extents.x,
			bounds.center.y - bounds.extents.y,
			bounds.center.z + bounds.extents.z );

		_dummyBoundsCorners[ 3 ].Set(
			bounds.center.x + bounds.extents.x,
			bounds.center.y - bounds.extents.y,
			bounds.center.z - bounds.extents.z );

		_dummyBoundsCorners[ 4 ].Set(
			bounds.center.x - bounds.extents.x,
			bounds.center.y + bounds.extents.y,
			bounds.center.z + bounds.extents.z );

		_dummyBoundsCorners[ 5 ].Set(
			bounds.center.x - bounds.extents.x,
			bounds.center.y + bounds.extents.y,
			bounds.center.z - bounds.extents.z );

		_dummyBoundsCorners[ 6 ].Set(
			bounds.center.x - bounds.extents.x,
			bounds.center.y - bounds.extents.y,
			bounds.center.z + bounds.extents.z );

		_dummyBoundsCorners[ 7 ].Set(
			bounds.center.x - bounds.extents.x,
			bounds.center.y - bounds.extents.y,
			bounds.center.z - bounds.extents.z );

		return IsInViewport( ref _dummyBoundsCorners, completely );
	}

	/// <summary>
	/// The drawing follows the chain from the clicked point to the requested destination to the
	/// base, then the tier markers behind the base, using the rebased tier distances.
	/// </summary>
	void OnDrawGizmos()
	{
		if( !_cameraDebugging )
		{
			return;
		}

		float size = 0.25f;
		//Desired position
		Gizmos.color = Color.cyan;
		Gizmos.DrawSphere( _positionClicked, size );
		Gizmos.DrawLine( _positionClicked, _baseDestinationRequested );
		
		//Base position
		Gizmos.color = Color.white;
		Gizmos.DrawSphere( _baseDestinationRequested, size );
		Gizmos.DrawLine( _baseDestinationRequested, _basePosition );


		//Closest position / tier 1
		Gizmos.color = Color.yellow;
		Gizmos.DrawSphere( _basePosition, size );
		Gizmos.DrawLine( _basePosition, _basePosition + _baseForward * -_distanceTier2 );



		Gizmos.color = Color.red + Color.yellow;
		Gizmos.DrawSphere( _basePosition + _baseForward * -_distanceTier2, size );
		Gizmos.DrawLine( _basePosition + _baseForward * -_distanceTier2, _basePosition + _baseForward * -_distanceTier3 );


		
		Gizmos.color = Color.red;
		Gizmos.DrawSphere( _basePosition + _baseForward * -_distanceTier3, size );
		Gizmos.DrawLine( _basePosition + _baseForward * -_distanceTier3, _basePosition + _baseForward * -_distanceMax );



		//Actual Position
		Gizmos.color = Color.green;
		Gizmos.DrawSphere( this.transform.position, size * 1.1f );

	}
}
