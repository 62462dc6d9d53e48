/*
 * Builds the scrolling level map. OnEnterScene takes the starting level as its param, pulls titles
 * and level items from the pool, and lays out three areas of 30, 30 and 40 levels in rows of four,
 * with y growing downward. Any area that starts at or past the loaded LevelCount gets a title
 * marked coming soon and no items. It then sizes the scroll area and scrolls to the requested
 * area. Clicks arrive through LevelItem.onClickLevel, which is subscribed on enter and removed on
 * leave, and open the ready popup, which can switch to the play scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelSceneHandler : MonoBehaviour, IHandlerBase, IGameScene
{
    public tk2dCamera cam;
    public Vector2 margin;
    public tk2dTextMesh totalCount;

    public tk2dUIScrollableArea scrollArea;

    List<LevelItem> levelItems = new List<LevelItem>();
    List<AreaTitle> titles = new List<AreaTitle>();

    /// <summary>
    /// cursor adds these counts, so area j starts at the sum of the earlier counts (0, 30, 60),
    /// matching the switch cases below.
    /// </summary>
    static int[] areaLevelCounts = { 30, 30, 40 };

    public bool isEditorMode = false;

    void Awake()
    {
        Director.InspectPublicField(this);
        // Uses the camera whose configuration this one inherits, when there is one.
        cam = cam.InheritConfig == null ? cam : cam.InheritConfig;
    }

    public void DoDataExchange()
    {
    }

    public void OnEnterScene(object param)
    {
        // param must be a boxed int; any other type throws on this cast.
        int areaStartLevel = (int)param;

        LevelItem.onClickLevel += OnClickLevel;

        // Returns items from an earlier visit to the pool before building again.
        ClearItems();

        int cursor = 0;
        float y = 0;
        for (int j = 0; j < areaLevelCounts.Length; ++j)
        {
            var title = BMPool.GetItem<AreaTitle>("AreaTitle", scrollArea.contentContainer.transform);
            title.transform.localPosition = Vector3.down * y;
            title.UpdateTitle(DataContainer<Data.Root>.Data.currentTheme, j);

            titles.Add(title);

            // cursor holds the first level index of area j; the area is coming soon once that
            // index reaches the total level count.
            if (DataContainer<Data.Root>.Data.LevelCount <= cursor)
            {
                title.EnableComingSoon = true;
            }
            else
            {
                title.EnableComingSoon = false;
            }

            y += title.Height + margin.y;

            if (DataContainer<Data.Root>.Data.LevelCount <= cursor)
            {
                cursor += areaLevelCounts[j];
            }
            else
            {
                for (int i = 0; i < areaLevelCounts[j]; ++i)
                {
                    int index = cursor + i;
                    if (index >= DataContainer<Data.Root>.Data.LevelCount)
                    {
                        break;
                    }

                    // Starts a new row every fourth item: at i = 4, y moves down by one item
                    // height plus the margin before the item is placed.
                    if (i > 0 && i % 4 == 0)
                        y += LevelItem.ItemBounds.size.y + margin.y;

                    var item = BMPool.GetItem<LevelItem>("Level", scrollArea.contentContainer.transform);
                    // Centers the four columns: x is margin.x times -1.5, -0.5, 0.5 and 1.5 for i
                    // % 4 = 0 to 3.
                    Vector3 cpos = new Vector3(margin.x * -1.5f + (i % 4) * margin.x, -y, 0);
                    item.transform.localPosition = cpos;
                    item.UpdateItem(DataContainer<Data.Root>.Data.currentTheme.levels[index]);
                    levelItems.Add(item);
                }

                // Moves past the last row so the next title sits below it.
                y += LevelItem.ItemBounds.size.y + margin.y;
                cursor += areaLevelCounts[j];
            }
        }

        // The visible length is the screen height plus the scroll area's local y. An active banner
        // reduces it by the banner's height converted to world units.
        scrollArea.VisibleAreaLength = cam.ScreenExtents.height + scrollArea.transform.localPosition.y;
        scrollArea.ContentLength = y;

        if(BannerAnchor.BannerActive)
        {
            float height = AdManager.GetBannerHeightInPixel();
            float heightInWorld = PriveLio.BMTool.ConvertPixelToWorldLength(cam.ScreenCamera, height);
            scrollArea.VisibleAreaLength -= heightInWorld;
        }

        float dest = 0;
        switch (areaStartLevel)
        {
            case 0:
                dest = 0;
                break;
            
            case 30:
                dest = Mathf.Abs(titles[1].transform.localPosition.y);
                break;

            case 60:
                dest = Mathf.Abs(titles[2].transform.localPosition.y);
                break;

            default:
                // levelItems holds the created items in level order, so this index is the level
                // index. areaStartLevel must be less than the number of items created.
                dest = Mathf.Abs(levelItems[areaStartLevel].transform.localPosition.y);
                break;
        }

        // Value is a fraction from 0 to 1 of the scrollable range; for example, content 100,
        // visible 40 and dest 30 give 30 / 60 = 0.5.
        scrollArea.Value = dest / (scrollArea.ContentLength - scrollArea.VisibleAreaLength);

        // The maximum star count is three per level.
        totalCount.text = string.Format("{0}/{1}", DataContainer<Data.Root>.Data.StarCount,
            DataContainer<Data.Root>.Data.LevelCount * 3);
        totalCount.Commit();

        // The fan letter popup appears only outside the first theme, when it has been shown fewer
        // than two times, the letter has not been sent, and the popup has not been shown yet.
        if (DataContainer<Data.Root>.Data.currentTheme.Index > 0)
            if (DataContainer<Data.Root>.Data.gameData.record.FanLetterExposeCount < 2
                && false == DataContainer<Data.Root>.Data.gameData.record.SentFanLetter
                && false == FanLetterPopupHandler.Shown)
            {
                Scene.ShowPopup("FanLetterPopup", null, null);
            }
    }

    public void OnLeaveScene()
    {
        LevelItem.onClickLevel -= OnClickLevel;

        ClearItems();
    }

    void OnEscape()
    {
        Scene.ChangeTo("ThemeScene", DataContainer<Data.Root>.Data.currentTheme);
    }

    /// <summary>
    /// Returns every pooled object, then empties both lists so the next build starts fresh.
    /// </summary>
    void ClearItems()
    {
        for (int i = 0; i < titles.Count; ++i)
            BMPool.Abandon(titles[i].gameObject);

        for (int i = 0; i < levelItems.Count; ++i)
            BMPool.Abandon(levelItems[i].gameObject);

        titles.Clear();
        levelItems.Clear();
    }

    void OnClickBack(tk2dUIItem item)
    {
        BMSoundHelper.Play("button_click");
        Scene.ChangeTo("ThemeScene", DataContainer<Data.Root>.Data.currentTheme);
    }

    void OnClickTestMode()
    {
    }

    /// <summary>
    /// Does nothing while offline. If the user is already signed in, it syncs and shows the
    /// leaderboard. Otherwise it blocks the screen with a loading message until the authenticate
    /// callback runs, then either syncs and shows the leaderboard or logs a warning.
    /// </summary>
    public void OnClickLB()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return;
        }

        if (UnityEngine.Social.localUser.authenticated)
        {
            PriveLio.SocialInfoReporter.SyncLeaderBoard();
            PriveLio.Context.SocialPlatformBase.ShowLeaderboardUI();
        }
        else
        {
            Scene.BlockWithMsg("Loading", Scene.SceneCamera);

            PriveLio.Context.SocialPlatformBase
                .Authenticate((success) =>
                              {
                                  Scene.UnBlock(Scene.SceneCamera);

                                  if (success)
                                  {
                                      PriveLio.SocialInfoReporter.SyncLeaderBoard();
                                      PriveLio.Context.SocialPlatformBase.ShowLeaderboardUI();

                                      PriveLio.Context.SocialPlatformBase.Authenticate(null);
                                  }
                                  else
                                  {
                                      Debug.LogWarning("SocialInit Fail");
                                  }
                              });
        }
    }

    void OnClickLevel(int index)
    {
        BMSoundHelper.Play("button_click");

        Data.Level level = DataContainer<Data.Root>.Data.GetLevel(index);

        Scene.ShowPopup("PlayReadyPopup", level,
                    (param) =>
                    {
                        // The popup result arrives as a boxed int and is converted to
                        // READY_RESULT; only PLAY changes the scene.
                        READY_RESULT result = (READY_RESULT)((int)param);

                        if (result == READY_RESULT.PLAY)
                            Scene.ChangeTo("PlayScene", level);
                    });
    }
}
