/*
 * Calls GlobalDefine.init once at start, then logs this object's local scale.
 */
using UnityEngine;

public class ObjFitScreen : MonoBehaviour {

	// Use this for initialization
	void Start () {
        GlobalDefine.init();
        Debug.Log("--------- " + this.transform.localScale.x + "  " + this.transform.localScale.y + "  " + this.transform.localScale.z);
	}
}
