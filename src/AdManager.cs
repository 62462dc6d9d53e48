/// <summary>
/// Stand-in for the ad service (ads can't be had here): no banner is shown, so its height is 0.
/// </summary>
public static class AdManager
{
    public static float GetBannerHeightInPixel()
    {
        return 0f;
    }
}
