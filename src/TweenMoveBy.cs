using UnityEngine;

/// <summary>
/// Tween the object's position.
/// </summary>

[AddComponentMenu("NGUI/Tween/Tween MoveBy")]
public class TweenMoveBy : UITweener
{
	private Vector3 from;
	public Vector3 to;
	
	/// <summary>
	/// Whether the tweening will be done in world space or local space.
	/// </summary>

	[HideInInspector] public bool worldSpace = false;

	Transform mTrans;
	UIRect mRect;
	
	void Awake ()
	{
		mRect = GetComponent<UIRect>();
		from=value;
	}

	/// <summary>
	/// Tween the value.
	/// </summary>

	protected override void OnUpdate (float factor, bool isFinished) { value = from + to*factor; }

	/// <summary>
	/// Start the tweening operation.
	/// </summary>

	static public TweenMoveBy Begin (GameObject go, float duration, Vector3 pos)
	{
		TweenMoveBy comp = UITweener.Begin<TweenMoveBy>(go, duration);
		comp.from = comp.value;
		comp.to = pos;

		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}

	[ContextMenu("Assume value of 'To'")]
	void SetCurrentValueToEnd () { value = to; }

	[ContextMenu("Assume value of 'From'")]
	void SetCurrentValueToStart () { value = from; }

	[ContextMenu("Set 'To' to current value")]
	public override void SetEndToCurrentValue () { to = value; }

	[ContextMenu("Set 'From' to current value")]
	public override void SetStartToCurrentValue () { from = value; }

	/// <summary>
	/// Cached transform.
	/// </summary>

	public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }

	/// <summary>
	/// Current value.
	/// </summary>
	
	[System.Obsolete("Use 'value' instead")]
	public Vector3 position { get { return this.value; } set { this.value = value; } }
	
	/// <summary>
	/// Tween's current value.
	/// </summary>
	
	public Vector3 value
	{
		get
		{
			return worldSpace ? cachedTransform.position : cachedTransform.localPosition;
		}
		set
		{
			if (mRect == null || !mRect.isAnchored || worldSpace)
			{
				if (worldSpace) cachedTransform.position = value;
				else cachedTransform.localPosition = value;
			}
			else
			{
				// Account for anchored rectangles
				value -= cachedTransform.localPosition;
				NGUIMath.MoveRect(mRect, value.x, value.y);
			}
		}
	}
}
