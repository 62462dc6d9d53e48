// Stand-in for Unity's engine (UnityEngine): a blank sprite; no art is loaded.
namespace UnityEngine
{
    public class Sprite : Object
    {
        /// <summary>
        /// A sprite of the texture's rect, named after the texture; nothing is drawn.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { name = texture.name };
        }
    }
}
