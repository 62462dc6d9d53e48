/*
 * Drives the title screen. OnEnterScene syncs the sound toggles, starts the intro music and a
 * looping pulse on the play button, and refreshes the coin label. It then either shows the daily
 * popup first, loading promotions when that popup closes, or loads promotions directly. It also
 * reschedules local alarms and polls the current promotion every second. Update reads the shared
 * plan field to show the sale countdown, and hides the sale badge when the plan ends. OnLeaveScene
 * stops the pulse tween and the polling. The remaining handlers open popups, toggle sound, share,
 * or launch the theme scene after the play effect finishes.
 */
using UnityEngine;
using System.Collections;

public class MainSceneHandler : MonoBehaviour, IHandlerBase, IGameScene
{
    public tk2dTextMesh coin;
    public GameObject playButton, playButtonEffect;

    public tk2dSprite menuBG;
    public GameObject[] subMenus;

    public GameObject crystalEffect;

    public BannerAnchor bannerAnchor;
    public GameObject sale, missionBadge;
    public TextMesh saleTimer;

    public tk2dTextMesh selectLevel;
    public SpriteRenderer dataHint;
    public tk2dSprite logo;

    private Holoville.HOTween.Tweener menuTweener, playButtonTweener;
    /// <summary>
    /// Set by UpdatePromotion and by LoadPromotion's callback; Update reads it every frame and
    /// clears it once the plan is inactive.
    /// </summary>
    private PriveLio.Store.PromotionPlanner.Plan plan;

	void Awake()
	{
        Director.InspectPublicField(this);
	}

    void Update()
    {
        if(plan != null && plan.IsActive)
        {
            // The countdown comes from the planner's current plan, not from the plan field. It
            // shows days when at least one full day remains, otherwise HH:MM:SS; for example, 3 h
            // 5 m 9 s shows "03:05:09".
            var timeLeft = PriveLio.Store.PromotionPlanner.CurrentPlan.EndsAfter;
            if (timeLeft.Days > 0)
                saleTimer.text = timeLeft.Days + " Days";
            else
                saleTimer.text = string.Format("{0:D2}:{1:D2}:{2:D2}", timeLeft.Hours, timeLeft.Minutes, timeLeft.Seconds);
        }
        else if(plan != null)
        {
            // Hides the sale badge and clears plan, so this branch stops running until the next
            // poll assigns a plan again.
            sale.SetActive(false);
            plan = null;
        }
    }

    #region - IHandlerBase impl -
    public void DoDataExchange()
    {
    }
    #endregion

    public void OnEnterScene(object param)
    {
        // subMenus[0] holds the SFX toggle and subMenus[1] holds the BGM toggle.
        subMenus[0].GetComponent<tk2dUIToggleButton>().IsOn = BMSoundHelper.EnableSFX;
        subMenus[1].GetComponent<tk2dUIToggleButton>().IsOn = BMSoundHelper.EnableBGM;

        if (BMSoundHelper.EnableBGM)
        {
            // Does not restart the intro music if it is already playing.
            if (!BMSoundHelper.IsPlaying("intro_bgm"))
            {
                BMSoundHelper.PlayBGM("intro_bgm");
            }
        }

        playButton.SetActive(true);
        playButtonEffect.GetComponent<ButtonParticle>().ResetEffect();
        missionBadge.SetActive(NeedMissionBadgeIcon());

        // Loops(-1) repeats forever, scaling between 1 and 1.1 over one second in each direction.
        var parms = new Holoville.HOTween.TweenParms()
                        .Prop("localScale", Vector3.one * 1.1f)
                        .Loops(-1, Holoville.HOTween.LoopType.Yoyo)
            .Ease(Holoville.HOTween.EaseType.Linear);

        playButtonTweener = Holoville.HOTween.HOTween.To(playButton.transform, 1.0f, parms);

        UpdateCoin();

        // Promotions load only after the daily popup closes, so a gift popup cannot open on top of
        // it.
        if (IsDailyRewardChance())
        {
            Scene.ShowPopup("DailyPopup", null, (result) =>
                                                {
                                                    UpdateCoin();
                                                    LoadPromotion();
                                                });
        }
        else
        {
            LoadPromotion();
        }
        UpdatePromotion();
        // Polls every second, starting after one second; CancelInvoke in OnLeaveScene stops it.
        InvokeRepeating("UpdatePromotion", 1, 1);

        // Clears every alarm, then registers again only the ones the player has enabled.
        JPMAlarm.UnregisterAll();
        if (JPMAlarm.ReceiveSale) JPMAlarm.RegisterSale();
        if(JPMAlarm.ReceiveDaily) JPMAlarm.RegisterDaily();


        // The hint is shown for any data postfix other than "A".
        dataHint.gameObject.SetActive(DataContainer<Data.Root>.GetPostfix() != "A");
        selectLevel.gameObject.SetActive(false);
    }

