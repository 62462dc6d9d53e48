// Stand-in for the PriveLio framework (PriveLio.Context), reached by its short name. Some of the
// game's files name the framework's inner namespaces through "using PriveLio;" alone
// (Context.UncleBill, Context.BADManager, Context.SocialPlatformBase), which Unity's old Mono
// compiler accepted and C# does not. This class gives those names: each is the
// PriveLio.Context class itself, under a second name.
public static class Context
{
    public abstract class BADManager : PriveLio.Context.BADManager
    {
    }

    public abstract class SocialPlatformBase : PriveLio.Context.SocialPlatformBase
    {
    }

    public abstract class UncleBill : PriveLio.Context.UncleBill
    {
    }
}
