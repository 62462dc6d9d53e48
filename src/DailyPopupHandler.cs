/*
 * Runs the daily reward pick. On entry it deals one liner, one bomb and one rainbow booster plus
 * coin amounts onto the cells, in the order BMTool.ExecuteForEachRandomIndex visits them, and
 * shows the wallet's coin count. Picking a cell locks every cell, credits the reward, saves the
 * wallet and stores tomorrow's time under dailyRewardDate. After the cell's gain animation,
 * CoOpenCells reveals the rest. A coin reward then closes the popup, while a booster opens
 * RewardPopup and closes this one when that returns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PriveLio;
using PriveLio.Diagnostics;

public class DailyPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
    /// <summary>
    /// Coin amounts indexed by callback order. The first three entries are never paid out because
    /// those calls hand out the three boosters, so the fourth cell dealt gets 10 coins and the
    /// ninth gets 50.
    /// </summary>
    static int[] DAILY_REWARDS = new[] { 1, 1, 1, 10, 15, 20, 25, 30, 50 };

    public Transform coinIcon;
    public tk2dTextMesh coinText;

    public List<DailyCell> dailyCells;

    void Awake()
    {
        Director.InspectPublicField(this);
    }

    public void DoDataExchange()
    { }

    public void OnEnterPopup(object param)
    {
        // i counts callbacks and chooses the reward, while rn picks which cell receives it.
        int i = 0;
        BMTool.ExecuteForEachRandomIndex(0, DAILY_REWARDS.Length - 1,
            rn =>
            {
                if (i == 0)
                {
                    dailyCells[rn].Reset(DAILY_ITEM_TYPE.LINER, 1);
                }
                else if (i == 1)
                {
                    dailyCells[rn].Reset(DAILY_ITEM_TYPE.BOMB, 1);
                }
                else if (i == 2)
                {
                    dailyCells[rn].Reset(DAILY_ITEM_TYPE.RAINBOW, 1);
                }
                else
                {
                    dailyCells[rn].Reset(DAILY_ITEM_TYPE.COIN, DAILY_REWARDS[i]);
                }

                // Picking is re-enabled here because OnClickCell turns every collider off after a
                // choice.
                dailyCells[rn].GetComponent<BoxCollider>().enabled = true;
                ++i;
                return true;
            }
        );

		// #,###0 groups thousands, so 1234 shows as 1,234 and 0 shows as 0.
		coinText.text = string.Format("{0:#,###0}", Wallet.GetItemCount("coin"));
		coinText.Commit();

		BMSoundHelper.Play("popup");
    }

    public void OnLeavePopup()
    {
        BMSoundHelper.Play("popdown");
    }

    void OnClickCell(tk2dUIItem item)
    {
        DailyCell cell = item.GetComponent<DailyCell>();
        cell.Opend = true;
        // Disabling every collider means only one cell can be picked per visit.
        for (int i = 0; i < dailyCells.Count; ++i)
        {
            dailyCells[i].GetComponent<BoxCollider>().enabled = false;
        }

        // The count is read before the gain so the animated count can run to the old count plus
        // the reward.
        int coinCount = Wallet.GetItemCount("coin");

        switch (cell.Type)
        {
            case DAILY_ITEM_TYPE.COIN:
                Wallet.Gain("coin", cell.RewardCount, "daily");
                break;
            case DAILY_ITEM_TYPE.LINER:
                Wallet.Gain("liner", cell.RewardCount, "daily");
                break;
            case DAILY_ITEM_TYPE.BOMB:
                Wallet.Gain("bomb", cell.RewardCount, "daily");
                break;
            case DAILY_ITEM_TYPE.RAINBOW:
                Wallet.Gain("rainbow", cell.RewardCount, "daily");
                break;
        }

        Wallet.Save();

        // Stored as local time in yyyy/MM/dd HH:mm:ss, one day after the pick.
        var tomorrow = DateTime.Now.AddDays(1).ToString("yyyy/MM/dd HH:mm:ss");
        PlayerPrefs.SetString("dailyRewardDate", tomorrow);
        PlayerPrefs.Save();

        if (JPMAlarm.ReceiveDaily) JPMAlarm.RegisterDaily();

        cell.ShowGainAnimation((cell.Type == DAILY_ITEM_TYPE.COIN), coinIcon.position, () =>
        {
            StartCoroutine(CoOpenCells(1.0f, () =>
            {
                if (cell.Type == DAILY_ITEM_TYPE.COIN)
                {
                    Scene.ClosePopup(null);
                }
                else
                {
                    RewardItem rewardItem = new RewardItem();
                    if (cell.Type == DAILY_ITEM_TYPE.LINER)
                    {
                        rewardItem.Type = REWARD_ITEM_TYPE.LINER;
                        rewardItem.Description = "START THE GAME WITH\nA LINE JEWEL!";
                    }
                    else if (cell.Type == DAILY_ITEM_TYPE.BOMB)
                    {
                        rewardItem.Type = REWARD_ITEM_TYPE.BOMB;
                        rewardItem.Description = "START THE GAME WITH\nA BOMB JEWEL!";
                    }
                    else if (cell.Type == DAILY_ITEM_TYPE.RAINBOW)
                    {
                        rewardItem.Type = REWARD_ITEM_TYPE.RAINBOW;
                        rewardItem.Description = "START THE GAME WITH\nA RAINBOW JEWEL!";
                    }
                    else
                    {
                        Debug.LogError("Unknown Type.");
                    }
                    rewardItem.Count = 0;
                    rewardItem.Title = "YOU GOT THE BOOSTER.";

                    // This popup closes only once RewardPopup returns.
                    Scene.ShowPopup("RewardPopup", rewardItem, result =>
                    {
                        Scene.ClosePopup(null);
                    });
                }
            }));

            // Runs alongside the reveal coroutine, counting the label up over 0.5 s.
            if (cell.Type == DAILY_ITEM_TYPE.COIN)
            {
                tk2dTextMeshEx.IncreaseNumberWithAnimation(coinText, coinCount + cell.RewardCount, 0.5f, null);
            }
        });
    }

    /// <summary>
    /// Waits startDelay, reveals each unopened cell 0.2 s apart, waits 1 s more and then calls
    /// back. Example: one pick out of nine leaves eight reveals, so with the 1.0 s delay from
    /// OnClickCell it takes 1.0 + 8 × 0.2 + 1.0 = 3.6 s.
    /// </summary>
    IEnumerator CoOpenCells(float startDelay, Action callback)
    {
        Debugger.Assert(callback != null, "DailyPopupHandler.CoOpenCells : Callback is null.");

        yield return new WaitForSeconds(startDelay);

        for (int i = 0; i < dailyCells.Count; ++i)
        {
            if (dailyCells[i].Opend)
                continue;

            dailyCells[i].Opend = true;
            yield return new WaitForSeconds(0.2f);
        }

        yield return new WaitForSeconds(1.0f);

        callback();
    }
}
