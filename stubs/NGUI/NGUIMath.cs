// Stand-in for NGUI's NGUIMath helpers.
using UnityEngine;

static public class NGUIMath
{
	/// <summary>
	/// Moves the rectangle by x, y (there are no anchors here, so its transform moves).
	/// </summary>
	static public void MoveRect(UIRect rect, float x, float y)
	{
		Transform t = rect.transform;
		t.localPosition = t.localPosition + new Vector3(x, y, 0f);
	}
}
