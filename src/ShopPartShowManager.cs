using UnityEngine;

/// <summary>
/// Shows a shop part texture loaded from Resources as part{index}_{level}, tilted 38 degrees about
/// Z. Each ShowPart call restores the tween's starting scale and resets the tween.
/// </summary>
public class ShopPartShowManager : MonoBehaviour {
	
	private UITexture spritePart;
	
	private TweenScale tweenScale;
	
	private float scale;
	
	private void Awake()
	{
		spritePart = GetComponent<UITexture>();
		
		tweenScale = GetComponent<TweenScale>();
		
		transform.localEulerAngles = new Vector3(0, 0, 38);
		
		// The x component of the tween's start scale is used for all three axes.
		scale = tweenScale.from.x;
	}
	
	public void ShowPart(int index, int level)
	{
		// Only index 0 keeps its level, so index 3 with level 2 loads "part3_0".
		if (index != 0) level = 0;
		
		Texture2D tex = (Texture2D)Resources.Load("part" + index + "_" + level, typeof(Texture2D));
		
		spritePart.mainTexture = tex;
		
		spritePart.MakePixelPerfect();
		
		// Unloading after the swap frees the previous texture once nothing else uses it.
		Resources.UnloadUnusedAssets();
		
		transform.localScale = new Vector3(scale, scale, scale);
		
		tweenScale.ResetToBeginning();
	}
	
}
