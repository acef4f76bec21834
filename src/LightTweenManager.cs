/*
 * Loops a light effect: each call to OnFinish restarts the alpha and position tweens from their
 * beginning after a 0.2 second pause.
 */
using UnityEngine;

public class LightTweenManager : MonoBehaviour {
	
	TweenAlpha alphaTweener;
	TweenPosition positionTweener;
	
	void Awake () {
		alphaTweener = GetComponent<TweenAlpha>();
		positionTweener = GetComponent<TweenPosition>();
	}
	
	public void OnFinish () {
		Invoke("RestartTweens", 0.2f);
	}
	
	void RestartTweens () {
		alphaTweener.ResetToBeginning();
		alphaTweener.PlayForward();
		
		positionTweener.ResetToBeginning();
		positionTweener.PlayForward();
	}
	
}
