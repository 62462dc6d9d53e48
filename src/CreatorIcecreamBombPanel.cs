/// <summary>
/// A dispenser of treasures, else time bombs.
/// </summary>
public class CreatorIcecreamBombPanel : CreatorPanel
{
}
