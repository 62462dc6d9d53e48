// Stand-in for HOTween (Holoville.HOTween): how a looping tween starts each pass.
namespace Holoville.HOTween
{
    public enum LoopType
    {
        /// <summary>
        /// Each pass starts again from the start.
        /// </summary>
        Restart,

        /// <summary>
        /// Every second pass goes back from the end to the start.
        /// </summary>
        Yoyo
    }
}
