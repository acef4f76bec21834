// Stand-in for NGUI's UICamera: marks the UI camera; clicks reach objects as the "OnClick" message.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	static UICamera mInst;

	void OnEnable() { mInst = this; }

	void OnDisable() { if (mInst == this) mInst = null; }

	/// <summary>
	/// The camera of the enabled UICamera, else Camera.main.
	/// </summary>
	static public Camera mainCamera
	{
		get
		{
			Camera cam = mInst != null ? mInst.camera : null;
			return cam != null ? cam : Camera.main;
		}
	}
}
