// Stand-in for NGUI's UIBasicSprite: the shared base of sprites and textures (flip setting).
public abstract class UIBasicSprite : UIWidget
{
	public enum Flip { Nothing, Horizontally, Vertically }

	public Flip flip = Flip.Nothing;
}
