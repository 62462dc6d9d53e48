// Stand-in for the Playtomic SDK (Playtomic): a bag of named values, as the SDK sends them.
using System.Collections.Generic;

public class PDictionary : Dictionary<string, object>
{
    /// <summary>
    /// The value under key as a string, or null when there is none.
    /// </summary>
    protected string GetString(string key)
    {
        object value;
        return TryGetValue(key, out value) && value != null ? value.ToString() : null;
    }
}
