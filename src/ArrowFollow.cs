/*
 * Each late update, copies the target's world position and rotation onto this object, if a target
 * is set.
 */
using UnityEngine;

public class ArrowFollow : MonoBehaviour
{
	public Transform targetToFollow;

	private void LateUpdate()
	{
		if (this.targetToFollow != null)
		{
			base.transform.position = this.targetToFollow.position;
			base.transform.rotation = this.targetToFollow.rotation;
		}
	}
}
