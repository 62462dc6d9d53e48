/// <summary>
/// A dispenser of time bombs.
/// </summary>
public class CreatorBombPanel : CreatorPanel
{
}
