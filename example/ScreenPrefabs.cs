using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The menu and level-editor scenes, the message popup and the achievement banner, as the editor
    /// set them up.
    /// </summary>
    public static partial class Prefabs
    {
        static void RegisterScreens()
        {
            Simulation.RegisterPrefab("MenuScene", null, typeof(MenuSceneHandler));
            // Nothing is modified when the editor opens: the modified label is clear.
            GameObject editor = Simulation.RegisterPrefab("LevelEditorScene", null, typeof(LevelEditorSceneHandler));
            Child(editor, "modifedLabel").GetComponent<Text>().color = Color.clear;

            // The one-button layout's button carries its label; the two-button layout's buttons are
            // YES and NO. A button's name is what the popup closes with.
            GameObject message = Simulation.RegisterPrefab("MessagePopup", null, typeof(MessagePopupHandler));
            Nest(message, "txtContent", "mono");
            NewChild(Child(message, "mono"), "OK");
            Nest(message, "txtButton", "mono/OK");
            Nest(message, "txtContent2", "duo");
            foreach (string answer in new[] { "YES", "NO" })
                ((tk2dTextMesh)Simulation.Attach(NewChild(Child(message, "duo"), answer), typeof(tk2dTextMesh))).text = answer;

            Simulation.RegisterPrefab("NotificationBanner", null, typeof(NotificationBanner));
        }
    }
}