    public void OnLeaveScene()
    {
        playButtonEffect.GetComponent<ButtonParticle>().ResetEffect();

        // Kills only a live tween, then resets the scale because the kill can leave the button
        // mid-pulse.
        if (playButtonTweener != null && playButtonTweener.destroyed == false)
        {
            playButtonTweener.Kill();
            playButtonTweener = null;
            playButton.transform.localScale = Vector3.one;
        }

        CancelInvoke("UpdatePromotion");
    }

    void OnEscape()
    {
        // Asks for confirmation and quits only when the player answers YES.
        PriveLio.Platform.SystemAlert(
            "Quit",
            "Really want to quit a game?",
            "YES", "NO",
            (isOK) =>
            {
                if (isOK)
                {
                    PriveLio.NativeInterface.ApplicationQuit();
                }
            });
    }

    void OnClickSelectLevel(tk2dUIItem item)
    {
    }

    void UpdatePromotion()
    {
        plan = PriveLio.Store.PromotionPlanner.CurrentPlan;
        sale.SetActive(plan != null);
    }

    void LoadPromotion()
    {
        PriveLio.Store.PromotionPlanner.LoadSchedules((success) =>
                {
                    if (success)
                    {
                        plan = PriveLio.Store.PromotionPlanner.CurrentPlan;
                        sale.SetActive(plan != null);

                        // The gift popup opens only after a successful schedule load with a gift
                        // present; closing it refreshes the coin label.
                        if (PriveLio.Store.PromotionPlanner.CurrentGift != null)
                        {
                            Scene.ShowPopup("GiftPopup", PriveLio.Store.PromotionPlanner.CurrentGift, (result) =>
                            {
                                UpdateCoin();
                            });
                        }
                    }
                });
    }

    void UpdateCoin()
    {
        int coinCount = PriveLio.Wallet.GetItemCount("coin");
        // Groups thousands and prints 0 for zero; for example, 12345 shows "12,345".
        coin.text = string.Format("{0:#,###0}", coinCount);
        coin.Commit();
    }

    #region - Local Methods -
    void OnClickStart(tk2dUIItem item)
    {
        StartCoroutine(CoPlayButtonEffect());
        BMSoundHelper.Play("ice_crush_click");
    }

    void OnToggleMenu(tk2dUIToggleButton toggleButton)
    {
        BMSoundHelper.Play("button_click");

        // Kills a running menu tween, so a quick second toggle starts from the current scale.
        if (menuTweener != null && menuTweener.destroyed == false)
        {
            menuTweener.Kill();
            menuTweener = null;
        }

        Holoville.HOTween.TweenParms parms = null;

        if (toggleButton.IsOn)
        {
            // When opening, the submenus appear only after menuBG reaches a scale of 1.6. When
            // closing, they hide as soon as the shrink starts.
            parms = new Holoville.HOTween.TweenParms()
                .Prop("scale", Vector3.one * 1.6f)
                .OnComplete(() =>
                            {
                                for (int i = 0; i < subMenus.Length; ++i)
                                    subMenus[i].SetActive(true);
                            });
        }
        else
        {
            parms = new Holoville.HOTween.TweenParms()
                .Prop("scale", Vector3.one)
                .OnStart(() =>
                            {
                                for (int i = 0; i < subMenus.Length; ++i)
                                    subMenus[i].SetActive(false);
                            });
        }

        menuTweener = Holoville.HOTween.HOTween.To(menuBG, 0.3f, parms);
    }

    void OnToggleSFX(tk2dUIToggleButton toggleButton)
    {
        // Unlike OnToggleBMG, the flag is set here before the click sound plays.
        BMSoundHelper.EnableSFX = toggleButton.IsOn;
        BMSoundHelper.Play("button_click");
    }

