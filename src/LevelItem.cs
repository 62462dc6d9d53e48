/*
 * Draws one pooled button on the level map, showing the level's number, a colored background and
 * its star grade. UpdateItem must run after Awake because it uses boxCollider. Stars and clicks
 * are enabled only for opened levels. Clicks go to the static onClickLevel, which Release clears
 * for every item.
 */
using UnityEngine;
using System;

public class LevelItem : BMRecycler
{
    public tk2dSprite background;
    public tk2dTextMesh number;
    public tk2dSprite[] stars;

    public static Action<int> onClickLevel;

    private string[] bgColors = { "red", "yellow", "green", "blue", "purple", "orange", "penguin", "purple2", "yeti" };
    private Data.Level level;
    private BoxCollider boxCollider;
    /// <summary>
    /// Static, so only the first Awake measures the bounds. All items share ItemBounds, and the
    /// layout code uses it as the cell size.
    /// </summary>
    private static bool initialized = false;

    public static Bounds ItemBounds { get; private set; }

    void Awake()
    {
        if(!initialized)
        {
            ItemBounds = DKExtention.DonkeyExtention.GetBoundsRecursive(gameObject, false);
            initialized = true;
        }

        boxCollider = GetComponent<BoxCollider>();
    }

    public void UpdateItem(Data.Level _level)
    {
        level = _level;

        for(int i = 0; i < stars.Length; ++i)
        {
            stars[i].gameObject.SetActive(level.Opened);
            if (stars[i].gameObject.activeSelf)
                stars[i].spriteName = i < level.record.Grade ? "level_star" : "level_star_bg";
        }

        if(level.Opened)
        {
            background.transform.localPosition = Vector3.zero;
            // level.Type is used as an index into bgColors; for example, Type 2 gives
            // "level_green" when the level is open and "locked_green" when it is not.
            background.spriteName = "level_" + bgColors[(int)level.Type];
        }
        else
        {
            background.transform.localPosition = new Vector3(0, 0.5f, 0);
            background.spriteName = "locked_" + bgColors[(int)level.Type];
        }

        // Shrinks the label to 0.8 for index 99 and above, which displays as 100 or more because
        // the text is Index + 1.
        number.scale = level.Index < 99 ? Vector3.one : Vector3.one * 0.8f;
        number.text = (level.Index + 1).ToString();
        number.Commit();

        boxCollider.enabled = _level.Opened;
    }

    void OnClick(tk2dUIItem item)
    {
        if (onClickLevel != null)
            onClickLevel(level.Index);
    }

    public override void Release()
    {
        base.Release();
        // onClickLevel is static, so releasing any single item removes every subscriber, including
        // the scene's handler.
        onClickLevel = null;
    }
}
