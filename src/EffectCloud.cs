using UnityEngine;

public class EffectCloud : MonoBehaviour {

	public float speed = 1f;
	
	// Update is called once per frame
	void Update () {
		Vector2 off = renderer.material.mainTextureOffset;
		Vector2 no = new Vector2(off.x + 0.00008f * speed, off.y);
		renderer.material.SetTextureOffset("_MainTex", no);	
	}
}
