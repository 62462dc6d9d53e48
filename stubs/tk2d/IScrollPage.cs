// Stand-in for 2D Toolkit's page scroller callbacks (IScrollPage): what a tk2dUIScrollPage tells
// the behaviour that owns it.
using UnityEngine;

/// <summary>
/// Implemented by a behaviour on the scroll page's object or one of its parents; the scroll page
/// finds it there (see tk2dUIScrollPage.Listener).
/// </summary>
public interface IScrollPage
{
    /// <summary>
    /// The page at pageIndex has become the current page (scrollPage.PageIndex equals pageIndex),
    /// and the contents have arrived at it.
    /// </summary>
    void OnChangedPage(tk2dUIScrollPage scrollPage, GameObject page, int pageIndex);

    /// <summary>
    /// The page object at pageIndex must be filled in; called for every page by Invalidate.
    /// </summary>
    void OnUpdatePage(tk2dUIScrollPage scrollPage, GameObject page, int pageIndex);
}
