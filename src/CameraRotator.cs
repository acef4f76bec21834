/*
 * Turns the object 0.5 degrees of yaw every frame, so the spin rate depends on the frame rate.
 */
using UnityEngine;

public class CameraRotator : MonoBehaviour {
	
	private void Update () {
		
		transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y + 0.5f, transform.localEulerAngles.z);
	
	}
}
