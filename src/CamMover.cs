/*
 * Moves the object each frame using the Horizontal/Vertical axes, with Z/X for depth, scaled by
 * speed and frame time.
 */
using UnityEngine;

public class CamMover : MonoBehaviour
{
	public float speed = 10.0f;

	void Update ()
	{
		MoveIt();
	}

	void FixedUpdate()
	{
	}

	void MoveIt()
	{
		float depth = 0;
		if (Input.GetKey("z"))
			depth++;
		if (Input.GetKey("x"))
			depth--;
		Vector3 d = new Vector3(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"), depth) * Time.deltaTime * speed;
		transform.position += d;
	}
}
