// Stand-in for DOTween (DG.Tweening): the ease curves the game uses.
namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        InSine,
        InQuad,
        OutQuad,
        InQuart,
        OutQuart,
        InOutQuint,
        OutExpo,
        InBack,
        OutBack,
        InOutBack
    }
}
