// Stand-in for NGUI's UIWidget: holds color (alpha is its a), size and texture; nothing is drawn.
using UnityEngine;

public class UIWidget : UIRect
{
	public Color color = Color.white;
	public int width = 100;
	public int height = 100;

	public override float alpha
	{
		get { return color.a; }
		set { Color c = color; c.a = value; color = c; }
	}

	public virtual Texture mainTexture { get; set; }

	public virtual void MakePixelPerfect() { }
}
