/*
 * Flies an arrow in a straight line from a start point to an end point over a given duration, runs
 * the registered finish callbacks, and can then keep the arrow placed relative to a target. Init
 * aims the arrow along its path and starts a linear 0-to-1 interpolator that Update turns into a
 * position. SetOffset records the arrow's offset from the target. After that, LateUpdate either
 * carries the arrow along with the target or, for a score of -1, drifts it at a fixed speed.
 */
using System.Collections.Generic;
using UnityEngine;

public class ArrowAuto : MonoBehaviour
{
	private Vector3 startPos;
	private Vector3 endPos;
	private float duration;
	public GameController gameController;
	public Transform targetTransform;
	private readonly List<EventDelegate> onFinished = new List<EventDelegate>();
	private bool isOffsetSet;
	private float offsetXBetweenTargetAndArrow;
	private float offsetYBetweenTargetAndArrow;
	private int score;
	private Vector3 targetSpeed;
	private Interpolator interpolator;

	public void Init(GameController gameController, Transform targetTransform, Vector3 startPos, Vector3 endPos, float duration)
	{
		this.gameController = gameController;
		this.targetTransform = targetTransform;
		this.startPos = startPos;
		this.endPos = endPos;
		base.enabled = true;
		// LookRotation turns the arrow's forward axis to point along the flight direction.
		base.transform.rotation = Quaternion.LookRotation(endPos - startPos);
		this.interpolator = Interpolator.CREATE(Interpolator.EaseType.Linear, 0f, 1f, duration);
		this.isOffsetSet = false;
	}

	private void LateUpdate()
	{
		if (this.isOffsetSet)
		{
			// A score of -1 moves the arrow by targetSpeed per second until it is at or below y 0.
			// Any other score pins it to the target at the recorded offset and keeps its own z.
			if (this.score == -1)
			{
				if (base.transform.position.y > 0f)
				{
					base.transform.position += Time.deltaTime * this.targetSpeed;
				}
			}
			else
			{
				base.transform.position = new Vector3(this.targetTransform.position.x + this.offsetXBetweenTargetAndArrow, this.targetTransform.position.y + this.offsetYBetweenTargetAndArrow, base.transform.position.z);
			}
		}
		else
		{
			switch (this.gameController.arrowState)
			{
			case GameState.Prepare:
			case GameState.Idle:
			case GameState.StartTouching:
			case GameState.Touching:
				this.isOffsetSet = false;
				break;
			// While the state is Flying, the offset is refreshed each frame but isOffsetSet stays
			// false, so the arrow is not moved here.
			case GameState.Flying:
				this.offsetXBetweenTargetAndArrow = base.transform.position.x - this.targetTransform.position.x;
				this.offsetYBetweenTargetAndArrow = base.transform.position.y - this.targetTransform.position.y;
				break;
			case GameState.Dead:
				if (this.isOffsetSet)
				{
					if (this.score == -1)
					{
						if (base.transform.position.y > 0f)
						{
							base.transform.position += Time.deltaTime * this.targetSpeed;
						}
					}
					else
					{
						base.transform.position = new Vector3(this.targetTransform.position.x + this.offsetXBetweenTargetAndArrow, this.targetTransform.position.y + this.offsetYBetweenTargetAndArrow, base.transform.position.z);
					}
				}
				break;
			}
		}
	}

	public void SetOffset(int score, Vector3 targetSpeed)
	{
		this.score = score;
		this.targetSpeed = targetSpeed;
		// The offset comes from the arrow's current position, so call SetOffset once the arrow is
		// where it should stick.
		this.offsetXBetweenTargetAndArrow = base.transform.position.x - this.targetTransform.position.x;
		this.offsetYBetweenTargetAndArrow = base.transform.position.y - this.targetTransform.position.y;
		this.isOffsetSet = true;
	}

	public void SetOnFinished(EventDelegate del)
	{
		EventDelegate.Set(this.onFinished, del);
	}

	private void Update()
	{
		if (this.interpolator != null)
		{
			this.interpolator.Update();
			float progress = this.interpolator.Get();
			base.transform.position = Vector3.Lerp(this.startPos, this.endPos, progress);
			// The callbacks are cleared after they run, so each registered delegate fires once.
			if (progress >= 1f)
			{
				EventDelegate.Execute(this.onFinished);
				this.onFinished.Clear();
			}
		}
	}
}
