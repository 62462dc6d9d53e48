// Stand-in for the PriveLio framework (PriveLio): small tools for the board. Rand draws from its
// own generator, reseeded by Seed, so a level replays the same with the same seed;
// ExecuteForEachRandomIndex shuffles with UnityEngine.Random. The bound meshes are plain stand-ins:
// each is an empty mesh, since nothing is drawn.
using System;
using UnityEngine;

namespace PriveLio
{
    public static class BMTool
    {
        static int seed;
        static System.Random generator = new System.Random(0);

        static BMTool()
        {
            Simulation.Cleared += () => Seed = 0;
        }

        /// <summary>
        /// The seed of Rand; setting it restarts Rand's sequence.
        /// </summary>
        public static int Seed
        {
            get { return seed; }
            set
            {
                seed = value;
                generator = new System.Random(value);
            }
        }

        /// <summary>
        /// A random int from min up to max, max excluded; an empty range gives min.
        /// </summary>
        public static int Rand(int min, int max)
        {
            return max <= min ? min : generator.Next(min, max);
        }

        /// <summary>
        /// Calls action once for every index from..to (both included) in random order, stopping
        /// as soon as it returns false.
        /// </summary>
        public static void ExecuteForEachRandomIndex(int from, int to, Func<int, bool> action)
        {
            if (action == null || to < from)
                return;

            int[] order = new int[to - from + 1];
            for (int i = 0; i < order.Length; ++i)
                order[i] = from + i;
            for (int i = order.Length - 1; i > 0; --i)
            {
                int j = UnityEngine.Random.Range(0, i + 1);
                int t = order[i];
                order[i] = order[j];
                order[j] = t;
            }

            foreach (int index in order)
            {
                if (!action(index))
                    return;
            }
        }

        /// <summary>
        /// A length in screen pixels as a length in the camera's world units.
        /// </summary>
        public static float ConvertPixelToWorldLength(Camera camera, float pixels)
        {
            if (camera == null)
            {
                Debug.LogError("BMTool.ConvertPixelToWorldLength: no camera");
                return 0f;
            }
            Vector3 a = camera.ScreenToWorldPoint(new Vector3(0f, 0f, 0f));
            Vector3 b = camera.ScreenToWorldPoint(new Vector3(0f, pixels, 0f));
            return b.y - a.y;
        }

        /// <summary>
        /// The cells' outline, as a blank mesh: nothing draws it.
        /// </summary>
        public static Mesh CreateBoundMeshFromBlocks<T>(T[] blocks, float blockScale, float border, float round, float lineWidth, float lineScale)
        {
            return new Mesh();
        }

        /// <summary>
        /// The rect's outline, as a blank mesh: nothing draws it.
        /// </summary>
        public static Mesh CreateBoundMeshFromRect(Rect rc, float lineWidth, float round, float lineUVScale)
        {
            return new Mesh();
        }
    }
}
