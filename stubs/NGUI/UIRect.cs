// Stand-in for NGUI's UIRect: the base of widgets, with an alpha. There are no anchors here.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }

	public bool isAnchored { get { return false; } }
}
