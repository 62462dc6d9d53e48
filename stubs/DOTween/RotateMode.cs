// Stand-in for DOTween (DG.Tweening): how a rotation tween reaches its end angles. The game uses
// only FastBeyond360: the angles move straight to the end values, past 360 when asked.
namespace DG.Tweening
{
    public enum RotateMode
    {
        FastBeyond360
    }
}
