// Stand-in for Unity's engine (UnityEngine): the log goes to Simulation's log (and to standard
// error when the host asks for it).
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Simulation.WriteLog("log", message);
        }

        public static void LogWarning(object message)
        {
            Simulation.WriteLog("warning", message);
        }

        public static void LogError(object message)
        {
            Simulation.WriteLog("error", message);
        }

        public static void LogException(Exception exception)
        {
            Simulation.WriteLog("exception", exception);
        }
    }
}
