using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using PriveLio.LocalAchievement;

/// <summary>
/// The start object that the boot scene holds: it loads the game data, registers the achievements
/// so each begins tracking, and opens the main scene. From then on each achievement achieved slides
/// in its banner, one after another.
/// </summary>
public class Boot : MonoBehaviour
{
    readonly Queue<Achievement> achieved = new Queue<Achievement>();

    void Start()
    {
        Debug.Log("data " + DataContainer<Data.Root>.GetPostfix() + ": " + DataContainer<Data.Root>.Data.themes.Length + " themes");

        // Every achievement in list order, by mission group: 0 general, then one group per theme in
        // theme order (the mission popup's headers).
        Achievement[][] groups = new Achievement[][]
        {
            new Achievement[] { new OneStar(), new TwoStar(), new ThreeStar(), new StarCollector(), new StarMaster(), new StarGrandMaster(), new UnsuspectedTalents(), new Romantist(), new TheHonestReviewer() },
            new Achievement[] { new WellBegunIsHalfDone(), new MyPrecious(), new TimeRuler() },
            new Achievement[] { new NewChallenge(), new SnowmanHunter() },
            new Achievement[] { new PenguinTrainer(), new MidasTouch() },
            new Achievement[] { new UnlockMaster() },
            new Achievement[] { new YetiInMyHands() },
        };

        int index = 0;
        for (int group = 0; group < groups.Length; ++group)
        {
            foreach (Achievement achievement in groups[group])
            {
                achievement.index = index++;
                achievement.groupIndex = group;
                AchievementManager.Register(achievement);
            }
        }

        AchievementManager.Achieved += achievement =>
        {
            achieved.Enqueue(achievement);
            if (achieved.Count == 1)
                StartCoroutine(CoShowBanners());
        };
        // The first run keeps its time (UTC): the ad-free offer waits a day from it.
        if (!PlayerPrefs.HasKey("installed"))
            PlayerPrefs.SetString("installed", System.DateTime.UtcNow.ToString("yyyy/MM/dd HH:mm:ss"));

        Scene.ChangeTo("MainScene", null);
    }

    /// <summary>
    /// Slides in the banner of each achievement achieved in turn, each after the last has slid away.
    /// </summary>
    IEnumerator CoShowBanners()
    {
        GameObject go = (GameObject)Instantiate(Resources.Load("NotificationBanner"));
        NotificationBanner banner = go.GetComponent<NotificationBanner>();
        while (achieved.Count > 0)
        {
            banner.SetData(achieved.Peek());
            Sequence seq = banner.AnimateBanner();
            while (!seq.destroyed)
                yield return null;
            achieved.Dequeue();
        }
        Destroy(go);
    }
}
