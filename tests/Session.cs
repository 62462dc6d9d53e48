using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// The game run through the start command's host on a GAME_HOME of its own, with what it prints.
    /// </summary>
    sealed class Session : IDisposable
    {
        public readonly string Home;
        readonly StringWriter output = new StringWriter();

        /// <summary>
        /// before runs on the cleared world ahead of the boot, to set up saved state.
        /// </summary>
        public Session(Action before = null)
        {
            Home = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Home);
            Start(before);
        }

        void Start(Action before)
        {
            Simulation.Clear(Home);
            // The game starts as a new run of the program does: no listener, flag, count, queue or
            // list of its own is left from the last (its tables are kept).
            foreach (FieldInfo f in typeof(Boot).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition)
                .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)).Where(f => !f.IsLiteral))
            {
                object value = f.GetValue(null);
                if (value is System.Collections.ICollection && !(value is Array) && !(f.IsInitOnly && value is System.Collections.IDictionary))
                    value.GetType().GetMethod("Clear").Invoke(value, null);
                else if (!f.IsInitOnly && (typeof(Delegate).IsAssignableFrom(f.FieldType) || f.FieldType == typeof(bool) || f.FieldType == typeof(int)))
                    f.SetValue(null, f.FieldType == typeof(bool) ? (object)false : f.FieldType == typeof(int) ? (object)0 : null);
            }
            Simulation.Output = output;
            if (before != null)
            {
                before();
                PlayerPrefs.Save();
            }
            Host.Start();
        }

        /// <summary>
        /// Runs typed commands and returns what they printed.
        /// </summary>
        public string Run(params string[] commands)
        {
            int start = output.GetStringBuilder().Length;
            foreach (string command in commands)
                Host.Run(command);
            return output.ToString().Substring(start);
        }

        public string Show()
        {
            return Run("show");
        }

        /// <summary>
        /// Quits as the player would and starts again on the same GAME_HOME.
        /// </summary>
        public void Restart(Action before = null)
        {
            Host.Stop();
            Start(before);
        }

        public void WriteHomeFile(string name, string text)
        {
            File.WriteAllText(Path.Combine(Home, name), text);
        }

        /// <summary>
        /// The next daily reward is due tomorrow, so no daily popup opens.
        /// </summary>
        public static void DailyTaken()
        {
            PlayerPrefs.SetString("dailyRewardDate", DateTime.Now.AddDays(1).ToString("yyyy/MM/dd HH:mm:ss"));
        }

        public void Dispose()
        {
            Assert.True(Simulation.Errors.Count == 0, string.Join("\n", Simulation.Errors));
            Simulation.Output = Console.Out;
            Simulation.Clear();
            Directory.Delete(Home, true);
        }
    }
}
