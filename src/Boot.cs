using UnityEngine;
using PriveLio.LocalAchievement;

/// <summary>
/// The start object that the boot scene holds: it loads the game data, registers the achievements
/// so each begins tracking, and opens the main scene.
/// </summary>
public class Boot : MonoBehaviour
{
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

        // The first run keeps its time (UTC): the ad-free offer waits a day from it.
        if (!PlayerPrefs.HasKey("installed"))
            PlayerPrefs.SetString("installed", System.DateTime.UtcNow.ToString("yyyy/MM/dd HH:mm:ss"));

        Scene.ChangeTo("MainScene", null);
    }
}
