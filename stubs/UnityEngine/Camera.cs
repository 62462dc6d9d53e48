// Stand-in for Unity's engine (UnityEngine): an orthographic camera over a 640x960 screen; nothing
// is drawn, only its point conversions are worked out.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 8f;
        public float pixelWidth = 640f;
        public float pixelHeight = 960f;

        public static Camera main
        {
            get
            {
                Camera[] cameras = World.AllComponents().OfType<Camera>().Where(c => c.isActiveAndEnabled).ToArray();
                // When no active camera carries the MainCamera tag, this falls back to the first
                // active camera; Unity gives null then.
                return cameras.FirstOrDefault(c => c.tag == "MainCamera") ?? cameras.FirstOrDefault();
            }
        }

        public float aspect
        {
            get { return pixelWidth / pixelHeight; }
        }

        float UnitsPerPixel
        {
            get { return orthographicSize * 2f / pixelHeight; }
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 d = position - transform.position;
            return new Vector3(d.x / UnitsPerPixel + pixelWidth / 2f, d.y / UnitsPerPixel + pixelHeight / 2f, d.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return transform.position + new Vector3((position.x - pixelWidth / 2f) * UnitsPerPixel, (position.y - pixelHeight / 2f) * UnitsPerPixel, position.z);
        }
    }
}
