using UnityEngine;

/// <summary>
/// Sound effects and background music, with the player's on/off settings kept in PlayerPrefs.
/// There is no audio device here: what would play is written to the log, and the music's source is
/// an object named after the music playing, so IsPlaying answers.
/// </summary>
public static class BMSoundHelper
{
    const string SFX_KEY = "EnableSFX";
    const string BGM_KEY = "EnableBGM";

    static GameObject bgmSource;

    /// <summary>
    /// The background music playing, or null.
    /// </summary>
    public static string PlayingBGM
    {
        get { return bgmSource != null ? bgmSource.name : null; }
    }

    public static bool EnableSFX
    {
        get { return PlayerPrefs.GetInt(SFX_KEY, 1) == 1; }
        set
        {
            PlayerPrefs.SetInt(SFX_KEY, value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Turning music off stops the music playing.
    /// </summary>
    public static bool EnableBGM
    {
        get { return PlayerPrefs.GetInt(BGM_KEY, 1) == 1; }
        set
        {
            PlayerPrefs.SetInt(BGM_KEY, value ? 1 : 0);
            PlayerPrefs.Save();
            if (!value)
                StopBGM();
        }
    }

    public static bool IsPlaying(string name)
    {
        return PlayingBGM == name;
    }

    public static void Play(string name, bool loop = false, float volume = 1f)
    {
        if (!EnableSFX)
            return;
        Debug.Log("sfx " + name);
    }

    public static void PlayBGM(string name, int channel = 0, bool loop = true, bool fadeIn = false)
    {
        if (!EnableBGM)
            return;
        if (bgmSource == null)
        {
            bgmSource = new GameObject(name);
            Object.DontDestroyOnLoad(bgmSource);
        }
        bgmSource.name = name;
        Debug.Log("bgm " + name);
    }

    public static void StopBGM(int channel = 0, bool immediately = true, float fadeTime = 0f)
    {
        if (bgmSource != null)
            Object.Destroy(bgmSource);
        bgmSource = null;
    }
}
