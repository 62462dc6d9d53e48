// Stand-in for Unity's engine (UnityEngine): a blank material; no shader is drawn.
namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = Color.white;
        readonly System.Collections.Generic.Dictionary<string, Vector2> textureOffsets = new System.Collections.Generic.Dictionary<string, Vector2>();

        public void SetTextureOffset(string propertyName, Vector2 offset)
        {
            textureOffsets[propertyName] = offset;
        }

        public bool HasProperty(string propertyName)
        {
            return propertyName == "_Color";
        }
    }
}