    void OnToggleBMG(tk2dUIToggleButton toggleButton)
    {
        BMSoundHelper.Play("button_click");
        BMSoundHelper.EnableBGM = toggleButton.IsOn;

        // Turning the music on restarts the intro track; turning it off calls no stop here.
        if (BMSoundHelper.EnableBGM)
        {
            BMSoundHelper.PlayBGM("intro_bgm");
        }
    }

    void OnClickSetting(tk2dUIItem item)
    {
        BMSoundHelper.Play("button_click");
        Scene.ShowPopup("SettingPopup", null, null);
    }

    void OnClickFeedback(tk2dUIItem item)
    {
        PriveLio.NativeInterface.SendFeedback("contact@support.example", null);
        BMSoundHelper.Play("button_click");
    }

    void OnClickRank(tk2dUIItem item)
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

    void OnClickShare(tk2dUIItem item)
    {
        // When Director allows the reward, this records the share time in PlayerPrefs, grants 30
        // coins, saves the wallet and marks the achievement as achieved if it exists. The share
        // itself runs in either case.
        if (Director.EnableRewardOfShare() == true)
        {
            PlayerPrefs.SetString("lastShare", System.DateTime.Now.ToString());
            PlayerPrefs.Save();

            PriveLio.Wallet.Gain("coin", 30, "share");
            PriveLio.Wallet.Save();

            UpdateCoin();

            var achievement = PriveLio.LocalAchievement.AchievementManager.GetAchievementWithID("JewelPopEvangelist");
            if (achievement != null)
                achievement.State = PriveLio.LocalAchievement.STATE.ACHIEVED;

            ShowRewardPopup(30);
        }

        Director.Share("Enjoy the Jewel Pop Mania!", null, null);
    }

    void OnClickCoin(tk2dUIItem item)
    {
        BMSoundHelper.Play("button_click");
        Scene.ShowPopup("StorePopup", null, (param) => UpdateCoin());
    }

    void OnClickMission(tk2dUIItem item)
    {
        BMSoundHelper.Play("button_click");
        Scene.ShowPopup("MissionPopup", null, (param) =>
                                                {
                                                    UpdateCoin();
                                                    missionBadge.SetActive(NeedMissionBadgeIcon());
                                                });
    }

    void OnClickLogo(tk2dUIItem item)
    {
    }

    IEnumerator CoPlayButtonEffect()
    {
        // Hides the button and plays its particle effect, then changes scene after 1.2 s.
        playButton.SetActive(false);
        playButtonEffect.GetComponent<ButtonParticle>().ShowEffect();

        yield return new WaitForSeconds(1.2f);

        // Falls back to the first theme when none has been chosen yet.
        Scene.ChangeTo("ThemeScene", DataContainer<Data.Root>.Data.currentTheme == null ? DataContainer<Data.Root>.Data.themes[0] : DataContainer<Data.Root>.Data.currentTheme);
    }

    bool IsDailyRewardChance()
    {
        var dateTime = new System.DateTime();
        // Returns true when the stored time is earlier than now, or when the stored value is
        // missing or cannot be parsed.
        if (System.DateTime.TryParse(PlayerPrefs.GetString("dailyRewardDate"), out dateTime))
        {
            return dateTime < System.DateTime.Now;
        }
        else
        {
            return true;
        }
    }

    bool NeedMissionBadgeIcon()
    {
        bool showBadge = false;

        // Copies the achievements into a list, then shows the badge if any of them is ACHIEVED.
        var datas = new System.Collections.Generic.List<PriveLio.LocalAchievement.Achievement>(PriveLio.LocalAchievement.AchievementManager.Achievements);
        for (int i = 0; i < datas.Count; ++i)
        {
            if (datas[i].State == PriveLio.LocalAchievement.STATE.ACHIEVED)
            {
                showBadge = true;
                break;
            }
        }

        return showBadge;
    }

    void ShowRewardPopup(int rewardCount)
    {
        var reward = new RewardItem();
        reward.Type = REWARD_ITEM_TYPE.COIN;
        reward.Count = rewardCount;
        reward.Title = "REWARD!";
        reward.Description = "CONGRATULATION!\nYOU GAIN FREE COINS!";

        // When popups are already queued, the reward popup joins the queue; otherwise it opens at
        // once.
        if (PopupQueue.Count > 0)
        {
            PopupQueue.Show("RewardPopup", reward, null);
        }
        else
        {
            Scene.ShowPopup("RewardPopup", reward, null);
        }
    }
    #endregion
}
