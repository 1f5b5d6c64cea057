/*
 * Scrolls a sky texture, either at a fixed rate or by a parallax offset taken from how far the
 * object has moved on X and Z since Awake, and in parallax mode snaps the object to the camera.
 */
using UnityEngine;

public class Skyplane : MonoBehaviour 
{
    private Vector3 _startPosition;
    private Vector2 _parallaxOffset = Vector2.zero;
	
    public Camera mainCamera;
    public MeshRenderer meshRenderer;

    public Vector2 parallaxAmount = Vector2.zero;
    public bool constantScrolling;
    public Vector2 constantScrollRate = Vector2.zero;

    void Awake()
    {
        _startPosition = transform.position;
    }

    /// <summary>
    /// LateUpdate runs after all Update calls, so the camera has already moved this frame.
    /// </summary>
    void LateUpdate()
    {
        if( constantScrolling )
        {
            meshRenderer.material.mainTextureOffset += constantScrollRate * Time.deltaTime;
        }
        else
        {
            // Measured before the snap below, so it uses last frame's camera position; moving 10
            // units on X with parallaxAmount.x 0.01 gives an offset of -0.1.
            _parallaxOffset.x = ( _startPosition.x - transform.position.x ) * parallaxAmount.x;
            _parallaxOffset.y = ( _startPosition.z - transform.position.z ) * parallaxAmount.y;

            if( mainCamera != null )
			{
                transform.position = mainCamera.transform.position;
			}

            // Apply offset
            meshRenderer.material.mainTextureOffset = _parallaxOffset;
        }
    }
}
