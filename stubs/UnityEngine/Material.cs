// Stand-in for Unity's engine (UnityEngine): a blank material; no shader is drawn.
namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = Color.white;

        public bool HasProperty(string propertyName)
        {
            return propertyName == "_Color";
        }
    }
}
