// Stand-in for Unity's engine (UnityEngine): an axis-aligned box.
namespace UnityEngine
{
    public struct Bounds
    {
        public Vector3 center;
        Vector3 m_Extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            m_Extents = size * 0.5f;
        }

        public Vector3 extents { get { return m_Extents; } set { m_Extents = value; } }
        public Vector3 size { get { return m_Extents * 2f; } set { m_Extents = value * 0.5f; } }
        public Vector3 min { get { return center - m_Extents; } }
        public Vector3 max { get { return center + m_Extents; } }

        public void Encapsulate(Vector3 point)
        {
            SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point));
        }

        public void Encapsulate(Bounds bounds)
        {
            Encapsulate(bounds.min);
            Encapsulate(bounds.max);
        }

        /// <summary>
        /// Private in this stub, unlike Unity's Bounds, where SetMinMax is public.
        /// </summary>
        void SetMinMax(Vector3 newMin, Vector3 newMax)
        {
            m_Extents = (newMax - newMin) * 0.5f;
            center = newMin + m_Extents;
        }

        public static bool operator ==(Bounds a, Bounds b)
        {
            return a.center == b.center && a.m_Extents == b.m_Extents;
        }

        public static bool operator !=(Bounds a, Bounds b)
        {
            return !(a == b);
        }
    }
}
