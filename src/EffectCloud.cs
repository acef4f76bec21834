/*
 * Scrolls the main texture sideways by 0.00008 times speed each frame, so its rate follows the
 * frame rate.
 */
using UnityEngine;

public class EffectCloud : MonoBehaviour {

	public float speed = 1f;
	
	// Update is called once per frame
	void Update () {
		Vector2 offset = renderer.material.mainTextureOffset;
		Vector2 newOffset = new Vector2(offset.x + 0.00008f * speed, offset.y);
		renderer.material.SetTextureOffset("_MainTex", newOffset);	
	}
}
