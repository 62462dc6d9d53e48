// Stand-in for the PriveLio framework (PriveLio.Store): the promotion schedules, which a server
// would send, read here from GAME_HOME/promotions.json. The file is an array of plans:
//   [
//     { "name": "summer", "kind": "sale", "text": "SUMMER SALE!",
//       "start": "2025-07-01 00:00:00", "end": "2025-07-08 00:00:00",
//       "items": [ { "item": "coinpack01" } ] },
//     { "name": "welcome", "kind": "gift", "text": "A GIFT FOR YOU!",
//       "start": "2025-07-01 00:00:00", "end": "2025-07-31 00:00:00",
//       "items": [ { "item": "coinpack01" } ] }
//   ]
// name: unique (a delivered gift is remembered under PlayerPrefs "PromotionPlanner." + name);
// kind: "sale" or "gift"; text: what the popup says; start and end: the device's local time
// (Simulation.Now), the plan is active from start up to end; items: catalogue ids (Store.json).
// No file means no promotions: nothing is active.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using PriveLio.Extensions;
using PriveLio.Unity;
using UnityEngine;

namespace PriveLio.Store
{
    public static class PromotionPlanner
    {
        static List<Plan> plans;

        static PromotionPlanner()
        {
            Simulation.Cleared += () => plans = null;
        }

        static string FilePath
        {
            get { return Path.Combine(Simulation.Home, "promotions.json"); }
        }

        static List<Plan> Plans
        {
            get
            {
                if (plans == null)
                    Read();
                return plans;
            }
        }

        /// <summary>
        /// Reads the schedules again; the callback, on the next frame as a server's answer, gets
        /// false when the file can't be read. No file is a success with no plans.
        /// </summary>
        public static void LoadSchedules(Action<bool> callback)
        {
            bool success = Read();
            if (callback != null)
                FrameworkDriver.Later(() => callback(success));
        }

        /// <summary>
        /// The first sale plan active now, or null.
        /// </summary>
        public static Plan CurrentPlan
        {
            get
            {
                foreach (Plan plan in Plans)
                {
                    if (!plan.gift && plan.IsActive)
                        return plan;
                }
                return null;
            }
        }

        /// <summary>
        /// The first gift plan active now that was not yet delivered, or null.
        /// </summary>
        public static Plan CurrentGift
        {
            get
            {
                foreach (Plan plan in Plans)
                {
                    if (plan.gift && plan.IsActive && PlayerPrefs.GetInt("PromotionPlanner." + plan.name, 0) == 0)
                        return plan;
                }
                return null;
            }
        }

        static bool Read()
        {
            plans = new List<Plan>();
            if (!File.Exists(FilePath))
                return true;

            try
            {
                using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(FilePath)))
                {
                    if (document.RootElement.ValueKind != JsonValueKind.Array)
                        throw new FormatException("the schedules are not an array");
                    foreach (JsonElement element in document.RootElement.EnumerateArray())
                    {
                        Plan plan = ReadPlan(element);
                        if (plan != null)
                            plans.Add(plan);
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                Debug.LogError("PromotionPlanner: can't read " + FilePath + ": " + e.Message);
                plans = new List<Plan>();
                return false;
            }
        }

        static Plan ReadPlan(JsonElement element)
        {
            Plan plan = new Plan();
            plan.name = element.GetString("name", null);
            plan.text = element.GetString("text", string.Empty);
            string kind = element.GetString("kind", null);
            string start = element.GetString("start", null);
            string end = element.GetString("end", null);

            if (plan.name == null || (kind != "sale" && kind != "gift") || start == null || end == null)
            {
                Debug.LogError("PromotionPlanner: a plan needs a name, a kind (sale or gift), a start and an end");
                return null;
            }
            plan.gift = kind == "gift";
            plan.start = DateTime.Parse(start, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal);
            plan.end = DateTime.Parse(end, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal);

            List<Plan.Item> items = new List<Plan.Item>();
            JsonElement array;
            if (element.TryGetArray("items", out array))
            {
                foreach (JsonElement entry in array.EnumerateArray())
                {
                    Plan.Item item = new Plan.Item();
                    item.item = entry.GetString("item", null);
                    if (item.item != null)
                        items.Add(item);
                }
            }
            plan.items = items.ToArray();
            return plan;
        }

        /// <summary>
        /// A sale or a gift, active from start up to end.
        /// </summary>
        public class Plan
        {
            public string name;
            public string text;
            public Item[] items = new Item[0];

            internal bool gift;
            internal DateTime start;
            internal DateTime end;

            public bool IsActive
            {
                get
                {
                    DateTime now = Simulation.Now;
                    return now >= start && now < end;
                }
            }

            /// <summary>
            /// The time left until it ends (zero once it has ended).
            /// </summary>
            public TimeSpan EndsAfter
            {
                get
                {
                    TimeSpan left = end - Simulation.Now;
                    return left < TimeSpan.Zero ? TimeSpan.Zero : left;
                }
            }

            /// <summary>
            /// One shop item of the plan.
            /// </summary>
            public class Item
            {
                /// <summary>
                /// The catalogue id (Store.json) of the shop item.
                /// </summary>
                public string item;
            }
        }
    }
}
