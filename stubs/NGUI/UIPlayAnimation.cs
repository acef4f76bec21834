// Stand-in for NGUI's UIPlayAnimation: plays the target's animation (clipName, or its default) when
// the object is clicked, while enabled.
using UnityEngine;

public class UIPlayAnimation : MonoBehaviour
{
	public Animation target;
	public string clipName;

	void OnClick()
	{
		if (!enabled || target == null) return;
		if (string.IsNullOrEmpty(clipName)) target.Play();
		else target.Play(clipName);
	}
}
