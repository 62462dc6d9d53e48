// Stand-in for Unity's engine (UnityEngine): a blank texture of a size; no pixels are kept.
namespace UnityEngine
{
    public class Texture2D : Object
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public int width { get; private set; }

        public int height { get; private set; }
    }
}
