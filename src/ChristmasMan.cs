/*
 * Moves the object from startPos to endPos after a delay, waits 3 to 4 seconds at the end, then
 * repeats. It is switched off on low-end devices.
 */
using UnityEngine;

public class ChristmasMan : MonoBehaviour {
	
	private float time;
	private float timeDelta;
	public float timeDelay = 1f;
	public float speed = 1f;
	public Vector3 startPos, endPos;
	
	void Awake () {
		if (GlobalDefine.IsSmallPhone() || Platform.GetSDKLevel() < Var.DISABLE_ANDROID_SDK_LEVEL) {
			gameObject.SetActiveRecursively(false);
			LogUtils.w("=====christmas man disabled");
		}
	}
	
	// Use this for initialization
	void Start () {
		time = 0;
		timeDelta = 3f + Random.value;
	}
	
	// Update is called once per frame
	void Update () {
		time += Time.deltaTime;
		if (time >= timeDelay) {
			// At speed 1 the trip takes 1 second. Vector3.Lerp clamps progress above 1, so the
			// object rests on endPos during the wait.
			float progress = (time - timeDelay) * speed;
			transform.position = Vector3.Lerp(startPos, endPos, progress);
			if (progress > 1f) {
				timeDelta -= Time.deltaTime;
				if (timeDelta < 0) {
					timeDelta = 3f + Random.value;
					// Setting time back to timeDelay makes progress restart at 0 without repeating
					// the initial delay.
					time = timeDelay;
				}
			}
			
		}
	}
}
