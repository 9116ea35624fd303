// Stand-in for NGUI's UISprite: an atlas sprite widget keeping its sprite name and gradient colors.
using UnityEngine;

public class UISprite : UIBasicSprite
{
	public string spriteName;
	public Color gradientTop = Color.white;
	public Color gradientBottom = new Color(0.7f, 0.7f, 0.7f);
}
