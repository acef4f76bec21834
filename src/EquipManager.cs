/*
 * Highlights one selected dot out of a row of dots, and shows a matching name label and up to
 * three progress fills. SetTextNames and SetProgressSpriteAmount hand in per-level arrays, and
 * SetIndex reads them by the chosen level. SetIndex fades the label out and schedules ChangeText,
 * which swaps in the name stored for selectedIndex and fades it back in.
 */
using UnityEngine;

public class EquipManager : MonoBehaviour {
	public UISprite[] sprites;
	public UILabel text;
	public TweenAlpha actionText;
	
	public UISprite[] progressSprite;
	private float[] progressSpriteAmount1 = null;
	private float[] progressSpriteAmount2 = null;
	private float[] progressSpriteAmount3 = null;
	
	private string[] spriteNames = null;
	/// <summary>
	/// Stays -1 until SetIndex runs, and ChangeText reads it later, so SetIndex must come first.
	/// </summary>
	private int selectedIndex = -1;
	
	private void ChangeText(){
		text.text = spriteNames[selectedIndex];
		actionText.from = 0.0f;		
		actionText.to = 1.0f;
		
		actionText.duration = 0.2f;
		actionText.ResetToBeginning();      
		actionText.PlayForward();
	}
	
	public void SetIndex(int level)
	{
		selectedIndex = level;
		for(int i=0; i<sprites.Length; i++)
			sprites[i].spriteName = "dot_black";
		
		sprites[level].spriteName = "dot_light";
		
		if(progressSprite != null)
		{
			for(int i=0; i<progressSprite.Length; i++)
			{
				if(progressSprite[i] != null)
				{
					// Each amounts array needs an entry for every level passed in. A null array
					// leaves that fill unchanged.
					if(i==0 && progressSpriteAmount1 != null)
					{
						progressSprite[0].fillAmount = progressSpriteAmount1[level];
					}
					
					if(i==1 && progressSpriteAmount2 != null)
					{
						progressSprite[1].fillAmount = progressSpriteAmount2[level];
					}
					
					if(i==2 && progressSpriteAmount3 != null)
					{
						progressSprite[2].fillAmount = progressSpriteAmount3[level];
					}
				}
			}
		}
		
		actionText.from = 1.0f;		
		actionText.to = 0.0f;		
		
		actionText.duration = 0.2f;
		actionText.ResetToBeginning();      
		actionText.PlayForward();
		
		// With delay 0 and duration 0.2, the name changes at 0.2 seconds, once the label is
		// invisible.
		Invoke("ChangeText", actionText.delay + actionText.duration);
		
			
	}
	
	public void SetProgressSpriteAmount(float[] amounts1, float[] amounts2, float[] amounts3)
	{
		progressSpriteAmount1 = amounts1;
		progressSpriteAmount2 = amounts2;
		progressSpriteAmount3 = amounts3;
	}
	
	public void SetTextNames(string[] names)
	{
		spriteNames = names;
	}
		
}
