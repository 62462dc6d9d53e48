// Stand-in for the Facebook SDK's helper (FBHelper): a Facebook user's profile.
public class FBUser
{
    internal FBUser(string id, string name)
    {
        ID = id;
        Name = name;
    }

    public string ID { get; private set; }

    public string Name { get; private set; }
}
