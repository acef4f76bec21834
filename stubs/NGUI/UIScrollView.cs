// Stand-in for NGUI's UIScrollView: there is no dragging here; ResetPosition puts the view back
// where it started.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	bool mHasStart = false;
	Vector3 mStart;

	void Awake() { mStart = transform.localPosition; mHasStart = true; }

	public void ResetPosition()
	{
		if (mHasStart) transform.localPosition = mStart;
	}
}
