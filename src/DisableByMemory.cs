/*
 * Starts inactive, and whenever it is enabled it deactivates itself again on devices at or below
 * the SDK cutoff that have low memory, or on any phone GlobalDefine does not rate as good.
 */
using UnityEngine;

public class DisableByMemory : MonoBehaviour {
	
	void Awake () {
		gameObject.SetActive(false);
	}

	void OnEnable () {
		if (Platform.GetSDKLevel () <= Var.DISABLE_ANDROID_SDK_LEVEL && Platform.GetMemoryInfo() < Var.DISABLE_MEMORY || !GlobalDefine.IsGoodPhone()) {
			gameObject.SetActiveRecursively(false);
		}
		
	}

	void Start () {
		if (Platform.GetSDKLevel () <= Var.DISABLE_ANDROID_SDK_LEVEL && Platform.GetMemoryInfo() < Var.DISABLE_MEMORY || !GlobalDefine.IsGoodPhone()) {
			gameObject.SetActiveRecursively(false);
		}
	}
}
