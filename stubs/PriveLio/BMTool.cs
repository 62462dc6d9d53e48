// Stand-in for the PriveLio framework (PriveLio): small tools for the board. Rand draws from its
// own generator, reseeded by Seed, so a level replays the same with the same seed;
// ExecuteForEachRandomIndex shuffles with UnityEngine.Random. The bound meshes outline cells or a
// rect with strips of lineWidth (no rounded corners or texture coordinates: nothing is drawn).
using System;
using System.Collections.Generic;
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
        /// The outline of the cells (each with int fields X and Y, the cell's column and row) as
        /// strips along every cell side that borders no other cell, cells blockScale apart and
        /// centred as the 9x9 board is.
        /// </summary>
        public static Mesh CreateBoundMeshFromBlocks<T>(T[] blocks, float blockScale, float border, float round, float lineWidth, float lineScale)
        {
            HashSet<Vector2> cells = new HashSet<Vector2>();
            foreach (T block in blocks)
                cells.Add(new Vector2(Convert.ToInt32(typeof(T).GetField("X").GetValue(block)), Convert.ToInt32(typeof(T).GetField("Y").GetValue(block))));

            List<Vector3> vertices = new List<Vector3>();
            float half = blockScale * 0.5f + border;
            foreach (Vector2 cell in cells)
            {
                Vector3 c = new Vector3((cell.x - 4f) * blockScale, (cell.y - 4f) * blockScale, 0f);
                if (!cells.Contains(new Vector2(cell.x, cell.y + 1)))
                    AddStrip(vertices, c + new Vector3(-half, half, 0f), c + new Vector3(half, half, 0f), lineWidth);
                if (!cells.Contains(new Vector2(cell.x, cell.y - 1)))
                    AddStrip(vertices, c + new Vector3(-half, -half, 0f), c + new Vector3(half, -half, 0f), lineWidth);
                if (!cells.Contains(new Vector2(cell.x - 1, cell.y)))
                    AddStrip(vertices, c + new Vector3(-half, -half, 0f), c + new Vector3(-half, half, 0f), lineWidth);
                if (!cells.Contains(new Vector2(cell.x + 1, cell.y)))
                    AddStrip(vertices, c + new Vector3(half, -half, 0f), c + new Vector3(half, half, 0f), lineWidth);
            }
            return NewMesh(vertices);
        }

        /// <summary>
        /// The outline of the rect as four strips of lineWidth.
        /// </summary>
        public static Mesh CreateBoundMeshFromRect(Rect rc, float lineWidth, float round, float lineUVScale)
        {
            List<Vector3> vertices = new List<Vector3>();
            Vector3 a = new Vector3(rc.x, rc.y, 0f), b = new Vector3(rc.x + rc.width, rc.y, 0f);
            Vector3 c = new Vector3(rc.x + rc.width, rc.y + rc.height, 0f), d = new Vector3(rc.x, rc.y + rc.height, 0f);
            AddStrip(vertices, a, b, lineWidth);
            AddStrip(vertices, b, c, lineWidth);
            AddStrip(vertices, c, d, lineWidth);
            AddStrip(vertices, d, a, lineWidth);
            return NewMesh(vertices);
        }

        // A quad of width along the segment from a to b.
        static void AddStrip(List<Vector3> vertices, Vector3 a, Vector3 b, float width)
        {
            Vector3 along = b - a;
            Vector3 side = new Vector3(-along.y, along.x, 0f) * (width * 0.5f / Mathf.Max(along.magnitude, 0.0001f));
            vertices.Add(a - side);
            vertices.Add(a + side);
            vertices.Add(b + side);
            vertices.Add(b - side);
        }

        static Mesh NewMesh(List<Vector3> vertices)
        {
            int[] triangles = new int[vertices.Count / 4 * 6];
            for (int q = 0; q < vertices.Count / 4; ++q)
            {
                int v = q * 4;
                int[] quad = { v, v + 1, v + 2, v, v + 2, v + 3 };
                Array.Copy(quad, 0, triangles, q * 6, 6);
            }
            return new Mesh { vertices = vertices.ToArray(), triangles = triangles };
        }
    }
}
