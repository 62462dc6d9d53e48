/// <summary>
/// A dispenser of treasures.
/// </summary>
public class CreatorIcecreamPanel : CreatorPanel
{
}
