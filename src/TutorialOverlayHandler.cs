using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The tutorial shown over the board on a level that teaches something, the first time it is
/// played: its message until the player taps it away.
/// </summary>
public class TutorialOverlayHandler : MonoBehaviour, IHandlerBase, IUIOverlay
{
    public tk2dTextMesh message;

    /// <summary>
    /// Where the play scene's camera stands, so that the tutorial lines up with the board.
    /// </summary>
    public static Vector3 camPos;

    /// <summary>
    /// The tutorials by theme and level index.
    /// </summary>
    static readonly Dictionary<string, string> TUTORIALS = new Dictionary<string, string>
    {
        { "0_0", "SWAP TWO JEWELS TO LINE UP\nTHREE OF THE SAME COLOR!" },
    };

    /// <summary>
    /// The tutorial of that level, if it has one not shown yet, else null.
    /// </summary>
    public static string GetAvailable(int themeIndex, int levelIndex)
    {
        string key = themeIndex + "_" + levelIndex;
        return TUTORIALS.ContainsKey(key) && PlayerPrefs.GetInt("Tutorial." + key, 0) == 0 ? key : null;
    }

    public static void Activate(string key)
    {
        PlayerPrefs.SetInt("Tutorial." + key, 1);
        Scene.ShowOverlay("TutorialOverlay", key);
    }

    public static void Deactivate()
    {
        Scene.CloseOverlay("TutorialOverlay");
    }

    void Awake()
    {
        Director.InspectPublicField(this);
    }

    public void DoDataExchange()
    {
    }

    public void OnEnterUIOveray(object param)
    {
        transform.localPosition = camPos;
        message.text = TUTORIALS[(string)param];
        message.Commit();
    }

    public void OnLeaveUIOveray()
    {
    }

    void OnClick(tk2dUIItem item)
    {
        Deactivate();
    }
}
