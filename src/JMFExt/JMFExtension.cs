namespace JMFExt
{
    /// <summary>
    /// The game's extension namespace, which several files import; none of them calls anything in
    /// it, so it holds no members.
    /// </summary>
    public static class JMFExtension
    {
    }
}
