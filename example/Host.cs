/*
 * Lets typed text commands and tests drive the running game. Start registers the prefabs, creates
 * the boot object and lets one frame pass; Run splits a line into words, hands it to one command,
 * and usually lets a frame pass with Simulation.Step. Show prints what is on screen, using Walk to
 * name each active object by its path. Click picks the same topmost root, finds the button with
 * the same paths, and sends the tk2d message that a real tap would. Errors the simulation records
 * during a command are echoed to standard error, while normal output goes to Simulation.Output.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// Unity's part: the prefabs, the boot object, the frames, and the player's typed commands.
    /// Tests drive the game through this class too.
    /// </summary>
    public static partial class Host
    {
        /// <summary>
        /// Instance methods of any visibility; FindMethod adds DeclaredOnly so that each class in a
        /// component's hierarchy is searched level by level.
        /// </summary>
        const BindingFlags Methods = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>
        /// Registers the prefabs and creates the boot object, which starts on the first frame.
        /// </summary>
        public static void Start()
        {
            // Registration comes before the frame below, so the prefabs are in place when the boot
            // object starts.
            Prefabs.Register();
            new GameObject("Boot").AddComponent<Boot>();
            Simulation.Step();
            // The whole error list is printed here, so errors from registration and from the first
            // frame both appear.
            foreach (string error in Simulation.Errors)
                Console.Error.WriteLine(error);
        }

        /// <summary>
        /// What Unity does when the player closes the game.
        /// </summary>
        public static void Stop()
        {
            // Writes the modified PlayerPrefs to storage.
            PlayerPrefs.Save();
        }

        static void Print(string text)
        {
            // Command output goes to the simulation's output writer, not to Console.Error, which
            // only carries recorded errors.
            Simulation.Output.WriteLine(text);
        }

        /// <summary>
        /// Runs one typed command, then lets a frame pass.
        /// </summary>
        public static void Run(string line)
        {
            // Splits on spaces and tabs and drops empty entries, so "click   Ok" gives ["click",
            // "Ok"]; a blank line returns without letting a frame pass.
            string[] words = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return;

            // Only errors added after this count belong to this command; the loop at the end skips
            // the earlier ones.
            int errors = Simulation.Errors.Count;
            try
            {
                // Most cases let a frame pass even after printing their usage; key and wait hand
                // time to PressKey and Wait instead, and the help text passes no frame.
                switch (words[0])
                {
                    case "show":
                        Show();
                        Simulation.Step();
                        break;
                    case "click":
                        if (words.Length < 2)
                            Print("usage: click Method [object]");
                        else
                            Click(words[1], words.Length > 2 ? words[2] : null);
                        Simulation.Step();
                        break;
                    case "key":
                        KeyCode key;
                        // Enum.TryParse is case-sensitive here and also accepts a number, so "key
                        // 27" parses as well as "key Escape".
                        if (words.Length < 2 || !Enum.TryParse(words[1], out key))
                            Print("usage: key KeyCode (for example key Escape)");
                        else
                            Simulation.PressKey(key);
                        break;
                    case "wait":
                        float seconds;
                        // The invariant culture makes "0.5" parse the same on every machine's
                        // locale; NumberStyles.Float allows a sign, a decimal point and an
                        // exponent.
                        if (words.Length < 2 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                            Print("usage: wait seconds");
                        else
                            Simulation.Wait(seconds);
                        break;
                    case "answer":
                        // Answer gives false both when no alert is up and when the button is
                        // unknown; AlertShowing picks the message. Any words after the button name
                        // are ignored.
                        if (words.Length < 2 || !Simulation.Answer(words[1]))
                            Print(Simulation.AlertShowing ? "no such button" : "no alert is showing");
                        Simulation.Step();
                        break;
                    case "scene":
                        if (words.Length != 2)
                            Print("usage: scene Name");
                        else
                            Scene.ChangeTo(words[1]);
                        Simulation.Step();
                        break;
                    case "popup":
                        if (words.Length < 2)
                            Print("usage: popup Name [param]");
                        else
                            OpenPopup(words[1], words.Length > 2 ? string.Join(" ", words.Skip(2)) : null);
                        Simulation.Step();
                        break;
                    case "swipe":
                        // Only the lowercase words left and right are accepted.
                        if (words.Length != 2 || (words[1] != "left" && words[1] != "right"))
                            Print("usage: swipe left|right");
                        else
                            Swipe(words[1]);
                        Simulation.Step();
                        break;
                    case "swap":
                    // Board checks the word count itself, because swap needs four numbers and tap
                    // needs two.
                    case "tap":
                        Board(words);
                        Simulation.Step();
                        break;
                    default:
                        Print("commands: show, click Method [object], key KeyCode, swap x1 y1 x2 y2, tap x y, swipe left|right, wait seconds, answer Button, scene Name, popup Name [param]");
                        break;
                }
            }
            catch (Exception e)
            {
                // An exception skips the rest of its case, including its Step, and goes to Unity's
                // log; the error echo below still runs.
                Debug.LogException(e);
            }
            // Skip(errors) leaves only the errors recorded while this command ran.
            foreach (string error in Simulation.Errors.Skip(errors))
                Console.Error.WriteLine(error);
        }

        /// <summary>
        /// Opens a popup as a button wired in the editor would, with a text parameter; what it
        /// closes with is printed.
        /// </summary>
        static void OpenPopup(string name, string param)
        {
            // A null result prints as "nothing".
            Scene.ShowPopup(name, param, result => Print("[popup] " + name + " closed with " + (result ?? "nothing")));
        }

        #region show
        /// <summary>
        /// Roots are ordered scene first, then overlays, then popups; Unity's null check drops
        /// destroyed entries.
        /// </summary>
        static IEnumerable<GameObject> Roots()
        {
            List<GameObject> roots = new List<GameObject>();
            if (Scene.Current != null)
                roots.Add(Scene.Current);
            roots.AddRange(Scene.Overlays.Where(o => o != null));
            roots.AddRange(Scene.Popups.Where(p => p != null));
            return roots;
        }

        /// <summary>
        /// Prints the scene, overlays and popups with every active label and toggle.
        /// </summary>
        public static void Show()
        {
            // The summary lines come first, then one block per root.
            Print("scene: " + (Scene.Current != null ? Scene.Current.name : "(none)"));
            if (Scene.Overlays.Count > 0)
                Print("overlay: " + string.Join(", ", Scene.Overlays.Select(o => o.name)));
            if (Scene.Popups.Count > 0)
                Print("popups: " + string.Join(", ", Scene.Popups.Select(p => p.name)));
            if (Scene.BlockMessage != null)
                Print("blocked: " + Scene.BlockMessage);
            if (BMSoundHelper.PlayingBGM != null)
                Print("bgm: " + BMSoundHelper.PlayingBGM);
            // FindObjectOfType returns a single banner, so at most one is printed.
            NotificationBanner banner = UnityEngine.Object.FindObjectOfType<NotificationBanner>();
            if (banner != null)
                Print("banner: \"" + banner.achieveNameLabel.text + "\" " + banner.iconSprite.spriteName + " at " + banner.transform.localPosition);

            // For each root, its own bound parts are listed first, then each active descendant's
            // labels, sprites, texts and parts in depth-first order, then the board, then the
            // toggles.
            foreach (GameObject root in Roots())
            {
                Print("[" + root.name + "]");
                PrintParts(root.name, root);
                foreach (KeyValuePair<string, GameObject> item in Walk(root))
                {
                    GameObject go = item.Value;
                    tk2dTextMesh label = go.GetComponent<tk2dTextMesh>();
                    if (label != null)
                        Print("  " + item.Key + ": \"" + Flat(label.text) + "\"");
                    tk2dBaseSprite sprite = go.GetComponent<tk2dBaseSprite>();
                    // Sprites with an empty sprite name are left out.
                    if (sprite != null && sprite.spriteName.Length > 0)
                        Print("  " + item.Key + ": <" + sprite.spriteName + ">");
                    TextMesh text = go.GetComponent<TextMesh>();
                    if (text != null)
                        Print("  " + item.Key + ": \"" + Flat(text.text) + "\"");
                    UnityEngine.UI.Text uiText = go.GetComponent<UnityEngine.UI.Text>();
                    // UI text is shown by its colour, not its text.
                    if (uiText != null)
                        Print("  " + item.Key + ": " + uiText.color);
                    PrintParts(item.Key, go);
                }
                // The board is printed only under a root that has the play scene's handler.
                if (root.GetComponent<PlaySceneHandler>() != null)
                    PrintBoard();
                // Toggles show their state even while their menu is closed.
                foreach (tk2dUIToggleButton toggle in root.GetComponentsInChildren<tk2dUIToggleButton>(true))
                    Print("  " + Path(root, toggle.gameObject) + ": " + (toggle.IsOn ? "[on]" : "[off]") + (toggle.gameObject.activeInHierarchy ? string.Empty : " (hidden)"));
            }
        }

        /// <summary>
        /// Joins names from go up to, but not including, root. Unlike Walk, it adds no #k suffixes
        /// and includes inactive objects.
        /// </summary>
        static string Path(GameObject root, GameObject go)
        {
            string path = go.name;
            for (Transform t = go.transform.parent; t != null && t != root.transform; t = t.parent)
                path = t.name + "/" + path;
            return path;
        }

        /// <summary>
        /// Which of the game's objects that a handler or part binds (badges, covers, states) are
        /// shown and which hidden.
        /// </summary>
        static void PrintParts(string path, GameObject go)
        {
            // Collects the public instance fields of the game's own components that hold a
            // GameObject or a collection of GameObjects, and sorts each object by activeSelf.
            List<string> shown = new List<string>();
            List<string> hidden = new List<string>();
            foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
            {
                // Only components defined in the same assembly as Boot are inspected.
                if (mb.GetType().Assembly != typeof(Boot).Assembly)
                    continue;
                foreach (FieldInfo field in mb.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                {
                    object value = field.GetValue(mb);
                    // A single GameObject field yields itself; arrays and lists of GameObjects
                    // yield their items; any other field type is skipped.
                    IEnumerable<GameObject> parts = value is GameObject ? new[] { (GameObject)value } : value as IEnumerable<GameObject>;
                    if (parts == null)
                        continue;
                    int i = 0;
                    foreach (GameObject part in parts.ToList())
                    {
                        // The index grows for every entry, skipped ones included, so names match
                        // array positions: a three-entry stars field gives stars[0], stars[1] and
                        // stars[2].
                        string name = value is GameObject ? field.Name : field.Name + "[" + i++ + "]";
                        // Prefabs that a part refers to (a kind's skins) are not parts of it.
                        if (part != null && part.transform.root == go.transform.root)
                            (part.activeSelf ? shown : hidden).Add(name);
                    }
                }
            }
            // Nothing is printed for an object whose components bind no parts under the same root.
            if (shown.Count + hidden.Count > 0)
                Print("  " + path + ": shown [" + string.Join(", ", shown) + "] hidden [" + string.Join(", ", hidden) + "]");
        }

        /// <summary>
        /// Null becomes empty and line breaks become " / ", so "Level\n3" prints as "Level / 3".
        /// </summary>
        static string Flat(string text)
        {
            return (text ?? string.Empty).Replace("\n", " / ");
        }

        /// <summary>
        /// Every active object under root, depth first, with its path: names joined by '/', each
        /// with #k when active siblings share the name.
        /// </summary>
        static IEnumerable<KeyValuePair<string, GameObject>> Walk(GameObject root)
        {
            // Uses an explicit stack; the root goes in with an empty path and is never yielded
            // itself.
            Stack<KeyValuePair<string, Transform>> stack = new Stack<KeyValuePair<string, Transform>>();
            stack.Push(new KeyValuePair<string, Transform>(string.Empty, root.transform));
            while (stack.Count > 0)
            {
                KeyValuePair<string, Transform> top = stack.Pop();
                if (top.Value != root.transform)
                    yield return new KeyValuePair<string, GameObject>(top.Key, top.Value.gameObject);

                // Only children with activeSelf are kept, and their subtrees are only reached
                // through them, so inactive branches are skipped whole.
                List<Transform> children = new List<Transform>();
                foreach (Transform child in top.Value)
                    if (child.gameObject.activeSelf)
                        children.Add(child);
                List<KeyValuePair<string, Transform>> named = new List<KeyValuePair<string, Transform>>();
                foreach (Transform child in children)
                {
                    // The suffix counts only active siblings of the same name, in transform order:
                    // children Star, Bg, Star, Star give Star#0, Bg, Star#1, Star#2.
                    int same = children.Count(c => c.name == child.name);
                    int k = children.Where(c => c.name == child.name).ToList().IndexOf(child);
                    string segment = same > 1 ? child.name + "#" + k : child.name;
                    // Children of the root get no leading slash.
                    named.Add(new KeyValuePair<string, Transform>(top.Key.Length == 0 ? segment : top.Key + "/" + segment, child));
                }
                // Children are pushed in reverse so the first child is popped first, which gives
                // depth-first order in sibling order.
                for (int i = named.Count - 1; i >= 0; --i)
                    stack.Push(named[i]);
            }
        }

        /// <summary>
        /// The active object under root whose path ends with spec, first in depth-first order.
        /// </summary>
        static GameObject Find(GameObject root, string spec)
        {
            // Matches the whole path, or a suffix starting at a '/', so "OK" finds "Panel/OK" but
            // not "Panel/BackOK". A spec may include slashes and #k.
            foreach (KeyValuePair<string, GameObject> item in Walk(root))
                if (item.Key == spec || item.Key.EndsWith("/" + spec))
                    return item.Value;
            return null;
        }
        #endregion

        #region click
        /// <summary>
        /// A tap on a button: the topmost popup, else the overlay, else the scene gets the tk2d
        /// message, with the named object (found under it) as the button. Without a name, the
        /// button is an object named after the method.
        /// </summary>
        public static void Click(string method, string objectName)
        {
            // The target root is chosen in this order: the topmost popup, then the last live
            // overlay, then the scene.
            GameObject root = Scene.CurrentPopup();
            if (root == null)
                root = Scene.Overlays.LastOrDefault(o => o != null);
            if (root == null)
                root = Scene.Current;
            if (root == null)
            {
                Print("nothing to click");
                return;
            }
            // The block check comes after the root check, so "nothing to click" wins when there is
            // no root at all.
            if (Scene.IsBlocked)
            {
                Print("input is blocked" + (Scene.BlockMessage != null ? ": " + Scene.BlockMessage : string.Empty));
                return;
            }

            GameObject button;
            if (objectName != null)
            {
                button = Find(root, objectName);
                if (button == null)
                {
                    Print("no active object " + objectName + " under " + root.name);
                    return;
                }
            }
            else
            {
                // Transform.Find looks only at direct children, or follows a path if the name has
                // '/'. When nothing matches, an empty child named after the method is created, and
                // it stays under the root to carry later clicks too.
                Transform found = root.transform.Find(method);
                if (found == null)
                {
                    found = new GameObject(method).transform;
                    found.SetParent(root.transform, false);
                }
                button = found.gameObject;
            }

            // A disabled collider refuses the tap, but a button with no collider at all is still
            // clicked.
            Collider collider = button.GetComponent<Collider>();
            if (collider != null && !collider.enabled)
            {
                Print(button.name + " takes no touches now");
                return;
            }

            // The message goes to the nearest object, from the button up to the root, that has the method.
            MethodInfo handler = null;
            GameObject target = root;
            // Climbs from the button up to the root, inclusive; the ternary ends the walk after
            // the root so handlers above it are never used.
            for (Transform t = button.transform; t != null; t = t == root.transform ? null : t.parent)
            {
                handler = FindMethod(t.gameObject, method);
                if (handler != null)
                {
                    target = t.gameObject;
                    break;
                }
            }
            if (handler == null)
            {
                Print("no handler " + method + " on " + root.name);
                return;
            }

            ParameterInfo[] parameters = handler.GetParameters();
            // A handler taking one toggle is reached through a toggle that the click flips,
            // pressing the toggle's own uiItem when it has one. Any other handler, including a
            // one-parameter handler of another type, gets a plain item click.
            if (parameters.Length == 1 && parameters[0].ParameterType == typeof(tk2dUIToggleButton))
            {
                tk2dUIToggleButton toggle = button.GetComponent<tk2dUIToggleButton>() ?? button.AddComponent<tk2dUIToggleButton>();
                toggle.sendMessageTarget = target;
                toggle.SendMessageOnToggleMethodName = method;
                (toggle.uiItem != null ? toggle.uiItem : Item(button)).SimulateClick();
            }
            else
            {
                tk2dUIItem item = Item(button);
                item.sendMessageTarget = target;
                item.SendMessageOnClickMethodName = method;
                item.SimulateClick();
            }
        }

        /// <summary>
        /// Reuses the button's tk2dUIItem or adds one, so repeated clicks don't stack components.
        /// </summary>
        static tk2dUIItem Item(GameObject button)
        {
            return button.GetComponent<tk2dUIItem>() ?? button.AddComponent<tk2dUIItem>();
        }

        /// <summary>
        /// Searches component by component, and each class from the most derived down to just above
        /// MonoBehaviour. The first method with that exact name and at most one parameter wins.
        /// </summary>
        static MethodInfo FindMethod(GameObject go, string method)
        {
            foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
                for (Type t = mb.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    MethodInfo m = t.GetMethods(Methods | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == method && x.GetParameters().Length <= 1);
                    if (m != null)
                        return m;
                }
            return null;
        }
        #endregion

    }
}
