// Stand-in for DOTween (DG.Tweening): how a looping tween starts each pass.
namespace DG.Tweening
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
