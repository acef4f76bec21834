// Stand-in for NGUI's UIButtonColor: keeps the button's state (Normal, Hover, Pressed, Disabled).
public class UIButtonColor : UIWidgetContainer
{
	public enum State { Normal, Hover, Pressed, Disabled }

	protected State mState = State.Normal;

	public State state
	{
		get { return mState; }
		set { SetState(value); }
	}

	protected virtual void SetState(State state) { mState = state; }
}
