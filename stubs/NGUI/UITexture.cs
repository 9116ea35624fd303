// Stand-in for NGUI's UITexture: a widget showing a whole texture (kept in mainTexture).
public class UITexture : UIBasicSprite
{
}
