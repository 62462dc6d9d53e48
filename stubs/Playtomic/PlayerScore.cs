// Stand-in for the Playtomic SDK (Playtomic): one leaderboard row, as saved and listed. The
// server's file keeps its members by these names; fields come back with text values as strings.
using System.Text.Json.Serialization;

public class PlayerScore
{
    public string playername;
    public string playerid;
    public long points;
    public string table;
    public PDictionary fields = new PDictionary();

    /// <summary>
    /// For Save: when false, the player keeps one row in the table, the newest.
    /// </summary>
    [JsonIgnore]
    public bool allowduplicates;
}
