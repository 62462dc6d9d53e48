// Stand-in for HOTween (Holoville.HOTween): the ease curves the game uses.
namespace Holoville.HOTween
{
    public enum EaseType
    {
        Linear,
        EaseOutQuad,
        EaseInOutQuad,
        EaseInQuart,
        EaseInOutQuart,
        EaseInExpo,
        EaseOutBack,
        EaseOutElastic
    }
}
