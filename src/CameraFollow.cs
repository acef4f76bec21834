/*
 * Each late update, snaps this object's position and rotation to the follower's.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
	public Transform follower;

	private void LateUpdate()
	{
		base.transform.position = this.follower.transform.position;
		base.transform.rotation = this.follower.transform.rotation;
	}
}
