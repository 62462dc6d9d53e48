/// <summary>
/// The game's own facts for the platforms it talks to.
/// </summary>
public static class BMPlatform
{
    /// <summary>
    /// The game's app id, which starts the names of its server tables.
    /// </summary>
    public const string appID = "jewelice";
}
