/*
 * Shows the two players' per-round scores and totals. Awake finds the labels and sprites under
 * boardMe (row 0) and boardOppo (row 1). OnEnable fills them from GameVar.scoreArray and sets the
 * head icons from ItemManager. After the first round it animates the total and background on the
 * side opposite to GameVar.isMyTurn. DisableBg hides both backgrounds 1.2 s later.
 */
using UnityEngine;

public class Scoreboard : MonoBehaviour {
	
	/// <summary>
	/// These inspector fields are overwritten by the lookups in Awake.
	/// </summary>
	public UISprite playerIconA;
	public UISprite playerIconB;
	
	private UILabel scoreTotalA;
	private UILabel scoreTotalB;
	
	private UISprite bgA;
	private UISprite bgB;
	
	/// <summary>
	/// Each board needs children score0 through score(SCORE_COUNT - 1).
	/// </summary>
	private UILabel [,] scoreLabel = new UILabel[2, Var.SCORE_COUNT];
	
	private void Awake()
	{
		playerIconA = transform.Find("boardMe/head").GetComponent<UISprite>();
		playerIconB = transform.Find("boardOppo/head").GetComponent<UISprite>();
		
		bgA = transform.Find("boardMe/bg").GetComponent<UISprite>();
		bgB = transform.Find("boardOppo/bg").GetComponent<UISprite>();
		
		scoreTotalA = transform.Find("boardMe/totalScore").GetComponent<UILabel>();
		scoreTotalB = transform.Find("boardOppo/totalScore").GetComponent<UILabel>();
		
		for (int i=0; i<Var.SCORE_COUNT; i++)
		{
			scoreLabel[0, i] = transform.Find("boardMe/score" + i).GetComponent<UILabel>();
			scoreLabel[1, i] = transform.Find("boardOppo/score" + i).GetComponent<UILabel>();
		}
	}
	
	public void DisableBg()
	{
		bgA.gameObject.SetActiveRecursively(false);
		bgB.gameObject.SetActiveRecursively(false);
	}
	
	private void OnEnable()
	{
		int [] scoreTotal = new int[2];
		
		for (int j=0; j<2; j++)
		{
			scoreTotal[j] = 0;
			
			for (int i=0; i<Var.SCORE_COUNT; i++)
			{
				int score = GameVar.scoreArray[j, i];
				
				// A value of -1 shows as 0 and is left out of the total; for example, 8, -1 and 10
				// show as 8, 0 and 10 with a total of 18.
				if (score == -1)
				{
					scoreLabel[j, i].text = "0";
				}
				else
				{
					scoreTotal[j] += score;
					
					scoreLabel[j, i].text = "" + score;
				}
			}
		}
		
		scoreTotalA.text = "" + scoreTotal[0];
		scoreTotalB.text = "" + scoreTotal[1];
		
		playerIconA.spriteName = "head" + ItemManager.Instance().GetIconIndex(0);
		playerIconB.spriteName = "head" + ItemManager.Instance().GetIconIndex(1);
		
		bgA.gameObject.SetActiveRecursively(false);
		bgB.gameObject.SetActiveRecursively(false);
		
		// In round 0 both backgrounds stay hidden and nothing animates.
		if (GameVar.roundIndex > 0)
		{
			TweenPosition tweenPosition;
			TweenAlpha tweenAlpha;
			
			if (GameVar.isMyTurn)
			{
				tweenPosition = scoreTotalB.GetComponent<TweenPosition>();
				tweenAlpha = bgB.GetComponent<TweenAlpha>();
				
				bgB.gameObject.SetActiveRecursively(true);
				bgA.gameObject.SetActiveRecursively(false);
			}
			else
			{
				tweenPosition = scoreTotalA.GetComponent<TweenPosition>();
				tweenAlpha = bgA.GetComponent<TweenAlpha>();
				
				bgB.gameObject.SetActiveRecursively(false);
				bgA.gameObject.SetActiveRecursively(true);
			}
			
			tweenPosition.enabled = true;
			// Resetting before PlayForward replays each tween from its start on every enable.
			tweenPosition.ResetToBeginning();
			tweenPosition.PlayForward();
			
			tweenAlpha.enabled = true;
			tweenAlpha.ResetToBeginning();
			tweenAlpha.PlayForward();
			
			// Invoke finds DisableBg by its name string.
			Invoke("DisableBg", 1.2f);
		}
	}
}
