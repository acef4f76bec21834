/*
 * Passes clicks on this object's UIButton to a listener, together with a fixed button id. It does
 * this only while the button is enabled and not shown as disabled.
 */
using UnityEngine;

public class ButtonClickListener : MonoBehaviour
{
	public OnButtonClickListener buttonClickListener;
	public UIButton button;
	public int buttonId = -1;

	private void Awake()
	{
		this.button = base.GetComponent<UIButton>();
	}

	private void OnClick()
	{
		if (this.button != null && this.button.enabled && this.button.isEnabled && this.button.state != UIButtonColor.State.Disabled)
		{
			LogUtils.w("on click!" + this.buttonId);
			if (this.buttonClickListener != null)
			{
				this.buttonClickListener.OnButtonClick(this.buttonId);
			}
		}
	}
}
