/*
 * Scrolls a tread mesh's texture in proportion to a motion speed that other code sets.
 */
using UnityEngine;
public class CharacterTreads : MonoBehaviour {
#region Editor Serialized
	public Vector2       effectMagnitude = new Vector2(0.0f, 1.0f);
    public GameObject    treadObject;
#endregion
#region Public 'pixie dust'
    public float                _pMotionSpeed                   { set {_motionSpeed = value;} }
#endregion
#region Member Data
    float                       _motionSpeed;
    Material                    _treadMaterial;
#endregion
#region Public Interface
    void Awake()
    {
        if( treadObject == null ){return;}

        MeshRenderer _renderer  = treadObject.GetComponent< MeshRenderer >();
        if( _renderer )
        {
            // Renderer.material gives this renderer its own copy of the material, so only this
            // tread scrolls.
            _treadMaterial      = _renderer.material;
        }
    }
#endregion

    void Update ()
    {
        if( treadObject == null ){return;}
        if( _treadMaterial == null ){return;}

        // Adds the offset per frame, with no deltaTime factor; a speed of 0.5 with the default (0,
        // 1) moves V by 0.5 each frame.
        _treadMaterial.mainTextureOffset += effectMagnitude * _motionSpeed;
    }
}
