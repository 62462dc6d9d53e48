// Stand-in for the PriveLio framework (PriveLio.Diagnostics): assertions that log a failed
// condition as an error and let the game go on.
using UnityEngine;

namespace PriveLio.Diagnostics
{
    public static class Debugger
    {
        /// <summary>
        /// Logs an error when the condition is false; never throws.
        /// </summary>
        public static void Assert(bool condition, string message = null)
        {
            if (condition)
                return;
            Debug.LogError(message == null ? "Assertion failed" : "Assertion failed: " + message);
        }
    }
}
