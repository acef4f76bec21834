/*
 * Shows the chosen difficulty as a row of sprites and a label. SetDifficultyLevel highlights the
 * chosen sprite and fades the old label out over 0.2 seconds. It then uses Invoke to call
 * ChangeDifficultyText, which swaps in the new text and fades it back in.
 */
using UnityEngine;

public class DifficultyManager : MonoBehaviour
{
	public UISprite[] difficultyLevels;
	public UILabel difficultyText;
	public TweenAlpha actionDifficultyText;
	/// <summary>
	/// Starts at -1 so that the first call always counts as a change.
	/// </summary>
	int difficultyLevel = -1;
	string[] texts = new string[] {"Very Easy", "Easy", "Medium", "Hard", "Very Hard"};

	public void ChangeDifficultyText ()
	{
		difficultyText.text = texts[difficultyLevel];
		actionDifficultyText.from = 0f;
		actionDifficultyText.to = 1f;
		actionDifficultyText.duration = 0.2f;
		actionDifficultyText.ResetToBeginning ();
		actionDifficultyText.PlayForward ();
	}

	public void SetDifficultyLevel (int level)
	{
		if (level != difficultyLevel) {
			difficultyLevel = level;
			for (int i = 0; i < difficultyLevels.Length; i++) {
				difficultyLevels [i].spriteName = "difa";
			}
			
			// The level must index into both difficultyLevels and the five texts.
			difficultyLevels [level].spriteName = "difb";
			
			actionDifficultyText.from = 1f;
			actionDifficultyText.to = 0f;
			actionDifficultyText.duration = 0.2f;
			actionDifficultyText.ResetToBeginning ();
			actionDifficultyText.PlayForward ();
			Invoke ("ChangeDifficultyText", actionDifficultyText.delay + actionDifficultyText.duration);
		}
	}
}
