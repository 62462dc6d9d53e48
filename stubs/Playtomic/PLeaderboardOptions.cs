// Stand-in for the Playtomic SDK (Playtomic): what Leaderboards.List asks for, kept as named values.
public class PLeaderboardOptions : PDictionary
{
    /// <summary>
    /// The table to list.
    /// </summary>
    public string table
    {
        get { return GetString("table"); }
        set { this["table"] = value; }
    }

    /// <summary>
    /// Only this player's rows, when set.
    /// </summary>
    public string playerid
    {
        get { return GetString("playerid"); }
        set { this["playerid"] = value; }
    }
}
