/*
 * Deactivates the Root_M/jian child and everything under it when HideParts is called.
 */
using UnityEngine;

public class PlayerPartHider : MonoBehaviour {
	
	public void HideParts()
	{
		transform.Find("Root_M/jian").gameObject.SetActiveRecursively(false);
	}
	
}
