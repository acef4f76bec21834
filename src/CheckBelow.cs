/*
 * Keeps the object at a height of 2 or more; running in LateUpdate applies the clamp after other
 * movement in the same frame.
 */
using UnityEngine;

public class CheckBelow : MonoBehaviour {

	void LateUpdate () {
		if (transform.position.y < 2) {
			transform.position = new Vector3(transform.position.x, 2, transform.position.z);
		}
	}
}
