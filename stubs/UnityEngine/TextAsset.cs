// Stand-in for Unity's engine (UnityEngine): a text file under the game's Resources folder, read
// by Resources.Load.
namespace UnityEngine
{
    public class TextAsset : Object
    {
        internal string content = string.Empty;

        public string text { get { return content; } }
    }
}
