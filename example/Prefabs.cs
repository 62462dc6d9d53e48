using System;
using System.Collections.Generic;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The prefabs that the game loads by name, as blank placeholders: each holds the component the
    /// code expects, with a blank child bound to each of its fields (Simulation.Bind), arrays as long
    /// as the code indexes them.
    /// </summary>
    public static partial class Prefabs
    {
        static Dictionary<string, int> Lengths(params object[] pairs)
        {
            Dictionary<string, int> lengths = new Dictionary<string, int>();
            for (int i = 0; i < pairs.Length; i += 2)
                lengths[(string)pairs[i]] = (int)pairs[i + 1];
            return lengths;
        }

        static GameObject Child(GameObject prefab, string path)
        {
            return prefab.transform.Find(path).gameObject;
        }

        /// <summary>
        /// Moves a bound child under another, as the scene's layout has it.
        /// </summary>
        static void Nest(GameObject prefab, string path, string parentPath)
        {
            Child(prefab, path).transform.SetParent(Child(prefab, parentPath).transform, false);
        }

        static void Add(GameObject prefab, string path, Type component, Dictionary<string, int> lengths = null)
        {
            Simulation.Attach(Child(prefab, path), component, lengths);
        }

        public static void Register()
        {
            // The main scene: the sub menus start closed; the first two hold the SFX and BGM toggles.
            GameObject main = Simulation.RegisterPrefab("MainScene", Lengths("subMenus", 4), typeof(MainSceneHandler));
            Add(main, "subMenus[0]", typeof(tk2dUIToggleButton));
            Add(main, "subMenus[1]", typeof(tk2dUIToggleButton));
            for (int i = 0; i < 4; ++i)
                Child(main, "subMenus[" + i + "]").SetActive(false);
            Add(main, "playButtonEffect", typeof(ButtonParticle));
            Nest(main, "saleTimer", "sale");

            GameObject daily = Simulation.RegisterPrefab("DailyPopup", Lengths("dailyCells", 9), typeof(DailyPopupHandler));
            for (int i = 0; i < 9; ++i)
                Add(daily, "dailyCells[" + i + "]", typeof(BoxCollider));

            Simulation.RegisterPrefab("RewardPopup", null, typeof(RewardPopupHandler));
            Simulation.RegisterPrefab("SettingPopup", null, typeof(SettingPopupHandler));
            Simulation.RegisterPrefab("GiftPopup", null, typeof(GiftPopupHandler));

            Simulation.RegisterPrefab("MissionPopup", null, typeof(MissionPopupHandler));
            Simulation.RegisterPrefab("MissionHeader", null, typeof(MissionHeader));
            Simulation.RegisterPrefab("MissionCard", Lengths("stateGO", 3, "rewardLabels", 1), typeof(MissionCard), typeof(BoxCollider));
            Simulation.RegisterPrefab("ButtonParticle", Lengths("particleSystems", 1), typeof(ParticlePlayer));

            RegisterPlay();
            RegisterSync();
            RegisterScreens();
            RegisterStore();
        }
    }
}
