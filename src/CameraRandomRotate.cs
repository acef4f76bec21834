/*
 * Sways the object from its start pose, moving it up to 2 units along x and turning it up to 15
 * degrees of yaw, with both counters bouncing back at their limits.
 */
using UnityEngine;

public class CameraRandomRotate : MonoBehaviour {

	public Vector3 initPosition;
		
	public Vector3 initAngles;
	
	public float speedX;
	public float speedAngle;
	private float offsetX = 0;
	private float offsetAngle = 0;
	
	/// <summary>
	/// Each enable snaps the object back to initPosition and initAngles. The offsets are not reset,
	/// so the next Update continues from the current offset.
	/// </summary>
	private void OnEnable () {
			
		transform.position = initPosition;
		transform.localEulerAngles = initAngles;;
	}
	
	private void Update () {
		// Steps are per frame, not per second. At a limit the step is undone and the direction
		// flips. For example, with speedX 0.3 the offset goes 1.8, then tries 2.1, returns to 1.8,
		// and then heads down.
		offsetX += speedX;
		if(Mathf.Abs(offsetX) > 2)
		{
			offsetX -= speedX;
			speedX *= -1;
		}
		
		offsetAngle += speedAngle;
		if(Mathf.Abs(offsetAngle) > 15)
		{
			offsetAngle -= speedAngle;
			speedAngle *= -1;
		}
		
		transform.position = new Vector3(initPosition.x + offsetX,initPosition.y,initPosition.z);
		transform.localEulerAngles = new Vector3(initAngles.x,initAngles.y + offsetAngle ,initAngles.z);
	}
}
