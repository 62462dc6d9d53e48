// Stand-in for 2D Toolkit's page scroller (tk2dUIScrollPage): a row of pages, one screen each,
// under a child named "Contents" that slides sideways to show the current page. A touch swiped
// sideways by more than a quarter page goes to the next or previous page.
using System.Collections.Generic;
using UnityEngine;

public class tk2dUIScrollPage : MonoBehaviour
{
    /// <summary>
    /// The name of the child that holds the pages (made when missing); ThemeSceneHandler finds it.
    /// </summary>
    const string ContentsName = "Contents";

    /// <summary>
    /// What each page is cloned from. It is hidden itself and is not a page. With none, pages are
    /// blank objects.
    /// </summary>
    public GameObject pageTemplate;

    /// <summary>
    /// The distance between pages along x, in world units: page i sits at x = i * pageLength in
    /// Contents, and Contents sits at x = -PageIndex * pageLength.
    /// </summary>
    public float pageLength = 10f;

    /// <summary>
    /// Seconds that GoToNextPage and GoToPrevPage take to slide.
    /// </summary>
    public float pageChangeDuration = 0.3f;

    [SerializeField]
    int pageCount = 1;

    int pageIndex;
    int settledIndex;
    Transform contents;
    readonly List<GameObject> pages = new List<GameObject>();
    IScrollPage listener;

    bool sliding;
    float slideFrom;
    float slideTo;
    float slideTime;
    float slideDuration;

    /// <summary>
    /// How many pages there are; takes effect on Invalidate.
    /// </summary>
    public int PageCount
    {
        get { return pageCount; }
        set { pageCount = Mathf.Max(0, value); }
    }

    /// <summary>
    /// The current page, or the page being slid to.
    /// </summary>
    public int PageIndex
    {
        get { return pageIndex; }
    }

    /// <summary>
    /// Who is told of page changes and asked to fill pages: set from code, else the first
    /// IScrollPage on this object or on one of its parents. It also gets the message
    /// OnCompleteSwipe(int previousPageIndex) after a slide to another page has ended.
    /// </summary>
    public IScrollPage Listener
    {
        get
        {
            if (listener != null && (!(listener is Object) || (Object)listener != null))
                return listener;
            for (Transform t = transform; t != null; t = t.parent)
            {
                IScrollPage[] found = t.GetComponents<IScrollPage>();
                if (found.Length > 0)
                    return found[0];
            }
            return null;
        }
        set { listener = value; }
    }

    void Awake()
    {
        FindContents();
        if (pageTemplate != null)
            pageTemplate.SetActive(false);
    }

    void FindContents()
    {
        if (contents != null)
            return;
        contents = transform.Find(ContentsName);
        if (contents == null)
        {
            contents = new GameObject(ContentsName).transform;
            contents.SetParent(transform, false);
        }
    }

    /// <summary>
    /// Makes PageCount pages (cloning pageTemplate for new ones, destroying ones beyond the count),
    /// lays them out, puts Contents at the current page (which stays within the pages) without a
    /// slide, and has the listener fill every page through OnUpdatePage.
    /// </summary>
    public void Invalidate()
    {
        FindContents();
        pages.RemoveAll(p => p == null);

        while (pages.Count < pageCount)
            pages.Add(NewPage(pages.Count));
        while (pages.Count > pageCount)
        {
            GameObject extra = pages[pages.Count - 1];
            pages.RemoveAt(pages.Count - 1);
            extra.SetActive(false);
            Destroy(extra);
        }

        for (int i = 0; i < pages.Count; ++i)
        {
            pages[i].name = "Page" + i;
            pages[i].transform.localPosition = new Vector3(i * pageLength, 0f, 0f);
        }

        pageIndex = Mathf.Clamp(pageIndex, 0, Mathf.Max(0, pageCount - 1));
        settledIndex = pageIndex;
        sliding = false;
        SetContentsX(-pageIndex * pageLength);

        IScrollPage target = Listener;
        if (target != null)
            for (int i = 0; i < pages.Count; ++i)
                target.OnUpdatePage(this, pages[i], i);
    }

    GameObject NewPage(int index)
    {
        GameObject page;
        if (pageTemplate != null)
            page = Instantiate(pageTemplate);
        else
            page = new GameObject();
        page.name = "Page" + index;
        page.transform.SetParent(contents, false);
        page.transform.localPosition = new Vector3(index * pageLength, 0f, 0f);
        page.SetActive(true);
        return page;
    }

    /// <summary>
    /// Goes to the page at index (kept within the pages): at once, or sliding over duration seconds
    /// when animate is set (a negative duration means pageChangeDuration). PageIndex changes at
    /// once; when Contents arrives at another page than the one it left, the listener gets
    /// OnChangedPage and then the message OnCompleteSwipe with the page it left.
    /// </summary>
    public void ChangePage(int index, bool animate = true, float duration = -1f)
    {
        if (pageCount <= 0)
            return;
        FindContents();
        pageIndex = Mathf.Clamp(index, 0, pageCount - 1);
        float target = -pageIndex * pageLength;

        if (duration < 0f)
            duration = pageChangeDuration;
        if (!animate || duration <= 0f)
        {
            sliding = false;
            SetContentsX(target);
            Arrive();
            return;
        }

        sliding = true;
        slideFrom = contents.localPosition.x;
        slideTo = target;
        slideTime = 0f;
        slideDuration = duration;
    }

    public void GoToNextPage()
    {
        if (pageIndex < pageCount - 1)
            ChangePage(pageIndex + 1, true, pageChangeDuration);
    }

    public void GoToPrevPage()
    {
        if (pageIndex > 0)
            ChangePage(pageIndex - 1, true, pageChangeDuration);
    }

    float touchedAt;

    void OnMouseDown()
    {
        touchedAt = Camera.main.ScreenToWorldPoint(Input.mousePosition).x;
    }

    void OnMouseUp()
    {
        float swiped = Camera.main.ScreenToWorldPoint(Input.mousePosition).x - touchedAt;
        if (swiped < -pageLength * 0.25f)
            GoToNextPage();
        else if (swiped > pageLength * 0.25f)
            GoToPrevPage();
    }

    void Update()
    {
        if (!sliding)
            return;
        slideTime += Time.deltaTime;
        float t = Mathf.Clamp01(slideTime / slideDuration);
        // Eases out: quick at first, settling onto the page.
        float eased = 1f - (1f - t) * (1f - t);
        SetContentsX(slideFrom + (slideTo - slideFrom) * eased);
        if (t >= 1f)
        {
            sliding = false;
            Arrive();
        }
    }

    void Arrive()
    {
        if (pageIndex == settledIndex)
            return;
        int previous = settledIndex;
        settledIndex = pageIndex;

        IScrollPage target = Listener;
        if (target == null)
            return;
        GameObject page = pageIndex < pages.Count ? pages[pageIndex] : null;
        target.OnChangedPage(this, page, pageIndex);
        Component owner = target as Component;
        if (owner != null)
            owner.SendMessage("OnCompleteSwipe", previous, SendMessageOptions.DontRequireReceiver);
    }

    void SetContentsX(float x)
    {
        Vector3 position = contents.localPosition;
        position.x = x;
        contents.localPosition = position;
    }
}
