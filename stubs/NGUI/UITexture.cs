// Stand-in for NGUI's UITexture: a widget showing mainTexture.
public class UITexture : UIBasicSprite
{
}
