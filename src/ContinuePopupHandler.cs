/*
 * Drives the continue offer shown after a failed level. On entry it sets a title from the
 * game-over reason and the coin price for the current retry, lays out the boosters that come with
 * the continue, and lists the level's goals with check marks on those already met.
 * JMFUtils.GM.retryCount picks both the price from REQUIRE_COIN and how many boosters turn on.
 * Paying spends coins, saves the wallet, equips the shown items and closes with CONTINUE; quitting
 * or escape closes with CLOSE. ActiveContinueItems must run before AlignContinueItemsToCenter,
 * which measures the items it has just switched on.
 */
using UnityEngine;
using PriveLio;
using PriveLio.Diagnostics;

public class ContinuePopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
    const int NUM_OF_COINS_RC = 109;
    const int NUM_OF_COINS_RC_2 = 159;
    const int NUM_OF_COINS_RC_3 = 230;
    const float ITEM_GAP_X = 1.5f;

    /// <summary>
    /// Coin price per retry, indexed by JMFUtils.GM.retryCount: the first continue costs 109, the
    /// second 159 and the third 230. A retryCount outside 0 to 2 falls outside this array.
    /// </summary>
    private static readonly int[] REQUIRE_COIN = new int[] { NUM_OF_COINS_RC, NUM_OF_COINS_RC_2, NUM_OF_COINS_RC_3 };
    /// <summary>
    /// X positions of the goal slots. The row is the number of goals shown minus one and the column
    /// is the slot: one goal sits at 0, two at -1.5 and 1.5, three at -2.5, 0 and 2.5.
    /// </summary>
    private static readonly float[,] TARGET_POS = new float[,] {
        { 0, 0, 0 },
        { -ITEM_GAP_X, ITEM_GAP_X, 0 },
        { -ITEM_GAP_X - 1, 0, ITEM_GAP_X + 1 }
    };

    public tk2dTextMesh title;
    public tk2dTextMesh requireCoin;

    public tk2dSprite itemIcon;

    /// <summary>
    /// Boosters offered with a continue. ActiveContinueItems gives index 0 and index 3 their own
    /// rules, and OnClickContinue reads indices 0 to 2 back by their active state.
    /// </summary>
    public GameObject[] items;
    /// <summary>
    /// The final loop in ArrangeMission indexes TARGET_POS and met by slot, and both are three
    /// wide, so this array holds at most three slots.
    /// </summary>
    public MissionItem[] missions;

    void Awake()
    {
        Director.InspectPublicField(this);
    }

    public void DoDataExchange()
    { }

    public void OnEnterPopup(object param)
    {
        Debugger.Assert(param is Data.Level, "ContinuePopupHandler.OnEnterPopup : Param is wrong.");
        // The level feeds both the booster icon and the goal list below.
        Data.Level level = (Data.Level)param;
        title.text = GetTitleByFailReason(JMFUtils.WC.GameoverReason);
        title.Commit();
        // The price shown here and the price charged in OnClickContinue use the same retryCount
        // lookup, so they match as long as retryCount does not change while the popup is open.
        requireCoin.text = REQUIRE_COIN[JMFUtils.GM.retryCount].ToString();
        requireCoin.Commit();

        // Items are switched on and positioned first, then the parent is centred from the bounds
        // of what is now active.
        ActiveContinueItems(level);
        AlignContinueItemsToCenter();

        ArrangeMission(level);
        BMSoundHelper.Play("popup");
    }

    public void OnLeavePopup()
    {
        BMSoundHelper.Play("popdown");
    }

    private void OnEscape()
    {
        // Escape closes the same way Quit does, with CLOSE and no coins spent.
        Scene.ClosePopup(CONTINUE_RESULT.CLOSE);
    }

    //tk2dcall
    void OnClickContinue(tk2dUIItem item)
    {
        // With too few coins the store opens on top and this popup stays open, so the player can
        // buy coins and press continue again; nothing is spent.
        if (Wallet.GetItemCount("coin") < REQUIRE_COIN[JMFUtils.GM.retryCount])
        {
            Scene.ShowPopup("StorePopup", null, null);
        }
        else
        {
            Wallet.Use("coin", REQUIRE_COIN[JMFUtils.GM.retryCount], null);
            Wallet.Save();

            // The active flags are passed in the order items[1], items[2], items[0]. Item 3, the
            // one shown after a time-bomb loss, is not passed.
            GameManager.EquipItems(false, items[1].activeSelf, items[2].activeSelf, items[0].activeSelf);
            
            BMSoundHelper.Play("coin");

            Scene.ClosePopup(CONTINUE_RESULT.CONTINUE);
        }

        // This plays on both branches, after the coin sound when the continue is bought.
        BMSoundHelper.Play("button_click");
    }

    //tk2dcall
    void OnClickQuit(tk2dUIItem item)
    {
		BMSoundHelper.Play("button_click");

        Scene.ClosePopup(CONTINUE_RESULT.CLOSE);
    }

    #region Private function for Continue

    /// <summary>
    /// Switches boosters on and lays the active ones out left to right, 1.5 units apart and one
    /// step further in z each. Item 0 appears only when the limit that ended the game is used up;
    /// each later item i appears when i &lt;= retryCount. Example: moves ran out and retryCount is
    /// 1, so item 0 goes to x 0, item 1 to x 1.5 and item 2 stays hidden. An inactive item is still
    /// moved to the next free slot, but the slot count does not advance.
    /// </summary>
    private void ActiveContinueItems(Data.Level level)
    {
        Debugger.Assert(level != null, "ContinuePopupHandler.ActiveContinueItems : Level is null.");

        // Timer levels show the timer item icon and other levels show the move item icon.
        itemIcon.spriteName = level.isTimerGame ? "item_timer" : "item_move";

        bool isBombGameOver = JMFUtils.GM.DidGameOverByTimeBomb();
        int itemCount = 0;

        for (int i = 0; i < items.Length; ++i)
        {
            // On a time-bomb loss, index 3 is switched on to the left of the row at x -1.5, z 1,
            // and the loop ends there, so items after index 3 keep their previous state.
            if (i == 3 && isBombGameOver)
            {
                items[i].SetActive(true);
                items[i].transform.localPosition = new Vector3(-ITEM_GAP_X, 0, 1);
                break;
            }

            if (i == 0)
            {
                bool active = false;
                // The world's timer flag, not level.isTimerGame, chooses between time left and
                // moves left.
                if (JMFUtils.WC.isTimerGame)
                {
                    active = JMFUtils.WC.TimeGiven - JMFUtils.WC.timeKeeper <= 0;
                }
                else
                {
                    active = (JMFUtils.WC.allowedMoves - JMFUtils.GM.moves) <= 0;
                }

                items[i].SetActive(active);

                if (active)
                {
                    items[i].transform.localPosition = new Vector3(itemCount * ITEM_GAP_X, 0, itemCount * -1);
                    ++itemCount;
                }
            }
            else
            {
                items[i].SetActive(i <= JMFUtils.GM.retryCount);
                items[i].transform.localPosition = new Vector3(itemCount * ITEM_GAP_X, 0, itemCount * -1);

                if (items[i].activeSelf)
                {
                    ++itemCount;
                }
            }
        }
    }

    /// <summary>
    /// Sets the parent's x to 1.0 minus half the width of the active items' bounds, with fixed y
    /// -0.7 and z -5. Example: bounds 3 units wide give extents.x 1.5 and a parent x of -0.5.
    /// </summary>
    private void AlignContinueItemsToCenter()
    {
        Transform parent = items[0].transform.parent;
        Bounds b = GetActivedRenderBound(parent.gameObject);
        Vector3 childAnchor = new Vector3(1.0f, -0.7f, -5);
        parent.localPosition = new Vector3(childAnchor.x - b.extents.x, childAnchor.y, childAnchor.z);

        if (JMFUtils.GM.DidGameOverByTimeBomb())
        {
            // Shifts the row right by one gap to make room for the item placed at x -1.5 on a
            // time-bomb loss.
            parent.localPosition += Vector3.right * ITEM_GAP_X;
        }
    }

    #endregion

    #region Private function for mission (UI)

    /// <summary>
    /// Fills mission slots with goal progress; slot 0 is always score, the rest depend on the level
    /// type. The met array marks, per slot, the goals already met.
    /// </summary>
    private void ArrangeMission(Data.Level level)
    {
        Debugger.Assert(level != null, "ContinuePopupHandler.ArrangeMission : Level is null.");

        // Slot 0, the score, is always used, so counting starts at one. The final count also picks
        // the TARGET_POS row.
        int missionCount = 1;

        // Sized 3 to match the mission slots; a level with more than two non-zero special-jewel
        // goals would overflow it and missions.
        bool[] met = new bool[3];

        //For score
        missions[0].missionText.text = level.scoreToReach[0].ToString();
        missions[0].missionText.Commit();
        met[0] = JMFUtils.GM.score >= level.scoreToReach[0];

        // Timer levels show only the score goal.
        if (level.isTimerGame)
        {
            //do nothing
        }
        else if (level.isClearShadedGame)
        {
            missions[1].icon.spriteName = "icon_mission_ice";
            // Shows shaded cells remaining over the level total; the check appears only when none
            // remain.
            missions[1].missionText.text = string.Format("{0}/{1}", GameManager.ShadedCount, level.ShadeCount);
            missions[1].missionText.Commit();

            met[1] = GameManager.ShadedCount == 0;
            ++missionCount;
        }
        else if (level.isClearChocolateGame)
        {
            missions[1].icon.spriteName = "icon_mission_snowman";
            // Shows the snowman count, capped at the level total, over that total. The check
            // depends only on SnowmanPanel.TotalCount reaching zero.
            missions[1].missionText.text = string.Format("{0}/{1}", Mathf.Min(level.SnowmanCount, SnowmanPanel.TotalCount), level.SnowmanCount);
            missions[1].missionText.Commit();

            met[1] = SnowmanPanel.TotalCount == 0;
            ++missionCount;
        }
        else if (level.isGetTypesGame)
        {
            // Only colours with a positive target take a slot, so slots are packed and do not
            // match colour indices; colours past the last slot are not shown.
            for (int i = 0; i < level.numToGet.Length && missionCount < missions.Length; ++i)
            {
                if (level.numToGet[i] <= 0)
                    continue;

                missions[missionCount].icon.spriteName = GetBlockName(i);
                // Collected is derived as target minus remaining, so a target of 20 with 5
                // remaining reads 15/20.
                missions[missionCount].missionText.text = string.Format("{0}/{1}", level.numToGet[i] - JMFUtils.WC.remainNumToGet[i], level.numToGet[i]);
                missions[missionCount].missionText.Commit();

                met[missionCount] = JMFUtils.WC.remainNumToGet[i] <= 0;
                ++missionCount;
            }
        }
        else if (level.isTreasureGame)
        {
            // Each collectible type with a positive target takes the next free slot, so a level
            // with only ice cream cones puts them in slot 1.
            if (level.icePop > 0)
            {
                missions[missionCount].icon.spriteName = "collect_01";
                missions[missionCount].missionText.text = string.Format("{0}/{1}", JMFUtils.WC.icePopCollected, level.icePop);
                missions[missionCount].missionText.Commit();

                met[missionCount] = JMFUtils.WC.icePopCollected >= level.icePop;
                ++missionCount;
            }

            if (level.icecreamCone > 0)
            {
                missions[missionCount].icon.spriteName = "collect_02";
                missions[missionCount].missionText.text = string.Format("{0}/{1}", JMFUtils.WC.icecreamConeCollected, level.icecreamCone);
                missions[missionCount].missionText.Commit();

                met[missionCount] = JMFUtils.WC.icecreamConeCollected >= level.icecreamCone;
                ++missionCount;
            }
        }
        else if (level.isSpecialJewelGame)
        {
            // Non-zero special-jewel targets take consecutive slots, and GetSJName picks the icon
            // by jewel index.
            for (int i = 0; i < level.specialJewels.Length; ++i)
            {
                if (level.specialJewels[i] <= 0)
                    continue;

                missions[missionCount].icon.spriteName = GetSJName(i);
                missions[missionCount].missionText.text = string.Format("{0}/{1}", JMFUtils.WC.specialJewelCollected[i], level.specialJewels[i]);
                missions[missionCount].missionText.Commit();

                met[missionCount] = JMFUtils.WC.specialJewelCollected[i] >= level.specialJewels[i];
                ++missionCount;
            }
        }
        else if (level.isPenguinGame)
        {
            missions[1].icon.spriteName = "mission_penguin";
            missions[1].missionText.text = string.Format("{0}/{1}", JMFUtils.GM.penguinMatchCount, level.numberOfPenguin);
            missions[1].missionText.Commit();

            met[1] = JMFUtils.GM.penguinMatchCount >= level.numberOfPenguin;
            ++missionCount;
        }
        else if (level.isYetiGame)
        {
            missions[1].icon.spriteName = "mission_yeti";
            // Shows damage dealt as level health minus current health: 50 starting health with 20
            // left reads 30/50.
            missions[1].missionText.text = string.Format("{0}/{1}", level.yetiHealth - JMFUtils.WC.yetiHealth, level.yetiHealth);
            missions[1].missionText.Commit();

            met[1] = JMFUtils.WC.yetiHealth <= 0;
            ++missionCount;
        }

        // Every slot is shown or hidden, moved to the TARGET_POS row for missionCount, and given
        // its check. Hidden slots are still positioned, and their met entry stays false.
        for (int i = 0; i < missions.Length; ++i)
        {
            missions[i].gameObject.SetActive(i < missionCount);
            missions[i].transform.localPosition = new Vector3(TARGET_POS[missionCount - 1, i], 0.3f, 0);
            missions[i].check.SetActive(met[i]);
        }
    }

    /// <summary>
    /// Maps a colour index from level.numToGet to its block sprite; indices above 5 give a null
    /// sprite name.
    /// </summary>
    private string GetBlockName(int index)
    {
        switch (index)
        {
            case 0: return "block_red";
            case 1: return "block_yellow";
            case 2: return "block_green";
            case 3: return "block_blue";
            case 4: return "block_purple";
            case 5: return "block_orange";
            default: return null;
        }
    }

    /// <summary>
    /// Maps a special-jewel index to its goal icon; indices above 8 give null.
    /// </summary>
    private string GetSJName(int index)
    {
        switch (index)
        {
            case 0: return "mission_l";
            case 1: return "mission_l_l";
            case 2: return "mission_b_l";
            case 3: return "mission_rb_l";
            case 4: return "mission_b";
            case 5: return "mission_b_b";
            case 6: return "mission_rb_b";
            case 7: return "mission_rb";
            case 8: return "mission_rb_rb";
            default: return null;
        }
    }

    #endregion

    #region Private function for utility

    /// <summary>
    /// Starts from a zero-size box at the object's world position, so the result always includes
    /// that point, then grows to cover child Renderer bounds. GetComponentsInChildren without
    /// includeInactive skips inactive children, which keeps hidden items out of the width.
    /// </summary>
    private Bounds GetActivedRenderBound(GameObject go)
    {
        Debugger.Assert(go != null, "ContinuePopupHandler.GetActivedRenderBound : GameObject is null.");

        Bounds result = new Bounds(go.transform.position, Vector3.zero);

        Renderer[] renderers = go.GetComponentsInChildren<Renderer>();
        foreach (var r in renderers)
        {
            if (go.activeSelf == false)
                continue;

            result.Encapsulate(r.bounds);
        }

        return result;
    }

    /// <summary>
    /// Scans the board row by row and returns true at the first time-bomb piece whose TimeBomb
    /// FallBackTime is zero or below.
    /// </summary>
    private bool DidTimeBombExploded()
    {
        for (int r = 0; r < GameManager.HEIGHT; ++r)
        {
            for (int c = 0; c < GameManager.WIDTH; ++c)
            {
                if (JMFUtils.GM[c, r].pd is TimeBombPiece)
                {
                    if (JMFUtils.GM[c, r].piece.thisPiece.GetComponent<TimeBomb>().FallBackTime <= 0)
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// An unrecognised reason is logged and leaves the title empty.
    /// </summary>
    private string GetTitleByFailReason(GAMEOVER_REASON reason)
    {
        switch (reason)
        {
            case GAMEOVER_REASON.TIMER:
                return "OUT OF TIME";
            case GAMEOVER_REASON.TIMEBOMB:
                return "BOMB EXPLODED!";
            case GAMEOVER_REASON.PENGUIN:
                return "PENGUIN ARRIVED";
            case GAMEOVER_REASON.MOVE:
                return "OUT OF MOVES";
            default:
                Debug.Log("Unknown GameOver Reason");
                return string.Empty;
        }
    }

    #endregion
}
