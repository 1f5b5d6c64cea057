/*
 * Scrolls a material's main texture offset by axis every frame, or every delay seconds when
 * useTimeStep is set, and pauses while the build screen is active.
 */
using UnityEngine;

public class MaterialFrameTick : MonoBehaviour {

    public Material material;
    public Vector2 axis;
    public float delay = 0.01f;
    public bool useTimeStep;

    private Vector2 _currentOffset = Vector2.zero;
    private float _curTime = 0;

    void Update() {

        if (material == null)
            return;

        if ( GlobalInGameData._pBuildScreenActive )
        {
            return;
        }

        // _curTime counts down and a step happens only once it drops below 0, after which it
        // reloads to delay. Because it starts at 0, the first update steps.
        if (useTimeStep && _curTime >= 0)
        {
            _curTime -= Time.deltaTime;

            if (_curTime >= 0)
                return;

            _curTime = delay;
        }


        // The offset is assigned before wrapping, so the material sees 1.05 while 0.05 is stored
        // for the next step.
        _currentOffset += axis;
        material.mainTextureOffset = _currentOffset;

        if ( _currentOffset.x >= 1 )
        {
            _currentOffset.x -= 1;
        }

        if ( _currentOffset.y >= 1 )
        {
            _currentOffset.y -= 1;
        }
    }	
}
