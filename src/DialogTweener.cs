/*
 * Plays a dialog's show and dismiss tweens. Awake can fill both arrays with every UITweener on
 * this object, depending on the two flags. OnEnable disables the dismiss tweens and restarts every
 * show tween with fixed settings: scale from 0.9 to 1, and alpha from 0 to 1 over one and a half
 * times the startup duration. Dismiss, which DialogDismissListener calls, sets up the same kinds
 * of tweens and plays them in reverse.
 */
using UnityEngine;

/// <summary>
/// Unity adds the required DialogDismissListener automatically; that listener's Dismiss is what
/// reaches this component.
/// </summary>
[RequireComponent(typeof(DialogDismissListener))]
public class DialogTweener : MonoBehaviour {
	
	public UITweener[] dismissActions;
    public UITweener[] showActions;

	public bool dismissAllTweenAttachedThisGameObject = true;
    public bool showAllTweenAttachedThisGameObject = true;

	void Awake() {
	
		if (dismissAllTweenAttachedThisGameObject) {
			dismissActions = transform.GetComponents<UITweener>();
		}

        if (showAllTweenAttachedThisGameObject)
        {
            showActions = transform.GetComponents<UITweener>();
        }
	}
	public void Dismiss()
	{
		// Played in reverse, the scale shrinks from 1 to 0.9, and the alpha waits half the dismiss
		// duration before fading from 1 to 0 over the remaining half. With a duration of 0.3, the
		// fade runs from 0.15 to 0.3 seconds.
		for (int i = 0; i < dismissActions.Length; i++) {
			
			if (dismissActions[i] is TweenScale) {
				TweenScale sc = dismissActions[i] as TweenScale;
				sc.from.Set (0.9f, 0.9f, 0.9f);
				sc.to.Set (1f, 1f, 1f); 
				sc.duration = Var.DIALOG_DISMISS_DURATION;
			} else if (dismissActions[i] is TweenAlpha) {
				TweenAlpha ta = dismissActions[i] as TweenAlpha;
				ta.from  = 0f;
				ta.to = 1f; 
                ta.delay = Var.DIALOG_DISMISS_DURATION / 2;
				ta.duration = Var.DIALOG_DISMISS_DURATION / 2;
			}

			dismissActions[i].enabled = true;
			dismissActions[i].PlayReverse ();
			dismissActions[i].ResetToBeginning ();
		}
	}

	void OnEnable () {

        for (int i = 0; i < dismissActions.Length; i++) {
            dismissActions[i].enabled = false;
        }

        for (int i = 0; i < showActions.Length; i++)
        {

            if (showActions[i] is TweenScale)
            {
                TweenScale sc = showActions[i] as TweenScale;
                sc.from.Set(0.9f, 0.9f, 0.9f);
                sc.to.Set(1f, 1f, 1f);
                sc.duration = Var.DIALOG_STARTUP_DURATION;
            }
            else if (showActions[i] is TweenAlpha)
            {
                TweenAlpha ta = showActions[i] as TweenAlpha;
                ta.from = 0f;
                ta.to = 1f;
                ta.delay = 0f;
                ta.duration = Var.DIALOG_STARTUP_DURATION * 1.5f;
            }

            showActions[i].enabled = true;
            showActions[i].PlayForward();
            showActions[i].ResetToBeginning();
            showActions[i].PlayForward();
        }
	}
}
