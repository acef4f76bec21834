/*
 * Replaces the current arrow object with a new instance of one of the arrow prefabs, carrying over
 * its layer, parent, active state, local position and scale. In game, the index comes from
 * DialogReady.Try_ArrowId, and an invalid or unchanged index keeps the current arrow. Setting
 * isChangeArrow applies arrowIndex again on the next Update.
 */
using System;
using UnityEngine;

public class ArrowTypeChanger : MonoBehaviour
{
	public GameObject[] arrows;
	public bool isChangeArrow;
	public int arrowIndex = -1;
	public GameObject arrowDefault;
	public GameObject line;
	public GameObject[] lineposition;

	public GameObject ChangeArrow(int arrowIndex, bool clearAssets = false)
	{
		if (DialogReady.useingame)
		{
			int try_ArrowId = DialogReady.Try_ArrowId;
			if (try_ArrowId < 0 || try_ArrowId >= this.arrows.Length || try_ArrowId == this.arrowIndex || this.arrowDefault == null)
			{
				return this.arrowDefault;
			}
			this.arrowIndex = try_ArrowId;
		}
		else
		{
			// Outside the game an out-of-range index falls back to 0, e.g. 5 with three prefabs
			// gives 0; an unchanged one is applied again.
			if (arrowIndex < 0 || arrowIndex >= this.arrows.Length || this.arrowDefault == null)
			{
				arrowIndex = 0;
			}
			this.arrowIndex = arrowIndex;
		}
		int layer = this.arrowDefault.layer;
		bool active = this.arrowDefault.active;
		Vector3 localPosition = this.arrowDefault.transform.localPosition;
		Vector3 localEulerAngles = this.arrowDefault.transform.localEulerAngles;
		Vector3 localScale = this.arrowDefault.transform.localScale;
		Transform parent = this.arrowDefault.transform.parent;
		// The old arrow is destroyed before the range check below, so a null return leaves no
		// arrow.
		UnityEngine.Object.Destroy(this.arrowDefault.gameObject);
		// Unused assets are unloaded only on request and when Platform.GetMemoryInfo is at or
		// below Var.DISABLE_MEMORY.
		if (clearAssets && Platform.GetMemoryInfo() <= Var.DISABLE_MEMORY)
		{
			Resources.UnloadUnusedAssets();
		}
		if (this.arrowIndex > this.arrows.Length - 1 || this.arrowIndex < 0)
		{
			return null;
		}
		GameObject newArrow = UnityEngine.Object.Instantiate(this.arrows[this.arrowIndex]) as GameObject;
		newArrow.layer = layer;
		newArrow.transform.parent = parent;
		newArrow.transform.localPosition = localPosition;
		// The old rotation is not carried over: the new arrow always gets a fixed -90 degree z
		// angle.
		newArrow.transform.localEulerAngles = new Vector3(0f, 0f, -90f);
		newArrow.transform.localScale = localScale;
		newArrow.SetActiveRecursively(active);
		// The new instance becomes arrowDefault, so the next change copies its settings and
		// destroys it.
		this.arrowDefault = newArrow;
		return newArrow;
	}

	private void Update()
	{
		if (this.isChangeArrow)
		{
			this.isChangeArrow = false;
			this.ChangeArrow(this.arrowIndex, false);
		}
	}
}
