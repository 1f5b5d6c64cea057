/*
 * Each frame copies runSpeed into the Animator's RunSpeed float parameter.
 */
using UnityEngine;

public class TestThing : MonoBehaviour {

	public float runSpeed;
	void Update() {
		Animator anim = GetComponent<Animator>();
		anim.SetFloat("RunSpeed", runSpeed);
	}
}
