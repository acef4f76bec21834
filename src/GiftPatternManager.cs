using UnityEngine;

public class GiftPatternManager : MonoBehaviour
{
	public PlayerAiming playerAiming;
	public SoundManager soundManager;
	public GameObject[] bottlePrefabs;
	/// <summary>
	/// Two shelves of three bottles.
	/// </summary>
	private float[] patterX = new float[] { -1f, 0f, 1f, -1f, 0f, 1f };
	private float[] patterY = new float[] { 0f, 0f, 0f, 1.2f, 1.2f, 1.2f };

	/// <summary>
	/// Replaces every bottle with a new row of bottles of random colours. Returns the bottle count.
	/// </summary>
	public int InitPattern()
	{
		for (int i = base.transform.childCount - 1; i >= 0; i--)
		{
			UnityEngine.Object.Destroy(base.transform.GetChild(i).gameObject);
		}
		for (int j = 0; j < this.patterX.Length; j++)
		{
			GameObject bottle = UnityEngine.Object.Instantiate(this.bottlePrefabs[UnityEngine.Random.Range(0, this.bottlePrefabs.Length)]) as GameObject;
			bottle.transform.parent = base.transform;
			bottle.transform.localPosition = new Vector3(this.patterX[j], this.patterY[j], -10f);
			bottle.GetComponentInChildren<DestroyByContract>().Init(this.playerAiming, this.soundManager);
		}
		return this.patterX.Length;
	}
}
