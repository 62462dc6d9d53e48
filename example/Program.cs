using System;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The start: does Unity's part for the game. It registers the prefabs, creates the boot
    /// object, then reads typed commands from standard input, one a line (see README.md).
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            Simulation.EchoLog = Environment.GetEnvironmentVariable("GAME_LOG") == "1";
            Host.Start();
            string line;
            while (!Simulation.QuitRequested && (line = Console.ReadLine()) != null)
                Host.Run(line);
            Host.Stop();
            return 0;
        }
    }
}
