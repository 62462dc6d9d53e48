// Stand-in for the PriveLio framework (PriveLio.Unity): the hidden object that gives the framework
// its frames. It runs, on the next frame, the answers that a store, server or game centre would
// send later, and every frame the framework's running jobs (number animations), on the simulated
// clock.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PriveLio.Unity
{
    internal sealed class FrameworkDriver : MonoBehaviour
    {
        static FrameworkDriver instance;
        static List<Action> pending = new List<Action>();
        static readonly List<Func<float, bool>> jobs = new List<Func<float, bool>>();

        static FrameworkDriver()
        {
            Simulation.Cleared += Forget;
        }

        /// <summary>
        /// Runs the action on the next frame.
        /// </summary>
        public static void Later(Action action)
        {
            if (action == null)
                return;
            Ensure();
            pending.Add(action);
        }

        /// <summary>
        /// Runs the job every frame with the frame's delta time until it returns false.
        /// </summary>
        public static void EveryFrame(Func<float, bool> job)
        {
            if (job == null)
                return;
            Ensure();
            jobs.Add(job);
        }

        static void Ensure()
        {
            // A cleared world destroys the object, and a destroyed object compares equal to null.
            if (instance == null)
            {
                GameObject go = new GameObject("PriveLio (driver)");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<FrameworkDriver>();
            }
        }

        static void Forget()
        {
            instance = null;
            pending = new List<Action>();
            jobs.Clear();
        }

        void Update()
        {
            if (instance != this)
                return;

            // Actions queued while these run wait for the next frame.
            List<Action> due = pending;
            pending = new List<Action>();
            foreach (Action action in due)
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }

            float deltaTime = Time.deltaTime;
            foreach (Func<float, bool> job in jobs.ToArray())
            {
                bool goOn;
                try
                {
                    goOn = job(deltaTime);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    goOn = false;
                }
                if (!goOn)
                    jobs.Remove(job);
            }
        }
    }
}
