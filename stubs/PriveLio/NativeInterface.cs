// Stand-in for the PriveLio framework (PriveLio): the device's native calls. Quit quits the
// program (Application.Quit), mail prints what the device would send, and the bundle version is
// the running program's version.
using System.Reflection;
using UnityEngine;

namespace PriveLio
{
    public static class NativeInterface
    {
        public static void ApplicationQuit()
        {
            Application.Quit();
        }

        /// <summary>
        /// Opens the device's mail to write to address (subject may be null).
        /// </summary>
        public static void SendFeedback(string address, string subject)
        {
            Simulation.Device("mail to " + address + (string.IsNullOrEmpty(subject) ? string.Empty : ", subject " + subject));
        }

        /// <summary>
        /// The running program's version: its informational version, else its assembly version.
        /// </summary>
        public static string GetBundleVersion()
        {
            Assembly program = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
            AssemblyInformationalVersionAttribute info = program.GetCustomAttribute<AssemblyInformationalVersionAttribute>();
            if (info != null && !string.IsNullOrEmpty(info.InformationalVersion))
            {
                // The SDK adds "+" and the source revision; the version is what comes before.
                string version = info.InformationalVersion;
                int plus = version.IndexOf('+');
                return plus > 0 ? version.Substring(0, plus) : version;
            }
            return program.GetName().Version.ToString();
        }
    }
}
