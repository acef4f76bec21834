/*
 * Spawns nine balloons under this object, choosing one of three fixed position patterns at random
 * and shuffling which balloon prefab fills each slot. Awake fills the x and y tables. InitPattern
 * creates the table object once, destroys all existing children, then builds each balloon, places
 * it through BalloonEffect and links its DestroyByContract child to the aiming and sound
 * components. It returns the number of balloons placed.
 */
using System;
using UnityEngine;

public class BalloonPatternManager : MonoBehaviour
{
	private const int PATTERNCOUNT = 3;
	public PlayerAiming playerAiming;
	public SoundManager soundManager;
	public GameObject[] balloonPrefabs;
	public float[][] patterX;
	public float[][] patterY;
	public GameObject table;
	private bool iscreatetabel;
	/// <summary>
	/// These are prefab indexes per slot: four of prefab 0, two of prefab 1 and three of prefab 2.
	/// Shuffling changes only their order, so these counts hold every round.
	/// </summary>
	private int[] ids = new int[]
	{
		0,
		0,
		0,
		0,
		1,
		1,
		2,
		2,
		2
	};

	private void Awake()
	{
		this.patterX = new float[PATTERNCOUNT][];
		this.patterY = new float[PATTERNCOUNT][];
		for (int i = 0; i < PATTERNCOUNT; i++)
		{
			switch (i)
			{
			case 0:
				this.patterX[i] = new float[]
				{
					-2.2f,
					0f,
					2.2f,
					-2.2f,
					0f,
					2.2f,
					-2.5f,
					0f,
					2.2f
				};
				this.patterY[i] = new float[]
				{
					-0.3f,
					-0.3f,
					-0.3f,
					1.2f,
					1.2f,
					1.2f,
					2.7f,
					2.7f,
					2.7f
				};
				break;
			case 1:
				this.patterX[i] = new float[]
				{
					-2.2f,
					-0.9f,
					0.35f,
					-0.35f,
					0.9f,
					2.2f,
					-2.5f,
					-1.25f,
					0f
				};
				// All three patterns use three rows at y -0.3, 1.2 and 2.7. Pattern 2 mirrors
				// pattern 1 in x.
				this.patterY[i] = new float[]
				{
					-0.3f,
					-0.3f,
					-0.3f,
					1.2f,
					1.2f,
					1.2f,
					2.7f,
					2.7f,
					2.7f
				};
				break;
			case 2:
				this.patterX[i] = new float[]
				{
					2.2f,
					0.9f,
					-0.35f,
					0.35f,
					-0.9f,
					-2.2f,
					2.5f,
					1.25f,
					0f
				};
				this.patterY[i] = new float[]
				{
					-0.3f,
					-0.3f,
					-0.3f,
					1.2f,
					1.2f,
					1.2f,
					2.7f,
					2.7f,
					2.7f
				};
				break;
			}
		}
	}

	public int InitPattern()
	{
		if (!this.iscreatetabel)
		{
			GameObject tableObject = UnityEngine.Object.Instantiate(this.table) as GameObject;
			tableObject.transform.parent = base.transform.parent;
			tableObject.transform.localPosition = new Vector3(0f, 0f, -10f);
			tableObject.transform.localEulerAngles = Vector3.zero;
			tableObject.transform.localScale = Vector3.one;
			this.iscreatetabel = true;
		}
		for (int i = base.transform.childCount - 1; i >= 0; i--)
		{
			// Destroy takes effect at the end of the frame, so the old balloons still count as
			// children while the new ones are added.
			UnityEngine.Object.Destroy(base.transform.GetChild(i).gameObject);
		}
		// The integer Range excludes its upper bound, so the pattern index is 0, 1 or 2.
		int patternIndex = UnityEngine.Random.Range(0, PATTERNCOUNT);
		this.ShuffleIds();
		for (int j = 0; j < this.patterX[patternIndex].Length; j++)
		{
			int prefabIndex = this.ids[j];
			GameObject balloon = UnityEngine.Object.Instantiate(this.balloonPrefabs[prefabIndex]) as GameObject;
			balloon.transform.parent = base.transform;
			balloon.transform.localPosition = new Vector3(0f, 0f, -10f);
			balloon.transform.localScale = Vector3.one * 4f;
			// The 0.22 lifts every balloon, e.g. the row at -0.3 ends up at -0.08.
			balloon.GetComponent<BalloonEffect>().SetInitPosition(this.patterX[patternIndex][j], this.patterY[patternIndex][j] + 0.22f, -10f);
			balloon.GetComponentInChildren<DestroyByContract>().Init(this.playerAiming, this.soundManager);
		}
		return this.patterX[patternIndex].Length;
	}

	private void ShuffleIds()
	{
		// Each slot swaps with a random slot anywhere in the array, possibly itself, so the set of
		// ids never changes.
		for (int i = 0; i < 9; i++)
		{
			int swapIndex = UnityEngine.Random.Range(0, 9);
			int swappedId = this.ids[swapIndex];
			this.ids[swapIndex] = this.ids[i];
			this.ids[i] = swappedId;
		}
	}
}
