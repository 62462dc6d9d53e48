/// <summary>
/// A dispenser of treasures, else spiral snow.
/// </summary>
public class CreatorIcecreamSpiralPanel : CreatorPanel
{
}
