/*
 * Moves the object each frame by _rate units per second.
 */
using UnityEngine;

public class SceneryScroller : MonoBehaviour {
    public Vector3 _rate = Vector3.zero;

    void Update() 
	{
        transform.position += _rate * Time.deltaTime;
	}
}
