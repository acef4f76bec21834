/*
 * Swaps the bow model by destroying the current bowDefault and instantiating bows[bow_index] in
 * its place. The new bow gets the old parent, local transform, name and active state. Setting
 * isChangeBow makes Update apply bowIndex on the next frame. The new bow's aiming child is handed
 * to playerAiming and hidden.
 */
using UnityEngine;

public class PlayerChangeEquiptment : MonoBehaviour {
	
	public GameObject [] bows;
	
	public PlayerAiming playerAiming;
	
	public int bowIndex;
	
	public bool isChangeBow;
	
	public GameObject bowDefault;
	
	public void ChangeBow(int bow_index)
	{
		// An out-of-range index is ignored, and bowIndex keeps its old value.
		if (bow_index < 0 || bow_index >= bows.Length) return;
		
		// Nothing changes while there is no current bow.
		if (bowDefault != null)
		{
			bool active = bowDefault.gameObject.active;
			
			bowIndex = bow_index;
			
			Vector3 localPosition = bowDefault.transform.localPosition;
			Vector3 localEulerAngles = bowDefault.transform.localEulerAngles;
			Vector3 localScale = bowDefault.transform.localScale;
			
			Transform parent = bowDefault.transform.parent;
			
			string theName = bowDefault.gameObject.name;
			
			GameObject.Destroy(bowDefault.gameObject);
			
			GameObject go = Instantiate(bows[bow_index]) as GameObject;
			
			go.name = theName;
			
			go.transform.parent = parent;

			go.transform.localPosition = localPosition;
			go.transform.localEulerAngles = localEulerAngles;
			go.transform.localScale = localScale;
				
			go.SetActiveRecursively(active);

			bowDefault = go;
			
			// The child name is 1-based, so index 0 looks for "sign1". A missing child passes null
			// to playerAiming.
			Transform aimingSign = go.transform.Find("sign" + (bow_index + 1));
			
			playerAiming.SetAimingSignTransform(aimingSign);
			
			if (aimingSign != null)
			{
				aimingSign.renderer.enabled = false;
			}
		}
	}
	
	private void Update()
	{
		if (isChangeBow)
		{
			// The flag is cleared first, so the swap runs once per request.
			isChangeBow = false;
			
			ChangeBow(bowIndex);
		}
	}
}
