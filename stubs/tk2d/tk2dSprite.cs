// Stand-in for 2D Toolkit (tk2dSprite): a plain sprite; everything it has is in tk2dBaseSprite.
public class tk2dSprite : tk2dBaseSprite
{
}
