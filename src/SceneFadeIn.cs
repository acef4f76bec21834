/*
 * Awake runs GameHelper.init. OnGUI then draws GameHelper.sceneFadeIn over the whole screen with
 * an alpha that starts at 1 and falls by 0.05 each Update, so the overlay lasts about 20 frames.
 */
using UnityEngine;

public class SceneFadeIn : MonoBehaviour
{
	private Rect rect;
	
	private float alpha;
	
	public SceneFadeIn()
	{
	}
	
	private void Awake()
	{
		// 加载各种资源
		GameHelper.init();
	}
	
	private void OnGUI()
	{
		GUI.depth = 0;
		if(GameHelper.sceneFadeIn != null && alpha >= 0)
		{
			// Using alpha for RGB as well darkens the texture as it fades.
			GUI.color = new Color(alpha, alpha, alpha, alpha);
			GUI.DrawTexture(rect,GameHelper.sceneFadeIn);
		}
	}
	
	void Start()
	{
		alpha = 1.0f;
		// The rect takes the screen size at Start and is not updated afterwards.
		rect = new Rect(0, 0, Screen.width, Screen.height);
	}
	
	void Update()
	{
		alpha -= 0.05f;
	}
}
