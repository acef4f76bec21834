// Stand-in for NGUI's UIGrid: lays its active children out in one row of cells, in child order.
using UnityEngine;

public class UIGrid : UIWidgetContainer
{
	public float cellWidth = 200f;

	bool mReposition = false;

	public bool repositionNow { set { if (value) { mReposition = true; enabled = true; } } }

	void Start() { Reposition(); }

	void Update()
	{
		if (mReposition) Reposition();
	}

	public void Reposition()
	{
		mReposition = false;
		Transform myTrans = transform;
		int x = 0;
		for (int i = 0; i < myTrans.childCount; ++i)
		{
			Transform t = myTrans.GetChild(i);
			if (!t.gameObject.activeSelf) continue;
			float depth = t.localPosition.z;
			t.localPosition = new Vector3(cellWidth * x, 0f, depth);
			++x;
		}
	}
}
