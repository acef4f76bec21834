/*
 * Delays hiding a dialog until its dismiss animation has had time to play. Dismiss starts every
 * child DialogTweener once. Update then deactivates the object and runs the registered callbacks
 * once Var.DIALOG_DISMISS_DURATIONX seconds of real time have passed. Enabling the object again
 * clears the flag and restores full alpha.
 */
using UnityEngine;
using System.Collections.Generic;
public class DialogDismissListener : MonoBehaviour {
	private bool dismiss;
	private float startTime;
	List<EventDelegate> onFinished = new List<EventDelegate>();

	void Awake () {
		dismiss = false;
	}

	public void Dismiss () {
		if (!dismiss) {
			dismiss = true;

            DialogTweener[] actions = transform.GetComponentsInChildren<DialogTweener>();

            for (int i = 0; i < actions.Length;i++)
            {
                actions[i].Dismiss();
            }

			// Real time is used, so the delay still runs when Time.timeScale is zero.
			startTime = Time.realtimeSinceStartup;
		}
	}
    public bool IsDismissing () {
        return dismiss;
    }
	void OnEnable () {
		dismiss = false;
        GetComponent<UIWidget>().alpha = 1;
	}
	
	public void SetOnFinished(EventDelegate del) {
		EventDelegate.Set (onFinished, del);
	}

	void Update () {
		if (dismiss) {
			if (Time.realtimeSinceStartup - startTime > Var.DIALOG_DISMISS_DURATIONX) {
				gameObject.SetActive(false);
				EventDelegate.Execute(onFinished);
			}
		}
	}
}
