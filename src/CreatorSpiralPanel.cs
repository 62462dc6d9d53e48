/// <summary>
/// A dispenser of spiral snow.
/// </summary>
public class CreatorSpiralPanel : CreatorPanel
{
}
