using UnityEngine;

/// <summary>
/// Spins the object about its local Z axis by speed degrees per second. At the default 2000 and 60
/// fps, that is about 33 degrees per frame.
/// </summary>
public class Rotator : MonoBehaviour {
	
	public float speed = 2000;
	
	public void Update () 
	{
		transform.localEulerAngles = new Vector3 (transform.localEulerAngles.x, transform.localEulerAngles.y, transform.localEulerAngles.z + speed * Time.deltaTime);
	}
}
