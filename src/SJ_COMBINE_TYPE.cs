/// <summary>
/// The special jewels a special-jewel level asks for, in the order of Level.specialJewels: a line
/// (L), a bomb (B) or a rainbow (R) fired, alone or swapped with another.
/// </summary>
public enum SJ_COMBINE_TYPE
{
    L,
    LL,
    LB,
    LR,
    B,
    BB,
    BR,
    R,
    RR,
}
