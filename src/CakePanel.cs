/// <summary>
/// A cake filling the cell: matches next to it and powers eat it a step at a time, and when it is
/// gone the cell is plain. Pieces cannot fall through it.
/// </summary>
public class CakePanel : SnowPanel
{
}
