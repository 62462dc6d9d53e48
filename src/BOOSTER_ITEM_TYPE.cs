/// <summary>
/// The boosters of the play-ready popup; the lowercased name is the wallet item.
/// </summary>
public enum BOOSTER_ITEM_TYPE
{
    LINER,
    BOMB,
    RAINBOW,
}
