// Stand-in for the PriveLio framework (PriveLio.Store), reached by its short name. A game file
// names Store.UncleBill through "using PriveLio;" alone, which Unity's old Mono compiler accepted
// and C# does not. This class gives that name: the PriveLio.Store.UncleBill class itself, under a
// second name.
public static class Store
{
    public abstract class UncleBill : PriveLio.Store.UncleBill
    {
    }
}
