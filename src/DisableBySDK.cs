/*
 * Deactivates its object in Awake, OnEnable and Start whenever the SDK level is at or below
 * Var.DISABLE_ANDROID_SDK_LEVEL, GlobalDefine reports a small phone, or the phone is not rated
 * good, so re-enabling it cannot keep it on.
 */
using UnityEngine;

public class DisableBySDK : MonoBehaviour {
	
	void Awake () {
		if (Platform.GetSDKLevel () <= Var.DISABLE_ANDROID_SDK_LEVEL || GlobalDefine.IsSmallPhone() || !GlobalDefine.IsGoodPhone()) {
			gameObject.SetActiveRecursively(false);
		}
	}

	void OnEnable () {
		if (Platform.GetSDKLevel () <= Var.DISABLE_ANDROID_SDK_LEVEL || GlobalDefine.IsSmallPhone() || !GlobalDefine.IsGoodPhone()) {
			gameObject.SetActiveRecursively(false);
		}
		
	}

	void Start () {
		if (Platform.GetSDKLevel () <= Var.DISABLE_ANDROID_SDK_LEVEL || GlobalDefine.IsSmallPhone() || !GlobalDefine.IsGoodPhone()) {
			gameObject.SetActiveRecursively(false);
		}
	}
}
