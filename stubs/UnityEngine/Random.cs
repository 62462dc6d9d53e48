// Stand-in for Unity's engine (UnityEngine): a seeded generator, so runs repeat.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random generator = new System.Random(0);

        public static int seed
        {
            set { generator = new System.Random(value); }
        }

        internal static void Reset()
        {
            generator = new System.Random(0);
        }

        public static float value
        {
            get { return (float)generator.NextDouble(); }
        }

        /// <summary>
        /// max is exclusive; an empty range gives min.
        /// </summary>
        public static int Range(int min, int max)
        {
            return max <= min ? min : generator.Next(min, max);
        }

        /// <summary>
        /// max is inclusive.
        /// </summary>
        public static float Range(float min, float max)
        {
            return min + (max - min) * (float)generator.NextDouble();
        }
    }
}
