using UnityEngine;

/// <summary>
/// The analytics events of play: stages started and ended, and named events with their values.
/// There is no analytics service here: each event is written to the log.
/// </summary>
public static class DWATTHelper
{
    public static void logEvent(string name, params string[] values)
    {
        Debug.Log("analytics " + name + ": " + string.Join(", ", values));
    }

    public static void startStageEvent(string stage)
    {
        Debug.Log("analytics stage start: " + stage);
    }

    public static void endStageEvent(bool cleared, int grade)
    {
        Debug.Log("analytics stage end: " + (cleared ? "cleared, grade " + grade : "failed"));
    }
}
