/*
 * Shows cursor-feedback effect objects: a marker at a clicked terrain point, in either a valid or
 * an invalid variant, and a marker that follows a selected target. Each click method places and
 * shows one marker, hides the other, sets a hide time and turns on polling in Update. Update hides
 * both click markers once that time passes and then stops polling. LateUpdate keeps the target
 * marker on its transform each frame and hides it when the actor dies or the transform goes away.
 * Awake stores the component in a static Instance, through which other code calls these methods.
 */
using UnityEngine;

    
public class CursorFX : MonoBehaviour
{
    public GameObject clickPFX;
    public GameObject invalidPFX;

    public GameObject targetPFX;

    public float clickPFXShowDuration = 1.0f;

    private float _clickPFXDisableTime = 0.0f;

    private bool _doUpdates = false;

    /// <summary>
    /// Awake sets this field, so it is null until an instance has awoken, and the most recently
    /// awoken instance wins.
    /// </summary>
    public static CursorFX Instance = null;

    private Transform _targetTransform = null;
    private Actor _targetActor = null;

    private Vector3 _dummyVectorScale2 = new Vector3( 2f, 2f, 2f );

    void Awake()
    {
        Instance = this;
    }


    void Update()
    {
        // Polling is only turned on by a click, so Update does nothing between clicks.
        if (!_doUpdates)
            return;

        if (Time.time > _clickPFXDisableTime )
        {
            if (clickPFX.activeSelf)
                clickPFX.SetActive(false);
            if (invalidPFX.activeSelf)
                invalidPFX.SetActive(false);

            _doUpdates = false;
        }
    }

	
    void LateUpdate()
    {
        // The dead-actor check runs before the follow step, so a dead target is hidden instead of
        // being tracked.
        if ( _targetActor != null && ! _targetActor._pIsAlive && targetPFX.activeSelf )
        {
            targetPFX.SetActive(false);
            _targetActor = null;
            return;
        }
        
        if (_targetTransform != null && targetPFX.activeSelf)
        {
            targetPFX.transform.position = _targetTransform.transform.position;
            return;
        }

        // Unity's overloaded null comparison also matches a destroyed transform, so destroying the
        // target hides the marker here.
        if (_targetTransform == null && targetPFX.activeSelf)
        {
            targetPFX.SetActive(false);
            return;
        }
    }


    public void OnValidTerrainClick(Vector3 pos, Vector3 normal)
    {
        // Lifts the marker 0.1 units off the surface along the normal; for example, with normal
        // (0,1,0) it sits 0.1 above pos.
        clickPFX.transform.position = pos + normal * 0.1f;
        clickPFX.SetActive(true);

        if (invalidPFX.activeSelf)
            invalidPFX.SetActive(false);

        // Each click restarts the timer, so quick repeated clicks keep the marker visible for
        // longer.
        _clickPFXDisableTime = Time.time + clickPFXShowDuration;
        _doUpdates = true;
    }

    public void OnInValidTerrainClick(Vector3 pos, Vector3 normal)
    {
        invalidPFX.transform.position = pos + normal * 0.1f;
        invalidPFX.SetActive(true);

        if (clickPFX.activeSelf)
            clickPFX.SetActive(false);

        _clickPFXDisableTime = Time.time + clickPFXShowDuration;
        _doUpdates = true;
    }

    public void OnTargetDeselected()
    {
        targetPFX.SetActive(false);

        _targetTransform = null;
        _targetActor = null;
    }

    public void OnTargetSelected(Transform targetTransform, Actor targetActor)
    {
        // A null transform leaves the previous target and marker state unchanged.
        if (targetTransform == null)
            return;

        _targetTransform = targetTransform;
        _targetActor = targetActor;

        targetPFX.SetActive(true);
        targetPFX.transform.position = targetTransform.position;

        // The starfighter type gets a doubled marker scale, and every other type resets the scale
        // to one so that a larger scale does not carry over.
        if( targetActor._pCharacterType == GlobalDefines.CHARACTER.JEK_14_STARFIGHTER )
            targetPFX.transform.localScale = this._dummyVectorScale2;
        else
        {
            targetPFX.transform.localScale = Vector3.one;
        }
    }

}
