// Stand-in for 2D Toolkit (tk2dSlicedSprite): a nine-sliced sprite; the game only names its sprite,
// so it keeps what tk2dBaseSprite keeps.
public class tk2dSlicedSprite : tk2dBaseSprite
{
}
