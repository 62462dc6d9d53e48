// Stand-in for the PriveLio framework (PriveLio): the device's native alert, and the point the
// game marks before it leaves for another app, to resume from there.
using System;
using UnityEngine;

namespace PriveLio
{
    public static class Platform
    {
        /// <summary>
        /// Shows a native alert with an ok and a cancel button (Simulation.ShowAlert); the callback
        /// gets true for ok. A null cancelText shows the ok button alone.
        /// </summary>
        public static void SystemAlert(string title, string message, string okText, string cancelText, Action<bool> callback)
        {
            string[] buttons = cancelText == null ? new[] { okText } : new[] { okText, cancelText };
            Simulation.ShowAlert(title ?? string.Empty, message ?? string.Empty, buttons, (index) =>
            {
                if (callback != null)
                    callback(index == 0);
            });
        }

        /// <summary>
        /// Marks where the game is as it leaves for another app (a web page, the store), so that it
        /// can resume there when it comes back. Here the app never leaves; the point is logged.
        /// </summary>
        public static void SetRecoverPoint(string point)
        {
            Debug.Log("Platform: recover point " + point);
        }
    }
}
