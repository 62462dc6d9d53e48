// Stand-in for Unity's engine (UnityEngine): the device reports a network, since the stand-ins
// play the servers; OpenURL and Quit print what they would do.
namespace UnityEngine
{
    public static class Application
    {
        public static NetworkReachability internetReachability
        {
            get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
        }

        public static string persistentDataPath
        {
            get { return Simulation.Home; }
        }

        public static void OpenURL(string url)
        {
            Simulation.Device("open url: " + url);
        }

        public static void Quit()
        {
            PlayerPrefs.Save();
            Simulation.Device("quit");
            Simulation.QuitRequested = true;
        }
    }
}
