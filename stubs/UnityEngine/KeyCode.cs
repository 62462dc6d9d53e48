// Stand-in for Unity's engine (UnityEngine): the keys the game reads (Escape is the device's back key).
namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        Alpha0 = 48,
        Alpha1 = 49,
        Alpha2 = 50,
        Alpha3 = 51,
        Alpha4 = 52,
        Alpha5 = 53,
        Alpha6 = 54,
        Alpha7 = 55,
        Alpha8 = 56,
        Alpha9 = 57,
        A = 97,
        S = 115,
    }
}
