/// <summary>
/// A dispenser of time bombs, else spiral snow.
/// </summary>
public class CreatorSpiralBombPanel : CreatorPanel
{
}
