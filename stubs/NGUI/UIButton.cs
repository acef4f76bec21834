// Stand-in for NGUI's UIButton: enabled flag and the normal and pressed sprites, shown on the UISprite
// of the same object (the normal sprite is the sprite's name at first use).
public class UIButton : UIButtonColor
{
	public string pressedSprite;

	string mNormalSprite;
	bool mIsEnabled = true;

	public bool isEnabled
	{
		get { return enabled && mIsEnabled; }
		set { mIsEnabled = value; SetState(value ? State.Normal : State.Disabled); }
	}

	public string normalSprite
	{
		get
		{
			if (mNormalSprite == null)
			{
				UISprite sp = GetComponent<UISprite>();
				if (sp != null) mNormalSprite = sp.spriteName;
			}
			return mNormalSprite;
		}
		set
		{
			mNormalSprite = value;
			if (mState == State.Normal) SetSprite(value);
		}
	}

	protected override void SetState(State state)
	{
		string normal = normalSprite;
		base.SetState(state);
		string sp = state == State.Pressed ? pressedSprite : null;
		SetSprite(string.IsNullOrEmpty(sp) ? normal : sp);
	}

	void SetSprite(string sp)
	{
		UISprite sprite = GetComponent<UISprite>();
		if (sprite != null && !string.IsNullOrEmpty(sp)) sprite.spriteName = sp;
	}
}
