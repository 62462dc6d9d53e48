using UnityEngine;

/// <summary>
/// Stand-in for the ad banner's anchor (ads can't be had here): UI that sits above the banner.
/// BannerActive says whether the banner shows; no banner is shown, so it starts false.
/// </summary>
public class BannerAnchor : MonoBehaviour
{
    public static bool BannerActive = false;
}
