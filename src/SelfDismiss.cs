using UnityEngine;

/// <summary>
/// Hides its object delay seconds of real time after each enable. Without a DialogDismissListener,
/// it deactivates the object and runs onFinished. With one, it passes onFinished to the listener
/// and calls Dismiss.
/// </summary>
public class SelfDismiss : MonoBehaviour {
	
	public float delay;
	
	private DialogDismissListener dismissListener;
	
	private float timeStart;
	
	private EventDelegate onFinished;
	
	private void Awake()
	{
		dismissListener = GetComponent<DialogDismissListener>();
	}
	
	private void OnEnable()
	{
		// Real time ignores Time.timeScale, so the delay still passes while the game is paused.
		timeStart = Time.realtimeSinceStartup;
	}
	
	public void SetOnFinished(EventDelegate del)
	{
		onFinished = del;
	}
	
	private void Update()
	{
		if (Time.realtimeSinceStartup - timeStart > delay)
		{
			if (dismissListener == null)
			{
				gameObject.SetActiveRecursively(false);
				
				if (onFinished != null)
				{
					onFinished.Execute();
				}
			}
			else
			{
				dismissListener.SetOnFinished(onFinished);
				dismissListener.Dismiss();
			}
		}
	}
}
